using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.Common.Visuals.Util
{
    /// <summary>
    /// Utilities for common path work
    /// </summary>
    class PathUtils
    {
        /// <summary>
        /// Windows-only entry point, which is why the public wrapper returns early on Unix.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetLongPathName")]
        private static extern uint GetLongPathName(string shortname, System.Text.StringBuilder longnamebuff, uint buffersize);

        /// <summary>
        /// The one list behind all three helpers, so replacing, testing and the message text always
        /// agree on the same nine characters.
        /// </summary>
        private static char[] illegalFilenameChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// Replace characters that are invalid in filenames (\ / : * ? " < > |) with given character
        /// </summary>
        /// <param name="path">path to affect</param>
        /// <param name="replacementChar">char to replace with</param>
        /// <returns>new path with illegal characters replaced</returns>
        public static string ReplaceIllegalChars(string path, char replacementChar)
        {
            foreach (char c in illegalFilenameChars)
            {
                // Each pass replaces every occurrence of one character. The path must not be null,
                // since calling Replace on null throws.
                path = path.Replace(c, replacementChar);
            }
            return path;
        }

        /// <summary>
        /// Tells whether the given path contains invalid characters (\ / : * ? " < > |)
        /// </summary>
        /// <param name="path">path to affect</param>
        /// <returns></returns>
        public static bool HasAnyIllegalChars(string path)
        {
            // IndexOfAny returns -1 when none match, so an empty string gives false.
            return (path.IndexOfAny(illegalFilenameChars) > -1);
        }

        /// <summary>
        /// Provide a context-appropriate set of illegal filename characters suitable for messaging.
        /// </summary>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string IllegalCharsList(string separator)
        {
            string rval = "";
            foreach (char c in illegalFilenameChars)
            {
                // The separator goes only between characters. For example, ", " gives "\, /, :, *,
                // ?, ", <, >, |".
                if (rval.Length > 0)
                {
                    rval += separator + c;
                }
                else
                {
                    rval += c;
                }
            }
            return rval;
        }

        /// <summary>
        /// Returns the filename without the directory portion, and without a given list of extensions.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="extensionsToStrip"></param>
        /// <returns></returns>
        public static string GetFileNameWithoutExtension(string filename, string[] extensionsToStrip)
        {
            // A null or empty name is returned unchanged. Otherwise extensionsToStrip must not be
            // null.
            if (filename != null && filename.Length > 0)
            {
                filename = Path.GetFileName(filename);
                foreach (string ext in extensionsToStrip)
                {
                    int dexext = filename.LastIndexOf(ext);
                    // Only a match ending exactly at the end counts, and matching is
                    // case-sensitive. Extensions are tried in array order, so several can go:
                    // "a.gpx.gz" with {".gz", ".gpx"} gives "a", but with {".gpx", ".gz"} gives
                    // "a.gpx".
                    if (dexext >= 0 && dexext == filename.Length - ext.Length)
                        filename = filename.Remove(dexext);
                }
            }
            return filename;
        }

        /// <summary>
        /// Returns the long path name for a given filename.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string GetLongPathName(string filename)
        {
            // The long path name functionality is not supported on unix
            if (System.Environment.OSVersion.Platform == PlatformID.Unix)
                return filename;

            // The buffer holds 256 characters, and that capacity is passed as the size the API may
            // write.
            System.Text.StringBuilder path = new System.Text.StringBuilder(256);
            uint length = (uint)path.Capacity;
            uint result = GetLongPathName(filename, path, length);
            if (result > length)
            {
                path = new System.Text.StringBuilder((int)result);
                result = GetLongPathName(filename, path, result);
            }
            if (result == 0 || result > (uint)path.Capacity)
                return filename;

            return path.ToString();
        }
    } // class PathUtils
} // namespace
