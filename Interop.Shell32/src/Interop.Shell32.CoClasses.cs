namespace Shell32 {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The coclass interface of the Shell object (Shell.Application). It carries the GUID of its
    /// default interface, IShellDispatch4, so <c>new Shell()</c> creates a ShellClass and casts it
    /// to IShellDispatch4.
    /// </summary>
    [ComImport()]
    [Guid("EFD84B2D-4BCF-4298-BE25-EB542A59FBDA")]
    [CoClass(typeof(ShellClass))]
    public interface Shell : IShellDispatch4 {
    }
    
    /// <summary>
    /// The creatable Shell coclass. Its members are reached through the Shell interface, so the
    /// class itself declares none.
    /// </summary>
    [ComImport()]
    [Guid("13709620-C279-11CE-A49E-444553540000")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ShellClass {
    }
    
    /// <summary>
    /// The coclass interface of the file search band, with the GUID of its default interface
    /// IFileSearchBand.
    /// </summary>
    [ComImport()]
    [Guid("2D91EEA1-9932-11D2-BE86-00A0C9A83DA1")]
    [CoClass(typeof(FileSearchBandClass))]
    public interface FileSearchBand : IFileSearchBand {
    }
    
    /// <summary>
    /// Event source of DShellFolderViewEvents. DShellFolderViewEvents_EventProvider writes the
    /// accessors of each event as plain add_/remove_ methods, so they are declared here as such.
    /// </summary>
    [ComVisible(false)]
    public interface DShellFolderViewEvents_Event {
        void add_SelectionChanged(DShellFolderViewEvents_SelectionChangedEventHandler handler);
        void remove_SelectionChanged(DShellFolderViewEvents_SelectionChangedEventHandler handler);
        void add_EnumDone(DShellFolderViewEvents_EnumDoneEventHandler handler);
        void remove_EnumDone(DShellFolderViewEvents_EnumDoneEventHandler handler);
        void add_VerbInvoked(DShellFolderViewEvents_VerbInvokedEventHandler handler);
        void remove_VerbInvoked(DShellFolderViewEvents_VerbInvokedEventHandler handler);
        void add_DefaultVerbInvoked(DShellFolderViewEvents_DefaultVerbInvokedEventHandler handler);
        void remove_DefaultVerbInvoked(DShellFolderViewEvents_DefaultVerbInvokedEventHandler handler);
        void add_BeginDrag(DShellFolderViewEvents_BeginDragEventHandler handler);
        void remove_BeginDrag(DShellFolderViewEvents_BeginDragEventHandler handler);
    }
    
    /// <summary>
    /// Event source of DSearchCommandEvents. DSearchCommandEvents_EventProvider writes the
    /// accessors of each event as plain add_/remove_ methods, so they are declared here as such.
    /// </summary>
    [ComVisible(false)]
    public interface DSearchCommandEvents_Event {
        void add_SearchStart(DSearchCommandEvents_SearchStartEventHandler handler);
        void remove_SearchStart(DSearchCommandEvents_SearchStartEventHandler handler);
        void add_SearchComplete(DSearchCommandEvents_SearchCompleteEventHandler handler);
        void remove_SearchComplete(DSearchCommandEvents_SearchCompleteEventHandler handler);
        void add_SearchAbort(DSearchCommandEvents_SearchAbortEventHandler handler);
        void remove_SearchAbort(DSearchCommandEvents_SearchAbortEventHandler handler);
        void add_RecordsetUpdate(DSearchCommandEvents_RecordsetUpdateEventHandler handler);
        void remove_RecordsetUpdate(DSearchCommandEvents_RecordsetUpdateEventHandler handler);
        void add_ProgressTextChanged(DSearchCommandEvents_ProgressTextChangedEventHandler handler);
        void remove_ProgressTextChanged(DSearchCommandEvents_ProgressTextChangedEventHandler handler);
        void add_SearchError(DSearchCommandEvents_SearchErrorEventHandler handler);
        void remove_SearchError(DSearchCommandEvents_SearchErrorEventHandler handler);
        void add_SearchRestored(DSearchCommandEvents_SearchRestoredEventHandler handler);
        void remove_SearchRestored(DSearchCommandEvents_SearchRestoredEventHandler handler);
    }
}
