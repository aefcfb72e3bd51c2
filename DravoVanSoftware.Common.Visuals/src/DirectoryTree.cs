/*
 * Shows the file system as a lazily loaded TreeList. TreeContentProvider gives TreeFolder nodes
 * rooted at the Desktop, or at My Documents and My Computer when the Desktop lookup fails, and
 * TreeLabelProvider gives their names and icons. SelectedPath and ExpandedPaths turn path strings
 * into nodes through FindFolderForPath, which loads children only along branches that contain the
 * path. A click on a row expands it and collapses the previous auto-expanded branch when the two
 * are unrelated. When an IOException occurs while listing a folder, the cached lists are dropped
 * and the parent is listed again, with BeginUpdate and EndUpdate around the work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Shell32;
using DravoVanSoftware.Common.Properties;
using System.Runtime.InteropServices;

namespace DravoVanSoftware.Common.Visuals
{
    public class DirectoryTree : TreeList
    {
        /// <summary>
        /// These two flags are passed together to SetErrorMode, so Windows returns errors to the
        /// code instead of showing message boxes, for example when a drive has no media.
        /// </summary>
        private const int SEM_NOOPENFILEERRORBOX = 0x8000;
        private const int SEM_FAILCRITICALERRORS = 0x0001;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int SetErrorMode(int wMode);

        /// <summary>
        /// Last row expanded by a plain row click. It is cleared when the plus/minus box or a
        /// checkbox is clicked.
        /// </summary>
        private object priorAutoExpandElement = null;
        /// <summary>
        /// True while a parent refresh runs, so nested GetChildren failures know that an outer call
        /// will end the update.
        /// </summary>
        private bool bRefreshingParent = false;

        public DirectoryTree()
        {
            // SetErrorMode is a kernel32 call, so it is skipped on Unix.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                SetErrorMode(SEM_NOOPENFILEERRORBOX | SEM_FAILCRITICALERRORS);
            }
            if (!DesignMode)
            {
                // The single column, the content provider and the label provider are set up only
                // when DesignMode is false.
                Columns.Add(new TreeList.Column());
                TreeContentProvider content = new TreeContentProvider(this);
                TreeLabelProvider label = new TreeLabelProvider();
                ContentProvider = content;
                LabelProvider = label;
            }
            // The content provider ignores this input element and always returns its cached root
            // folders.
            RowData = this;
            ShowPlusMinus = true;
            RowAlternatingColors = false;
            RowSeparatorLines = false;
            NumHeaderRows = HeaderRows.None;
        }

        /// <summary>
        /// Get or set the selected path.
        /// </summary>
        /// <value>
        /// If there is no path selected, an empty string is returned.
        /// If there is a path selected, its full path is returned.
        /// Setting the value changes the selection if a matching folder is found.
        /// </value>
        public string SelectedPath
        {
            get
            {
                // Returns an empty string when nothing is selected, when the first selected item
                // is not a TreeFolder, or when its path is null.
                if (Selected != null && Selected.Count > 0 && Selected[0] is TreeFolder)
                {
                    string path = ((TreeFolder)Selected[0]).FolderPath;
                    if (path != null)
                        return path;
                }
                return "";
            }
            set
            {
                // FindFolderForPath may return an ancestor rather than an exact match, so setting
                // a path that is not loaded selects the nearest containing folder. The selection
                // changes only when some folder is returned.
                object folder = FindFolderForPath(ContentProvider.GetElements(RowData), value);
                if (folder != null)
                    Selected = new object[] { folder };
            }
        }

        /// <summary>
        /// Set the expanded paths
        /// </summary>
        /// <remarks>
        /// Must specify the full path of each expanded item, otherwise it will be ignored.
        /// </remarks>
        public string[] ExpandedPaths
        {
            set
            {
                // Each path is resolved the same way as SelectedPath, so a path may expand its
                // nearest containing folder. Unresolved paths are dropped, and Expanded is left as
                // it is when none resolve, including when the array is empty.
                IList expand = new ArrayList();
                foreach (string path in value)
                {
                    object folder = FindFolderForPath(ContentProvider.GetElements(RowData), path);
                    if (folder != null)
                        expand.Add(folder);
                }
                if (expand.Count > 0)
                    Expanded = expand;
            }
        }

        /// <summary>
        /// Callback for MouseDown.
        /// </summary>
        /// <remarks>
        /// This is the primary handling for MouseDown events.
        /// </remarks>
        /// <param name="e">Mouse event args.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The base handler runs first and still runs when the control is disabled; only the
            // auto-expand below is skipped then.
            base.OnMouseDown(e);

            // Is this control enabled?
            if (!Enabled)
                return;

            TreeList.RowHitState state;
            object element = RowHitTest(e.Location, out state);
            // A click on the expander or a checkbox is an explicit toggle, so auto-expand tracking
            // is forgotten and nothing else changes.
            if (state == TreeList.RowHitState.PlusMinus || state == TreeList.RowHitState.CheckBox)
            {
                priorAutoExpandElement = null;
                return;
            }
            else if (state == TreeList.RowHitState.Row && element != null)
            {
                // The previous auto-expanded row is collapsed only when IsDecendantOf is false in
                // both argument orders. Clicking inside the branch that was just opened keeps it
                // open.
                if (priorAutoExpandElement != null
                    && !IsDecendantOf(element, priorAutoExpandElement)
                    && !IsDecendantOf(priorAutoExpandElement, element))
                    SetExpanded(priorAutoExpandElement, false);
                if (!IsExpanded(element))
                    SetExpanded(element, true);
                // Tracking moves to the clicked row unless IsDecendantOf(element, prior) is true;
                // in that case the earlier row stays the one that a later unrelated click will
                // collapse.
                if (priorAutoExpandElement == null || !IsDecendantOf(element, priorAutoExpandElement))
                    priorAutoExpandElement = element;
            }
        }

        /// <summary>
        /// Returns the earlier flag, so only the outermost caller, which got false, calls
        /// EndParentRefresh.
        /// </summary>
        private bool StartParentRefresh()
        {
            bool bWasRefreshing = bRefreshingParent;
            bRefreshingParent = true;
            BeginUpdate();
            return bWasRefreshing;
        }

        private void EndParentRefresh()
        {
            bRefreshingParent = false;
            RowData = this;
            EndUpdate();
        }

        private new IContentProvider ContentProvider
        {
            get
            {
                return base.ContentProvider;
            }
            set
            {
                base.ContentProvider = value;
            }
        }
        private new TreeList.ILabelProvider LabelProvider
        {
            get
            {
                return base.LabelProvider;
            }
            set
            {
                base.LabelProvider = value;
            }
        }

        private new object RowData
        {
            get
            {
                return base.RowData;
            }
            set
            {
                base.RowData = value;
            }
        }
        /// <summary>
        /// Matches paths by exact string comparison and descends only into the Desktop, My Computer
        /// and folders whose path is a directory prefix of the target. Example: for C:\Data\Logs,
        /// "C:\" matches because it ends with the separator; "C:\Data" matches because path[7] is
        /// '\'; "C:\Database" is rejected because its first 11 characters are "C:\Data\Log".
        /// </summary>
        private object FindFolderForPath(IList items, string path)
        {
            foreach (object item in items)
            {
                if (item is TreeFolder)
                {
                    TreeFolder folder = (TreeFolder)item;
                    if (folder.FolderPath == path)
                        return folder;
                    // The Desktop and My Computer are always searched, because drives and My
                    // Documents sit under them whatever their own path is.
                    if (folder.FolderType == TreeFolder.FolderTypes.Desktop
                       || folder.FolderType == TreeFolder.FolderTypes.MyComputer
                       || (folder.FolderPath.Length < path.Length && folder.FolderPath == path.Substring(0, folder.FolderPath.Length)
                           && (folder.FolderPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                               || path[folder.FolderPath.Length] == System.IO.Path.DirectorySeparatorChar)))
                    {
                        // Reading children can reach the disk. Any failure is swallowed, and the
                        // folder itself is returned as the closest match.
                        try
                        {
                            IList children = ContentProvider.GetChildren(folder);
                            if (children != null && children.Count > 0)
                            {
                                object ret = FindFolderForPath(children, path);
                                if (ret != null)
                                    return ret;
                            }
                        }
                        catch
                        { }
                        // Returned when no child matched, so the caller gets the deepest loaded
                        // folder that contains the path.
                        return folder;
                    }
                }
            }
            // Null only when no item in this list equals the path or contains it.
            return null;
        }

        #region Label Provider

        /// <summary>
        /// Reads the special-folder paths once, when it is constructed. A lookup that throws leaves
        /// that field at its initial value, and that icon is simply not matched.
        /// </summary>
        internal class TreeLabelProvider : TreeList.ILabelProvider
        {
            string myDocuments = "";
            string myMusic = "";
            string myPictures = "";
            public TreeLabelProvider()
            {
                try
                {
                    myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                catch
                { }
                try
                {
                    myMusic = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                }
                catch
                { }
                try
                {
                    myPictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                }
                catch
                { }
            }

            #region ILabelProvider Members

            /// <summary>
            /// Desktop, My Computer and drive nodes get their own icons. Plain folders get special
            /// icons only when their path equals one of the cached special paths. Any drive type
            /// not listed, and any other element, gets the generic folder icon. The column argument
            /// is ignored.
            /// </summary>
            public Image GetImage(object element, TreeList.Column column)
            {
                if (element is TreeFolder)
                {
                    TreeFolder folder = (TreeFolder)element;
                    switch (folder.FolderType)
                    {
                        case TreeFolder.FolderTypes.Desktop:
                            return Resources.Image_16_Desktop;
                        case TreeFolder.FolderTypes.MyComputer:
                            return Resources.Image_16_MyComputer;
                        case TreeFolder.FolderTypes.Drive:
                            switch (folder.DriveType)
                            {
                                case DriveType.CDRom:
                                    return Resources.Image_16_Drive_CDROM;
                                case DriveType.Fixed:
                                    return Resources.Image_16_Drive_LocalDisk;
                                case DriveType.Network:
                                    return Resources.Image_16_Drive_Network;
                                case DriveType.Removable:
                                    return Resources.Image_16_Drive_Floppy;
                            }
                            break;
                        default:
                            if (folder.FolderPath == myDocuments)
                                return Resources.Image_16_MyDocuments;
                            if (folder.FolderPath == myMusic)
                                return Resources.Image_16_MyMusic;
                            if (folder.FolderPath == myPictures)
                                return Resources.Image_16_MyPictures;
                            break;
                    }
                }
                return Resources.Image_16_Folder;
            }

            /// <summary>
            /// Non-folder elements get empty text; the column argument is ignored.
            /// </summary>
            public string GetText(object element, TreeList.Column column)
            {
                if (element is TreeFolder)
                    return ((TreeFolder)element).FolderName;
                return "";
            }

            #endregion
        }

        #endregion

        #region TreeFolder

        /// <summary>
        /// A tree node that lists its children on first access to SubFolders. A null subfolders
        /// field means the children have not been loaded yet.
        /// </summary>
        private class TreeFolder
        {
            public enum FolderTypes
            {
                MyComputer,
                Drive,
                Folder,
                Desktop,
            }

            private TreeFolder parent;
            private string path = "";
            private string folderName = "";
            private FolderTypes folderType;
            private DriveType driveType;
            private IList<TreeFolder> subfolders;

            public TreeFolder Parent
            {
                get
                {
                    return parent;
                }
            }
            public string FolderName
            {
                get
                {
                    return folderName;
                }
            }
            public FolderTypes FolderType
            {
                get
                {
                    return folderType;
                }
            }
            public DriveType DriveType
            {
                get
                {
                    return driveType;
                }
            }
            public string FolderPath
            {
                get
                {
                    return path;
                }
            }
            /// <summary>
            /// Reports true while the children are not loaded, so a plus/minus can be drawn without
            /// reading the disk. After loading, it reflects the real count.
            /// </summary>
            public bool HasSubFolders
            {
                get
                {
                    if (subfolders == null)
                        return true;
                    return subfolders.Count > 0;
                }
            }

            /// <summary>
            /// The list is created before the fill method runs. Each fill method catches its own
            /// exceptions, so a partial list is kept and cached rather than read again on every
            /// access.
            /// </summary>
            public IList<TreeFolder> SubFolders
            {
                get
                {
                    if (subfolders == null)
                    {
                        subfolders = new List<TreeFolder>();
                        switch (folderType)
                        {
                            case FolderTypes.MyComputer:
                                AddMyComputerSubFolders();
                                break;
                            case FolderTypes.Desktop:
                                AddDesktopSubFolders();
                                break;
                            default:
                                AddFolderSubFolders();
                                break;
                        }
                    }
                    return subfolders;
                }
            }

            /// <summary>
            /// Passing true marks the children as not loaded, so the next SubFolders access lists
            /// them again. Passing false keeps an empty list that counts as loaded, so
            /// HasSubFolders then reports false.
            /// </summary>
            public void ClearSubFolders(bool bLeaveEmpty)
            {
                if (bLeaveEmpty)
                    subfolders = null;
                else
                    subfolders.Clear();
            }

            /// <summary>
            /// Each child is looked up in its own try, so a failed My Documents lookup still lets
            /// My Computer be added.
            /// </summary>
            private void AddDesktopSubFolders()
            {
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    subfolders.Add(new TreeFolder(this, path, Resources.DirectoryTree_MyDocuments_Text));
                }
                catch
                { }
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                    subfolders.Add(new TreeFolder(this, FolderTypes.MyComputer, path, Resources.DirectoryTree_MyComputer_Text));
                }
                catch
                { }
            }

            /// <summary>
            /// One Shell instance serves all drives. Each drive has its own try, so a drive whose
            /// info or title fails is left out without stopping the loop.
            /// </summary>
            private void AddMyComputerSubFolders()
            {
                try
                {
                    Shell shell = new Shell();
                    string[] drives = Directory.GetLogicalDrives();
                    foreach (string drive in drives)
                    {
                        try
                        {
                            // Get drive letter
                            string driveLetter = drive.Substring(0, 1);

                            // Get drive info
                            DriveInfo driveInfo = new DriveInfo(driveLetter);
                            DriveType driveType = driveInfo.DriveType;

                            // Compensate for A:\ and B:\ as floppies and correct the drive type based on the letter,
                            // regardless of what it is reported as (.NET reports as a removable, while explorer correctly shows
                            // fixed disk).
                            if (driveInfo.DriveType == DriveType.Removable && driveLetter != "A" && driveLetter != "B")
                                driveType = DriveType.Fixed;

                            // Get drive friendly name (takes into account the computer name)
                            string title = shell.NameSpace(drive).Title;

                            // Use .NET to enumerate over the available drives and get the drive type, then use the
                            // shell to get the computer name (.NET doesn't provide a way to get the computer name)
                            TreeFolder folder = new TreeFolder(this, driveType, drive, title);
                            // Drive nodes keep the root string returned by GetLogicalDrives, for
                            // example "D:\", as their path. That is why FindFolderForPath also
                            // checks for a trailing separator.
                            subfolders.Add(folder);
                        }
                        catch
                        { }
                    }
                }
                catch
                { }
            }

            /// <summary>
            /// The display name is the last path segment, for example "Logs" for C:\Data\Logs. An
            /// exception such as access denied keeps whatever entries were added before it.
            /// </summary>
            private void AddFolderSubFolders()
            {
                try
                {
                    string[] folders = Directory.GetDirectories(path);
                    foreach (string folder in folders)
                    {
                        DirectoryInfo dirinfo = new DirectoryInfo(folder);
                        // Directories with the System attribute bit set are left out of the tree.
                        if (!((dirinfo.Attributes & FileAttributes.System) == FileAttributes.System))
                        {
                            TreeFolder newfolder = new TreeFolder(this, folder, System.IO.Path.GetFileName(folder));
                            subfolders.Add(newfolder);
                        }
                    }
                }
                catch (Exception)
                { }
            }

            #region Constructors

            /// <summary>
            /// Parentless constructors are used for root nodes, so GetParent returns null for them.
            /// </summary>
            public TreeFolder(string path, string folderName)
            {
                folderType = FolderTypes.Folder;
                this.path = path;
                this.folderName = folderName;
            }
            public TreeFolder(FolderTypes folderType, string path, string folderName)
            {
                this.folderType = folderType;
                this.path = path;
                this.folderName = folderName;
            }
            public TreeFolder(TreeFolder parent, string path, string folderName)
            {
                this.parent = parent;
                folderType = FolderTypes.Folder;
                this.path = path;
                this.folderName = folderName;
            }
            public TreeFolder(TreeFolder parent, FolderTypes folderType, string path, string folderName)
            {
                this.parent = parent;
                this.folderType = folderType;
                this.path = path;
                this.folderName = folderName;
            }
            /// <summary>
            /// Always sets FolderType to Drive; the DriveType is used only to choose the icon.
            /// </summary>
            public TreeFolder(TreeFolder parent, DriveType driveType, string path, string folderName)
            {
                this.parent = parent;
                folderType = FolderTypes.Drive;
                this.driveType = driveType;
                this.path = path;
                this.folderName = folderName;
            }

            #endregion
        }
        #endregion

        #region TreeContentProvider
        /// <summary>
        /// Builds the root list on the first GetElements call and caches it. The tree reference is
        /// kept so a failed listing can start and end a parent refresh.
        /// </summary>
        internal class TreeContentProvider : IContentProvider
        {
            IList<TreeFolder> rootFolders;
            DirectoryTree tree;
            public TreeContentProvider(DirectoryTree tree)
            {
                this.tree = tree;
            }

            #region Optional ITreeContentProvider Members

            public virtual void InputChanged(object oldInput, object newInput)
            {
            }

            /// <summary>
            /// The input element is ignored, and the roots are read once and reused on later calls.
            /// </summary>
            public IList GetElements(object inputElement)
            {
                if (rootFolders == null)
                    ReadRootFolders();
                return (IList)rootFolders;
            }

            /// <summary>
            /// Returns null for non-folder elements, and for any folder other than a drive after an
            /// IOException is handled.
            /// </summary>
            public IList GetChildren(object parentElement)
            {
                if (parentElement is TreeFolder)
                {
                    try
                    {
                        return (IList)((TreeFolder)parentElement).SubFolders;
                    }
                    catch (IOException)
                    {
                        TreeFolder folder = (TreeFolder)parentElement;

                        // Handle drives that are removed (if first try fails, don't let error go)
                        if (folder.FolderType == TreeFolder.FolderTypes.Drive)
                        {
                            // A drive that fails is emptied but stays loaded, so it shows no
                            // children instead of raising the error again.
                            folder.ClearSubFolders(false);
                            return (IList)folder.SubFolders;
                        }

                        // If there was an error (such as ejecting a CD), we need to handle it for real.
                        // We do this by refreshing the entire tree parent. (This might not be the root tree).
                        // Only do this for the outermost refresh.
                        bool bWasRefreshing = tree.StartParentRefresh();
                        {
                            // If there was an error, clear the cache and try again. This was the node, so we need to look at the parent to rebuild the tree (i.e. the parent's node)
                            folder.ClearSubFolders(true);
                            // The Desktop and My Computer are excluded as parents, so a failing
                            // drive or root listing never clears those lists. Re-listing the
                            // parent with GetChildren can fail again and climb higher, and nested
                            // calls see the flag already set.
                            if (folder.Parent != null
                                && folder.Parent.FolderType != TreeFolder.FolderTypes.Desktop 
                                && folder.Parent.FolderType != TreeFolder.FolderTypes.MyComputer)
                            {
                                // Ok, get rid of parent subfolders too so that it has to requery them.
                                folder.Parent.ClearSubFolders(true);

                                // Force the tree to requery the contents.
                                GetChildren(folder.Parent);
                            }
                        }
                        // Only the call that started the refresh ends it, so nested calls leave
                        // the update open.
                        if (!bWasRefreshing)
                            tree.EndParentRefresh();
                        // Nothing will actually be refreshed until after we return.
                    }
                }
                return null;
            }

            public object GetParent(object element)
            {
                if (element is TreeFolder)
                    return ((TreeFolder)element).Parent;
                return null;
            }

            /// <summary>
            /// Uses HasSubFolders, so an unloaded folder reports children until it is expanded.
            /// </summary>
            public bool HasChildren(object element)
            {
                return element is TreeFolder && ((TreeFolder)element).HasSubFolders;
            }

            #endregion

            /// <summary>
            /// When the Desktop path resolves, it is the only root and the early return skips the
            /// fallback. Otherwise My Documents and My Computer become the roots, each guarded by
            /// its own try.
            /// </summary>
            void ReadRootFolders()
            {
                // My Stuff
                rootFolders = new List<TreeFolder>();
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    rootFolders.Add(new TreeFolder(TreeFolder.FolderTypes.Desktop, path, Resources.DirectoryTree_Desktop_Text));
                    return;
                }
                catch
                { }
                // Desktop not available, so add its contents directly
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    rootFolders.Add(new TreeFolder(path, Resources.DirectoryTree_MyDocuments_Text));
                }
                catch
                { }
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                    rootFolders.Add(new TreeFolder(TreeFolder.FolderTypes.MyComputer, path, Resources.DirectoryTree_MyComputer_Text));
                }
                catch
                { }
            }
        }
        #endregion
    }
}
