// Stand-in for the outside servers that the plug-ins call: one HttpListener on 127.0.0.1 with a handler per service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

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
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    IHandler handler = handlers.Find(delegate(IHandler h) { return context.Request.Url.AbsolutePath.StartsWith(h.Prefix); });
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
