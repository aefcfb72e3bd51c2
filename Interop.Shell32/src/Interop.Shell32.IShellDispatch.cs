/*
 * Declares managed views of Shell automation COM interfaces so .NET code can call the shell,
 * folder item collections, search, folder-view and wizard-host objects through runtime-callable
 * wrappers. Each interface is ComImport with a Guid and no InterfaceType attribute, so the runtime
 * treats it as dual: members map to vtable slots in declaration order, and the DispId values are
 * their IDispatch identifiers. Inherited members are not laid out from a managed base interface,
 * so FolderItems2 and FolderItems3 restate every member of their base with new, in the same order,
 * before adding their own; INewWDEvents does the same for the members it redeclares from
 * IWebWizardHost. Strings cross as BSTR and object parameters as VARIANT. GetEnumerator goes
 * through EnumeratorToEnumVariantMarshaler, so foreach over a FolderItems wrapper works.
 */
namespace Shell32 {
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// ISearchCommandExt
    /// </summary>
    [ComImport()]
    [Guid("1D2EFD50-75CE-11D1-B75A-00A0C90564FE")]
    [TypeLibType(((short)4160))]
    public interface ISearchCommandExt {
        /// <summary>
        /// ClearResults 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void ClearResults();
        
        /// <summary>
        /// NavigateToSearchResults 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void NavigateToSearchResults();
        
        /// <summary>
        /// ProgressText 
        /// </summary>
        [DispId(3)]
        string ProgressText { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }
        
        /// <summary>
        /// SaveSearch 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void SaveSearch();
        
        /// <summary>
        /// GetErrorInfo 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        int GetErrorInfo([MarshalAs(UnmanagedType.BStr)] out string pbs);
        
        /// <summary>
        /// SearchFor 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void SearchFor([In()] int iFor);
        
        /// <summary>
        /// GetScopeInfo 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void GetScopeInfo([In()] [MarshalAs(UnmanagedType.BStr)] string bsScope, out int pdwScopeInfo);
        
        /// <summary>
        /// RestoreSavedSearch 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void RestoreSavedSearch([In()] [MarshalAs(UnmanagedType.Struct)] ref object pvarFile);
        
        /// <summary>
        /// Execute 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        void Execute([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] ref object RecordsAffected, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] ref object Parameters, [In()] [Optional()] int Options);
        
        /// <summary>
        /// AddConstraint 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(101)]
        void AddConstraint([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [In()] [MarshalAs(UnmanagedType.Struct)] object Value);
        
        /// <summary>
        /// GetNextConstraint 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(102)]
        [return: MarshalAs(UnmanagedType.Interface)]
        DFConstraint GetNextConstraint([In()] bool fReset);
    }
    
    /// <summary>
    /// IShellDispatch
    /// </summary>
    [ComImport()]
    [Guid("D8F015C0-C278-11CE-A49E-444553540000")]
    [TypeLibType(((short)4176))]
    public interface IShellDispatch {
        /// <summary>
        /// NameSpace 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743810)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder NameSpace([In()] [MarshalAs(UnmanagedType.Struct)] object vDir);
        
        /// <summary>
        /// BrowseForFolder 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder BrowseForFolder([In()] int Hwnd, [In()] [MarshalAs(UnmanagedType.BStr)] string Title, [In()] int Options, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object RootFolder);
        
        /// <summary>
        /// Windows 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Windows();
        
        /// <summary>
        /// Open 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743813)]
        void Open([In()] [MarshalAs(UnmanagedType.Struct)] object vDir);
        
        /// <summary>
        /// Explore 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743814)]
        void Explore([In()] [MarshalAs(UnmanagedType.Struct)] object vDir);
        
        /// <summary>
        /// MinimizeAll 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743815)]
        void MinimizeAll();
        
        /// <summary>
        /// UndoMinimizeALL 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743816)]
        void UndoMinimizeALL();
        
        /// <summary>
        /// FileRun 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743817)]
        void FileRun();
        
        /// <summary>
        /// CascadeWindows 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743818)]
        void CascadeWindows();
        
