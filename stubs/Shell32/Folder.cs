// Stand-in for the Windows shell's Shell32.Folder (the Interop.Shell32 part): only Title, the
// member DirectoryTree reads, built from this machine's DriveInfo.
using System;
using System.IO;

namespace Shell32
{
    /// <summary>
    /// Stands in for a shell folder. Only its display title is kept.
    /// </summary>
    public class Folder
    {
        private string title;

        /// <summary>
        /// A drive root is titled like the shell does it, "volume label (root)", with "Local Disk"
        /// for a drive without a label; any other folder by its own name.
        /// </summary>
        public Folder(string path)
        {
            string full = Path.GetFullPath(path);
            string root = Path.GetPathRoot(full);
            if (string.Equals(full.TrimEnd('\\', '/'), root.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
            {
                string label = null;
                try
                {
                    label = new DriveInfo(root).VolumeLabel;
                }
                catch (IOException)
                { }
                catch (UnauthorizedAccessException)
                { }
                // A Windows root keeps its letter and colon, "C:"; a Unix root stays "/".
                string name = root.Length > 1 ? root.TrimEnd('\\', '/') : root;
                if (string.IsNullOrEmpty(label) || label == root)
                {
                    label = "Local Disk";
                }
                title = label + " (" + name + ")";
            }
            else
            {
                title = Path.GetFileName(full.TrimEnd('\\', '/'));
            }
        }

        /// <summary>
        /// The folder's display name.
        /// </summary>
        public string Title
        {
            get { return title; }
        }
    }
}
