/*
 * Declares COM interop contracts for shell automation objects: a shell dispatch interface,
 * folder-view and shortcut interfaces with their extended forms, a wizard-host interface, and a
 * status enum. None of the interfaces carries code. Each is marked ComImport, so the runtime sends
 * every call to the COM object behind the caller's reference. On the way, strings are marshaled as
 * BSTRs, object parameters as VARIANTs, and interface results as COM pointers. The types connect
 * through their signatures: NameSpace and BrowseForFolder return Folder, the folder view returns
 * FolderItems and takes a FolderItem, and the extended shortcut exposes Target as a FolderItem.
 * Nothing here holds state, so correctness rests on the GUIDs, dispatch IDs and member order
 * matching the COM server's definitions.
 */
namespace Shell32 {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The Guid is the interface ID the runtime asks for when a COM object is cast to this type, so
    /// it must match the server exactly; a mismatch makes the cast throw InvalidCastException. With
    /// no InterfaceType attribute the interface is treated as dual, callable through its vtable and
    /// through IDispatch.
    /// </summary>
    [Guid("EFD84B2D-4BCF-4298-BE25-EB542A59FBDA")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4176)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IShellDispatch4 : IShellDispatch3 {
        
        /// <summary>
        /// A read-only property whose getter hands back an IDispatch pointer typed only as object,
        /// so callers must cast it or call it late-bound. The property and its accessor carry the
        /// same DispId so both routes reach one member.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743808)]
        object Application {
            // A null IDispatch pointer from the server arrives as null, so check the result before
            // casting it.
            [System.Runtime.InteropServices.DispIdAttribute(1610743808)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Same shape as Application: a get-only IDispatch result returned as an untyped object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        object Parent {
            [System.Runtime.InteropServices.DispIdAttribute(1610743809)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The object argument becomes a VARIANT chosen by its runtime type, for example a string
        /// becomes a BSTR variant and an int a 4-byte integer variant. Like every member here
        /// without PreserveSig, a failing HRESULT is thrown as an exception, and the server's
        /// out-and-retval slot becomes the C# return value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Folder NameSpace([In()] [MarshalAs(UnmanagedType.Struct)] object vDir);
        
        /// <summary>
        /// Hwnd and Options are 32-bit ints passed by value, and Title goes as a BSTR. If C# omits
        /// RootFolder, the compiler supplies Type.Missing, which COM interop sends as a
        /// missing-parameter VARIANT rather than an empty one.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743811)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Folder BrowseForFolder([In()] int Hwnd, [In()] [MarshalAs(UnmanagedType.BStr)] string Title, [In()] int Options, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object RootFolder);
        
        /// <summary>
        /// The result is typed only as object, so indexing or enumerating it needs dynamic dispatch
        /// or a cast the caller picks.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Windows();
        
        /// <summary>
        /// Open and Explore take the same VARIANT folder argument as NameSpace and return nothing,
        /// so an exception on a failed HRESULT is their only feedback.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743813)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Open([In()] [MarshalAs(UnmanagedType.Struct)] object vDir);
        
        /// <summary>
        /// This follows Open with an identical signature. Early-bound slots follow declaration
        /// order, so swapping the two would still compile but call the wrong method.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Explore([In()] [MarshalAs(UnmanagedType.Struct)] object vDir);
        
        /// <summary>
        /// Every parameterless void member from here through RefreshMenu shares one signature.
        /// Reordering or removing any of them would compile but shift every later call onto the
        /// wrong vtable slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743815)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MinimizeAll();
        
        /// <summary>
        /// C# callers must use this exact casing. The COM object reaches the method through its
        /// slot or DispId, not through the C# name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UndoMinimizeALL();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743817)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FileRun();
        
        /// <summary>
        /// Like its neighbours, this passes nothing and receives nothing, so its position in the
        /// list is the only thing that binds it to its COM method.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CascadeWindows();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743819)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TileVertically();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TileHorizontally();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743821)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShutdownWindows();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Suspend();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743823)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void EjectPC();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743824)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetTime();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743825)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TrayProperties();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743826)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Help();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743827)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FindFiles();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743828)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FindComputer();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743829)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RefreshMenu();
        
        /// <summary>
        /// In this first run, dispatch IDs rise by one per member, from 1610743808 at Application
        /// to 1610743830 here. An added DispId must not reuse one already taken. szDir is a plain
        /// BSTR, not a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743830)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ControlPanelItem([In()] [MarshalAs(UnmanagedType.BStr)] string szDir);
        
        /// <summary>
        /// Starts a second run of dispatch IDs, from 1610809344 here to 1610809352 at
        /// ShowBrowserBar. Two BSTR names go in and a plain int comes out, with no VARIANT
        /// wrapping.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809344)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int IsRestricted([In()] [MarshalAs(UnmanagedType.BStr)] string Group, [In()] [MarshalAs(UnmanagedType.BStr)] string Restriction);
        
        /// <summary>
        /// Only File is required. Each of the four optional VARIANTs left out in C# is sent as a
        /// missing-parameter VARIANT, while passing null sends an empty VARIANT, so omitting an
        /// argument and passing null are not the same call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809345)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShellExecute([In()] [MarshalAs(UnmanagedType.BStr)] string File, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vArgs, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vDir, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vOperation, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vShow);
        
        /// <summary>
        /// All three arguments are optional BSTRs. An omitted one is passed by the C# compiler as
        /// the default, null, which marshals as a null BSTR rather than as a missing VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809346)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FindPrinter([In()] [MarshalAs(UnmanagedType.BStr)] [Optional()] string Name, [In()] [MarshalAs(UnmanagedType.BStr)] [Optional()] string location, [In()] [MarshalAs(UnmanagedType.BStr)] [Optional()] string model);
        
        /// <summary>
        /// The VARIANT result is unpacked into the .NET type matching its variant type, for example
        /// an int or a string, so callers should inspect or convert it rather than assume one type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809347)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetSystemInformation([In()] [MarshalAs(UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// Persistent is required and travels as a VARIANT, so a C# bool becomes a VARIANT_BOOL
        /// variant. The VARIANT result comes back as object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809348)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object ServiceStart([In()] [MarshalAs(UnmanagedType.BStr)] string ServiceName, [In()] [MarshalAs(UnmanagedType.Struct)] object Persistent);
        
        /// <summary>
        /// Its signature matches ServiceStart exactly, so only slot and DispId tell the two apart,
        /// and their relative order must be kept.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809349)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object ServiceStop([In()] [MarshalAs(UnmanagedType.BStr)] string ServiceName, [In()] [MarshalAs(UnmanagedType.Struct)] object Persistent);
        
        /// <summary>
        /// Both this and CanStartStopService return an untyped VARIANT rather than a bool, so the
        /// caller converts the returned object before testing it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809350)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object IsServiceRunning([In()] [MarshalAs(UnmanagedType.BStr)] string ServiceName);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809351)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object CanStartStopService([In()] [MarshalAs(UnmanagedType.BStr)] string ServiceName);
        
        /// <summary>
        /// The first argument is an ordinary BSTR string, so any text compiles. The second is a
        /// VARIANT, so a bool or an int is accepted and converted by its runtime type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809352)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object ShowBrowserBar([In()] [MarshalAs(UnmanagedType.BStr)] string bstrClsid, [In()] [MarshalAs(UnmanagedType.Struct)] object bShow);
        
        /// <summary>
        /// Starts its own DispId range. varFile is a required VARIANT, while bstrCategory is an
        /// optional BSTR that becomes null when omitted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610874880)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddToRecent([In()] [MarshalAs(UnmanagedType.Struct)] object varFile, [In()] [MarshalAs(UnmanagedType.BStr)] [Optional()] string bstrCategory);
        
        /// <summary>
        /// Opens a further DispId run, 1610940416 through 1610940419, ending at GetSetting. This
        /// and ToggleDesktop are parameterless voids, so their order again matters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610940416)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void WindowsSecurity();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610940417)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ToggleDesktop();
        
        /// <summary>
        /// Returns a VARIANT keyed by one BSTR name, handled like GetSystemInformation's result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610940418)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object ExplorerPolicy([In()] [MarshalAs(UnmanagedType.BStr)] string bstrPolicyName);
        
        /// <summary>
        /// A bool return on a COM interface is marshaled from a VARIANT_BOOL by default, and
        /// lSetting is a plain int. As the last declaration, it takes the final slot of this
        /// interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610940419)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetSetting([In()] int lSetting);
    }
    
    /// <summary>
    /// The runtime assigns vtable slots from these declarations in order, directly after
    /// IDispatch's. Early-bound calls land correctly only if the server lays out its methods the
    /// same way.
    /// </summary>
    [Guid("E7A1AF80-4D96-11CF-960C-0080C7F4EE85")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4176)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IShellFolderViewDual {
        
        /// <summary>
        /// The FolderItems collection comes back as a typed interface; a null pointer stays null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743811)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        FolderItems SelectedItems();
        
        /// <summary>
        /// pvfi is passed as a pointer to a VARIANT, but the In attribute stops the runtime from
        /// copying changes back, so the caller's variable keeps its value. dwFlags passes through
        /// unchanged as an int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743813)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectItem([In()] [MarshalAs(UnmanagedType.Struct)] ref object pvfi, [In()] int dwFlags);
        
        /// <summary>
        /// The FolderItem goes across as an interface pointer, and vx and vy are optional VARIANTs
        /// sent as missing when left out. The BSTR result becomes a .NET string, null for a null
        /// BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string PopupItemMenu([In()] [MarshalAs(UnmanagedType.Interface)] FolderItem pfi, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vx, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vy);
    }
    
    /// <summary>
    /// COM interop does not carry a base interface's methods into a derived ComImport interface's
    /// vtable. So the three base members are declared again with new, in the base order and with
    /// the base DispIds, ahead of the one added member. Dropping or reordering them would put
    /// SelectItemRelative on a base method's slot.
    /// </summary>
    [Guid("31C147B6-0ADE-4A3C-B514-DDF932EF6D17")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4176)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IShellFolderViewDual2 : IShellFolderViewDual {
        
        /// <summary>
        /// Same DispId and signature as the base declaration. The new keyword only hides the base
        /// member in C#, and both calls reach the same COM method.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743811)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new FolderItems SelectedItems();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743813)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SelectItem([In()] [MarshalAs(UnmanagedType.Struct)] ref object pvfi, [In()] int dwFlags);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new string PopupItemMenu([In()] [MarshalAs(UnmanagedType.Interface)] FolderItem pfi, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vx, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vy);
        
        /// <summary>
        /// The only member this interface adds, taking a plain int by value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809346)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectItemRelative([In()] int iRelative);
    }
    
    /// <summary>
    /// Its four DispIds run from 1610743820 to 1610743823. The extended interface repeats them
    /// under the same IDs, so a late-bound call reaches the same method through either type.
    /// </summary>
    [Guid("88A05C00-F000-11CE-8350-444553540000")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4176)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IShellLinkDual {
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Resolve([In()] int fFlags);
        
        /// <summary>
        /// Yields two values: a string through the out BSTR and an int marshaled as a 4-byte
        /// integer as the return. These are the same types, in the same order, as SetIconLocation's
        /// two arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743821)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetIconLocation([Out()] [MarshalAs(UnmanagedType.BStr)] out string pbs);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetIconLocation([In()] [MarshalAs(UnmanagedType.BStr)] string bs, [In()] int iIcon);
        
        /// <summary>
        /// vWhere is optional: omitted, it travels as a missing-parameter VARIANT, unlike an
        /// explicit null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743823)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Save([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vWhere);
    }
    
    /// <summary>
    /// This interface's own layout starts with six read-write properties, then repeats the four
    /// base methods with new, then adds Target. Slots follow this declaration order, so the
    /// repeated methods sit after the properties here, and the matching DispIds tie them to the
    /// base for late-bound calls.
    /// </summary>
    [Guid("317EE249-F12E-11D2-B1E4-00C04F8EEB3E")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4176)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IShellLinkDual2 : IShellLinkDual {
        
        /// <summary>
        /// Getter and setter share one DispId, so late-bound code sees one readable and writable
        /// property. Each accessor takes its own slot, in the order written.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743808)]
        string Path {
            [System.Runtime.InteropServices.DispIdAttribute(1610743808)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The value has no MarshalAs, and a string on a COM interface defaults to a BSTR, the
            // same form the getter returns.
            [System.Runtime.InteropServices.DispIdAttribute(1610743808)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Each property uses one DispId for both accessors, and the next property's ID is two
        /// higher: 1610743808, 810, 812, 814, 816, 818.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        string Description {
            [System.Runtime.InteropServices.DispIdAttribute(1610743810)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1610743810)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        string WorkingDirectory {
            [System.Runtime.InteropServices.DispIdAttribute(1610743812)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1610743812)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        string Arguments {
            [System.Runtime.InteropServices.DispIdAttribute(1610743814)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1610743814)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Hotkey and ShowCommand are plain ints with no marshaling attributes. Values pass
        /// unchanged as 32-bit integers in both directions, and nothing on this side checks their
        /// range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        int Hotkey {
            [System.Runtime.InteropServices.DispIdAttribute(1610743816)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1610743816)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        int ShowCommand {
            [System.Runtime.InteropServices.DispIdAttribute(1610743818)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1610743818)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// These four repeat the base members with identical DispIds and signatures. Calling
        /// through an IShellLinkDual2 reference uses the slots declared here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Resolve([In()] int fFlags);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743821)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new int GetIconLocation([Out()] [MarshalAs(UnmanagedType.BStr)] out string pbs);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetIconLocation([In()] [MarshalAs(UnmanagedType.BStr)] string bs, [In()] int iIcon);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610743823)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object vWhere);
        
        /// <summary>
        /// Only a getter is declared, so assigning Target does not compile. The FolderItem result
        /// is a typed interface pointer whose DispId lies in a higher range than the other members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809344)]
        FolderItem Target {
            [System.Runtime.InteropServices.DispIdAttribute(1610809344)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// DefaultMember names FinalBack, which holds DispId 0, so a .NET default-member call and an
    /// IDispatch value call both land on it. Its type-library flag value differs from the other
    /// interfaces declared here, and its DispIds are small consecutive numbers from 0.
    /// </summary>
    [Guid("18BCC359-4990-4BFB-B951-3C83702BE5F9")]
    [System.Reflection.DefaultMemberAttribute("FinalBack")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IWebWizardHost {
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FinalBack();
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FinalNext();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Cancel();
        
        /// <summary>
        /// A read-write BSTR property at DispId 3. Both accessors share the ID, as with the
        /// shortcut properties.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Caption {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// C# cannot declare an interface property that takes a string argument, so the put and get
        /// sides of Property are written as accessor-named methods marked SpecialName, both at
        /// DispId 4. The setter is declared first, so its slot comes first, and swapping them would
        /// send each call to the other's slot. pvProperty is a ref VARIANT marked In, so the
        /// caller's variable is not updated.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        void set_Property([In()] [MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [In()] [MarshalAs(UnmanagedType.Struct)] ref object pvProperty);
        
        /// <summary>
        /// Reads back a VARIANT for the same string name, unpacked into the .NET type that matches
        /// its variant type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        object get_Property([In()] [MarshalAs(UnmanagedType.BStr)] string bstrPropertyName);
        
        /// <summary>
        /// Each bool crosses as a VARIANT_BOOL, the default for COM interfaces.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetWizardButtons([In()] bool vfEnableBack, [In()] bool vfEnableNext, [In()] bool vfLastPage);
        
        /// <summary>
        /// Both texts are BSTRs, and a null string goes across as a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHeaderText([In()] [MarshalAs(UnmanagedType.BStr)] string bstrHeaderTitle, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrHeaderSubtitle);
    }
    
    /// <summary>
    /// The Guid does not change the values: each member is a plain int constant that must equal the
    /// number the COM side uses. Casting an int outside -1 to 3 to this enum does not throw, so a
    /// switch over it needs a default branch.
    /// </summary>
    [Guid("35F1A0D0-3E9A-11D2-8499-005345000000")]
    public enum OfflineFolderStatus {
        
        /// <summary>
        /// The only negative member, so a test such as status &gt;= 0 leaves it out.
        /// </summary>
        OFS_INACTIVE = -1,
        
        OFS_ONLINE = 0,
        
        OFS_OFFLINE = 1,
        
        OFS_SERVERBACK = 2,
        
        OFS_DIRTYCACHE = 3,
    }
}