        /// <summary>
        /// TileVertically 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743819)]
        void TileVertically();
        
        /// <summary>
        /// TileHorizontally 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743820)]
        void TileHorizontally();
        
        /// <summary>
        /// ShutdownWindows 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743821)]
        void ShutdownWindows();
        
        /// <summary>
        /// Suspend 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743822)]
        void Suspend();
        
        /// <summary>
        /// EjectPC 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743823)]
        void EjectPC();
        
        /// <summary>
        /// SetTime 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743824)]
        void SetTime();
        
        /// <summary>
        /// TrayProperties 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743825)]
        void TrayProperties();
        
        /// <summary>
        /// Help 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743826)]
        void Help();
        
        /// <summary>
        /// FindFiles 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743827)]
        void FindFiles();
        
        /// <summary>
        /// FindComputer 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743828)]
        void FindComputer();
        
        /// <summary>
        /// RefreshMenu 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743829)]
        void RefreshMenu();
        
        /// <summary>
        /// ControlPanelItem 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743830)]
        void ControlPanelItem([In()] [MarshalAs(UnmanagedType.BStr)] string szDir);
    }
    
    /// <summary>
    /// IFolderViewOC
    /// </summary>
    [ComImport()]
    [Guid("9BA05970-F6A8-11CF-A442-00A0C90A8F39")]
    [TypeLibType(((short)4176))]
    public interface IFolderViewOC {
        /// <summary>
        /// SetFolderView 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743808)]
        void SetFolderView([In()] [MarshalAs(UnmanagedType.IDispatch)] object pdisp);
    }
    
    /// <summary>
    /// FolderItems
    /// </summary>
    [ComImport()]
    [Guid("744129E0-CBE5-11CE-8350-444553540000")]
    [TypeLibType(((short)4160))]
    public interface FolderItems : IEnumerable {
        /// <summary>
        /// Count 
        /// </summary>
        [DispId(1610743808)]
        int Count { [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall)]
        get; }
        
        /// <summary>
        /// Application 
        /// </summary>
        [DispId(1610743809)]
        object Application { [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }
        
        /// <summary>
        /// Parent 
        /// </summary>
        [DispId(1610743810)]
        object Parent { [DispId(1610743810), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }
        
        /// <summary>
        /// Item 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FolderItem Item([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object index);
        
        /// <summary>
        /// GetEnumerator 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// FolderItems2
    /// </summary>
    [ComImport()]
    [Guid("C94F0AD0-F363-11D2-A327-00C04F8EEC7F")]
    [TypeLibType(((short)4160))]
    public interface FolderItems2 : FolderItems {
        /// <summary>
        /// Count 
        /// </summary>
        [DispId(1610743808)]
        new int Count { [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall)]
        get; }
        
