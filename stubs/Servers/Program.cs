// Stand-in for the outside servers that the plug-ins call: one HttpListener on 127.0.0.1 with a handler per service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DravoVanSoftware.Stubs.Servers
{
    /// <summary>
    /// One outside service: it answers the requests whose path starts with its prefix.
    /// </summary>
    public interface IHandler
    {
        /// <summary>
        /// The path prefix it serves, such as "/weather/".
        /// </summary>
        string Prefix { get; }

        void Handle(HttpListenerContext context);
    }

    public static class Program
    {
        /// <summary>
        /// Servers.exe [port]: serves every handler of this assembly on http://127.0.0.1:port/ until
        /// the process ends.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            List<IHandler> handlers = new List<IHandler>();
            foreach (Type type in typeof(Program).Assembly.GetTypes())
            {
                if (typeof(IHandler).IsAssignableFrom(type) && !type.IsInterface && !type.IsAbstract)
                    handlers.Add((IHandler)Activator.CreateInstance(type));
            }
            HttpListener listener = Serve(port, handlers);
            Console.WriteLine("Serving on " + BaseAddress(listener));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Serves the handlers on http://127.0.0.1:port/ from a background thread, one request at a
        /// time, until the listener is closed. Port 0 takes a free port.
        /// </summary>
        public static HttpListener Serve(int port, IList<IHandler> handlers)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(delegate()
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    Dispatch(context, handlers);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        /// <summary>
        /// The address a listener of Serve answers on, ending in "/".
        /// </summary>
        public static string BaseAddress(HttpListener listener)
        {
            foreach (string prefix in listener.Prefixes)
                return prefix;
            return null;
        }

        private static void Dispatch(HttpListenerContext context, IList<IHandler> handlers)
        {
            try
            {
                IHandler handler = null;
                foreach (IHandler h in handlers)
                {
                    if (context.Request.Url.AbsolutePath.StartsWith(h.Prefix))
                    {
                        handler = h;
                        break;
                    }
                }
                if (handler == null)
                    Reply(context, 404, "text/plain", "No service at " + context.Request.Url.AbsolutePath);
                else
                    handler.Handle(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { Reply(context, 500, "text/plain", e.Message); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Sends a whole answer and closes the response.
        /// </summary>
        public static void Reply(HttpListenerContext context, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// The request's body as text.
        /// </summary>
        public static string ReadBody(HttpListenerContext context)
        {
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
