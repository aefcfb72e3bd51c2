// Stand-in for the Windows shell object Shell32.Shell (COM "Shell.Application", in the
// Interop.Shell32 part): only NameSpace, the member DirectoryTree calls, with names taken from this
// machine's drives through System.IO.DriveInfo instead of from the Windows shell.
using System;
using System.IO;

namespace Shell32
{
    /// <summary>
    /// Stands in for the shell dispatch object. Created with <c>new Shell()</c> like the COM
    /// coclass.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Returns the folder for a path, or null when the path is not an existing folder, as the
        /// shell does.
        /// </summary>
        public Folder NameSpace(object vDir)
        {
            string path = vDir as string;
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return null;
            }
            return new Folder(path);
        }
    }
}
