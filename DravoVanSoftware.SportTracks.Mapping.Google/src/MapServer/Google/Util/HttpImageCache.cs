/*
 * Caches images by url and fetches missing ones one at a time on background threads, raising
 * ImageDownloaded after each fetch ends. GetImage either returns a cached image or queues the url
 * and returns null. DownloadNextUrl moves the head of the queue into the in-progress list and
 * starts a thread. That thread stores the result, raises the event and then starts the next queued
 * url. Usage counts per url trigger Remove when a count drops to zero, and the lock on
 * cachedImages guards the cache and the three url lists.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Net;
using System.Threading;
#endregion

namespace DravoVanSoftware.SportTracks.MapServer.Google.Util
{
    /// <summary>
    /// Image cache to cache images downloaded via http or scrambled images from file that are scheduled for downloading or downloaded.
    /// Has functionality for download of images on background thread and notify ImageDownloaded event when image is ready.
    /// </summary>
    class HttpImageCache : IDisposable
    {
        /// <summary>
        /// Carries the url whose download finished; the event is raised even when the load failed
        /// or the image was dropped, so a handler that calls GetImage may still get null.
        /// </summary>
        public class ImageDownloadedEventArgs
        {
            public string Url;
            public ImageDownloadedEventArgs(string url)
            {
                Url = url;
            }
        }

        public delegate void ImageDownloadedEventHandler(object sender, ImageDownloadedEventArgs e);
        /// <summary>
        /// Raised on the download thread rather than the caller's thread, after the cache has been
        /// updated for that url.
        /// </summary>
        public event ImageDownloadedEventHandler ImageDownloaded;

        /// <summary>
        /// Prefixes matched case-sensitively by IsProtocol to choose between web and disk loading.
        /// </summary>
        private static string PROTOCOL_FILE = "file://";
        private static string PROTOCOL_HTTP = "http://";
        /// <summary>
        /// Urls waiting for a download thread, taken from the front so requests are served in
        /// arrival order.
        /// </summary>
        private IList<string> urlsToDownload = new List<string>();
        /// <summary>
        /// Urls whose download thread is running; a thread is started only when this list is empty,
        /// so it holds at most one url.
        /// </summary>
        private IList<string> urlsDownloading = new List<string>();
        /// <summary>
        /// May hold null for a url whose load failed; such a url is not fetched again until it is
        /// removed.
        /// </summary>
        private IDictionary<String, Image> cachedImages = new Dictionary<String, Image>();
        /// <summary>
        /// Urls removed while queued or downloading; while a url is listed here GetImage does not
        /// queue it again, and the thread that finishes it drops its image and clears the mark.
        /// </summary>
        private IList<string> removedBeforeDownloadEnds = new List<string>();
        /// <summary>
        /// Reference count per url, kept by IncrementUsage and DecrementUsage and used to decide
        /// when to evict.
        /// </summary>
        private IDictionary<String, int> usagesOfMapIconUrl = new Dictionary<String, int>();
        private bool disposed = false;

        public Image GetImage(string url)
        {
            // Empty input and any call after Dispose give null without queuing anything.
            if (disposed || url == null || url.Length == 0) return null;

            Image image;
            lock (cachedImages)
            {
                // A cached null from a failed load is also returned as null, and the url is not
                // queued again.
                if (cachedImages.ContainsKey(url))
                {
                    image = cachedImages[url];
                    return image;
                }
                else if (!urlsToDownload.Contains(url) &&
                         !urlsDownloading.Contains(url) &&
                         !removedBeforeDownloadEnds.Contains(url))
                {
                    // Queues a url only if it is not already queued, downloading or marked as
                    // removed, so repeated calls while an image loads lead to a single download.
                    urlsToDownload.Add(url);
                    // Starts the chain only when idle; otherwise the running thread picks this url
                    // up when it finishes.
                    if (urlsDownloading.Count == 0)
                        DownloadNextUrl();
                }
                // The caller gets null now and learns that the image is ready through
                // ImageDownloaded.
                return null;
            }
        }

        /// <summary>
        /// Remove image from cache
        /// NOT a public method as removal is done automatically based on usage!
        /// </summary>
        /// <param name="url">image to remove</param>
        internal void Remove(string url)
        {
            if (disposed || url == null || url.Length == 0) return;

            lock (cachedImages)
            {
                if (cachedImages.ContainsKey(url))
                {
                    // Disposes the image, so any caller still holding the Image returned earlier
                    // must stop using it.
                    if (cachedImages[url] != null) cachedImages[url].Dispose();
                    if (urlsToDownload.Contains(url))
                    {
                        urlsToDownload.Remove(url);
                        removedBeforeDownloadEnds.Add(url);
                    }
                    if (urlsDownloading.Contains(url))
                    {
                        removedBeforeDownloadEnds.Add(url);
                    }
                    cachedImages.Remove(url);
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            lock (cachedImages)
            {
                // After this flag is set, GetImage and Remove return at once; a download thread
                // that is already running still finishes and raises ImageDownloaded.
                disposed = true;
                urlsToDownload.Clear();
                urlsDownloading.Clear();
                foreach (Image image in cachedImages.Values)
                {
                    if (image != null) image.Dispose();
                }
                cachedImages.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Must run while holding the cachedImages lock, as GetImage and the download thread do,
        /// because it edits both url lists. It takes the oldest queued url, marks it as downloading
        /// and fetches it on a background thread, so the process can exit without waiting for the
        /// thread.
        /// </summary>
        private void DownloadNextUrl()
        {
            if (urlsToDownload.Count == 0)
                return;

            string url = null;
            url = urlsToDownload[0];
            urlsToDownload.RemoveAt(0);
            urlsDownloading.Add(url);

            new Thread(delegate()
            {
                // Fetched outside the lock so GetImage and Remove are not blocked during network
                // or disk access.
                Image image = DownloadImage(url);
                lock (cachedImages)
                {
                    lock (cachedImages)
                    {
                        urlsDownloading.Remove(url);
                        // An existing cache entry is never replaced; if the url was removed in the
                        // meantime, the result is discarded and the mark cleared so the url can be
                        // requested again.
                        if (!cachedImages.ContainsKey(url))
                        {
                            if (!removedBeforeDownloadEnds.Contains(url))
                                cachedImages.Add(url, image);
                            else
                                removedBeforeDownloadEnds.Remove(url);
                        }
                    }
                }

                //Image is ready now. Notify mapimageready listener
                ImageDownloaded(this, new ImageDownloadedEventArgs(url));

                // Starts the next queued url under the lock, so the queue is worked off one url at
                // a time until it is empty.
                lock (cachedImages)
                {
                    DownloadNextUrl();
                }
            })
            {
                IsBackground = true
            }.Start();
        }

        private static bool IsProtocol(string protocol, string path)
        {
            return path != null && path.Length > protocol.Length && path.Substring(0, protocol.Length) == protocol;
        }

        /// <summary>
        /// Http urls become a Bitmap built from the downloaded bytes, file urls are turned into a
        /// local path, and any other string is used as a path; disk loads are passed through
        /// CopyImage.
        /// </summary>
        private static Image DownloadImage(string url)
        {
            if (IsProtocol(PROTOCOL_HTTP, url))
                return ImageFromHttp(url);
            else if (IsProtocol(PROTOCOL_FILE, url))
                return CopyImage(ImageFromFile(new Uri(url).LocalPath));
            else
                return CopyImage(ImageFromFile(url));
        }

        /// <summary>
        /// Copies the whole response into a MemoryStream in 2048-byte chunks, so the bitmap reads
        /// from memory rather than the response stream, which is closed right after; any exception
        /// gives null.
        /// </summary>
        private static Image ImageFromHttp(string url)
        {
            try
            {
                WebRequest wReq = WebRequest.Create(url);
                wReq.Credentials = CredentialCache.DefaultCredentials;
                Stream s = wReq.GetResponse().GetResponseStream();
                MemoryStream ms = new MemoryStream();
                byte[] content = new byte[2048];
                int read = s.Read(content, 0, content.Length);
                while (read > 0)
                {
                    ms.Write(content, 0, read);
                    read = s.Read(content, 0, content.Length);
                }
                s.Close();

                // Rewinds the stream so the Bitmap constructor reads from the first byte.
                ms.Position = 0;
                return new Bitmap(ms);
            }
            catch
            {
                return null;
            }
        }

        private static Image ImageFromFile(string path)
        {
            try
            {
                return Image.FromFile(path);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a clone and always disposes the original, which releases the file held open by
        /// Image.FromFile; null input gives null, and a failed clone also gives null.
        /// </summary>
        private static Image CopyImage(Image original)
        {
            if (original == null) return null;
            try
            {
                Image clone = (Image)original.Clone();
                return clone;
            }
            catch
            {
                return null;
            }
            finally
            {
                original.Dispose();
            }
        }

        /// <summary>
        /// Increase usage of the a map icon specified by url
        /// </summary>
        /// <param name="mapIconImageUrl">the map icon image url</param>
        public void IncrementUsage(string mapIconImageUrl)
        {
            // The first use of a url sets its count to one; null or empty urls are ignored.
            if (mapIconImageUrl == null || mapIconImageUrl.Length == 0) return;
            if (usagesOfMapIconUrl.ContainsKey(mapIconImageUrl))
            {
                usagesOfMapIconUrl[mapIconImageUrl]++;
            }
            else
            {
                usagesOfMapIconUrl[mapIconImageUrl] = 1;
            }
        }

        /// <summary>
        /// Decrease usage of the a map icon specified by url
        /// </summary>
        /// <param name="mapIconImageUrl">the map icon image url</param>
        public void DecrementUsage(string mapIconImageUrl)
        {
            // Urls that were never counted, or were already evicted, are ignored, so extra
            // decrements never make a count negative.
            if (mapIconImageUrl == null || !usagesOfMapIconUrl.ContainsKey(mapIconImageUrl)) return;

            // At zero the image is evicted and the count entry deleted, so a later IncrementUsage
            // starts again at one; for example, two increments followed by two decrements evict on
            // the second decrement.
            if ((--(usagesOfMapIconUrl[mapIconImageUrl])) == 0)
            {
                this.Remove(mapIconImageUrl);
                usagesOfMapIconUrl.Remove(mapIconImageUrl);
            }
        }
    }
}