        /// <summary>
        /// Application 
        /// </summary>
        [DispId(1610743809)]
        new object Application { [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }
        
        /// <summary>
        /// Parent 
        /// </summary>
        [DispId(1610743810)]
        new object Parent { [DispId(1610743810), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }
        
        /// <summary>
        /// Item 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new FolderItem Item([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object index);
        
        /// <summary>
        /// GetEnumerator 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// InvokeVerbEx 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809344)]
        void InvokeVerbEx([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vVerb, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vArgs);
    }
    
    /// <summary>
    /// FolderItems3
    /// </summary>
    [ComImport()]
    [DefaultMember("Verbs")]
    [Guid("EAA7C309-BBEC-49D5-821D-64D966CB667F")]
    [TypeLibType(((short)4160))]
    public interface FolderItems3 : FolderItems2 {
        /// <summary>
        /// Count 
        /// </summary>
        [DispId(1610743808)]
        new int Count { [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall)]
        get; }
        
        /// <summary>
        /// Application 
        /// </summary>
        [DispId(1610743809)]
        new object Application { [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }
        
        /// <summary>
        /// Parent 
        /// </summary>
        [DispId(1610743810)]
        new object Parent { [DispId(1610743810), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }
        
        /// <summary>
        /// Item 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new FolderItem Item([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object index);
        
        /// <summary>
        /// GetEnumerator 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// InvokeVerbEx 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809344)]
        new void InvokeVerbEx([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vVerb, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vArgs);
        
        /// <summary>
        /// Filter 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610874880)]
        void Filter([In()] int grfFlags, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrFileSpec);
        
        /// <summary>
        /// Verbs 
        /// </summary>
        [DispId(0)]
        FolderItemVerbs Verbs { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
    }
    
    /// <summary>
    /// IFileSearchBand
    /// </summary>
    [ComImport()]
    [Guid("2D91EEA1-9932-11D2-BE86-00A0C9A83DA1")]
    [TypeLibType(((short)4176))]
    public interface IFileSearchBand {
        /// <summary>
        /// SetFocus 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void SetFocus();
        
        /// <summary>
        /// SetSearchParameters 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void SetSearchParameters([In()] [MarshalAs(UnmanagedType.BStr)] ref string pbstrSearchID, [In()] bool bNavToResults, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] ref object pvarScope, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] ref object pvarQueryFile);
    }
    
    /// <summary>
    /// INewWDEvents
    /// </summary>
    [ComImport()]
    [DefaultMember("FinalBack")]
    [Guid("0751C551-7568-41C9-8E5B-E22E38919236")]
    [TypeLibType(((short)4160))]
    public interface INewWDEvents : IWebWizardHost {
        /// <summary>
        /// FinalBack 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        new void FinalBack();
        
        /// <summary>
        /// FinalNext 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        new void FinalNext();
        
        /// <summary>
        /// Cancel 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        new void Cancel();
        
        /// <summary>
        /// Caption 
        /// </summary>
        [DispId(3)]
        new string Caption { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
        // The Caption setter uses the same DispId 3 as the getter, because COM tells a property
        // read from a write by invoke kind, not by identifier. The setter's slot comes right after
        // the getter's in the vtable, so the getter-then-setter order here must stay as it is. The
        // incoming managed string is marshaled in as a BSTR, matching the BSTR the getter returns.
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [param: In()]
        [param: MarshalAs(UnmanagedType.BStr)]
        set; }
        
        /// <summary>
        /// Property 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        new void set_Property([In()] [MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [In()] [MarshalAs(UnmanagedType.Struct)] ref object pvProperty);
        
        /// <summary>
        /// Property is a named, parameterized property that C# cannot declare with property syntax,
        /// so it appears as a set_Property and get_Property method pair sharing DispId 4, and
        /// callers invoke these methods directly. The setter is declared first, so it takes the
        /// earlier vtable slot; swapping the pair would route reads to the write slot. The setter
        /// hands its value over as a VARIANT by reference. This getter takes the property name as a
        /// BSTR and returns the stored VARIANT converted to a managed object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Struct)]
        new object get_Property([In()] [MarshalAs(UnmanagedType.BStr)] string bstrPropertyName);
        
        /// <summary>
        /// SetWizardButtons 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        new void SetWizardButtons([In()] bool vfEnableBack, [In()] bool vfEnableNext, [In()] bool vfLastPage);
        
        /// <summary>
        /// SetHeaderText 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        new void SetHeaderText([In()] [MarshalAs(UnmanagedType.BStr)] string bstrHeaderTitle, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrHeaderSubtitle);
        
        /// <summary>
        /// PassportAuthenticate 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        new bool PassportAuthenticate([In()] [MarshalAs(UnmanagedType.BStr)] string bstrSignInUrl);
    }
    
    /// <summary>
    /// IPassportClientServices
    /// </summary>
    [ComImport()]
    [DefaultMember("MemberExists")]
    [Guid("B30F7305-5967-45D1-B7BC-D6EB7163D770")]
    [TypeLibType(((short)4160))]
    public interface IPassportClientServices {
        /// <summary>
        /// MemberExists 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        bool MemberExists([In()] [MarshalAs(UnmanagedType.BStr)] string bstrUser, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrPassword);
    }
}
