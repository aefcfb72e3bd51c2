/*
 * Declares a COM interface through which managed code calls shell automation methods on a runtime
 * callable wrapper; there is no managed implementation. Each member carries InternalCall and a
 * DispId. Early-bound calls go through the vtable slot given by the member's position in the
 * declaration. Late-bound callers reach the same member through IDispatch by that ID. Arguments
 * travel as BSTR strings, VARIANTs (object marked Struct) or ints, and results come back as
 * interface pointers, IDispatch objects, VARIANTs or an int.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// The Guid is the interface ID requested through QueryInterface when a COM object is cast to
    /// this type, and the cast throws InvalidCastException if the object does not supply it. With
    /// no InterfaceType attribute the interface is treated as dual, so its slots follow the
    /// IUnknown and IDispatch methods.
    /// </summary>
    [ComImport, Guid("A4C6892C-3BA9-11D2-9DEA-00C04FB16162")]
    [TypeLibType((short) 0x1050)]
    public interface IShellDispatch2 : IShellDispatch
    {
        /// <summary>
        /// The getter result is marshaled as IDispatch, so callers get a late-bound object that
        /// they must cast or use through dynamic.
        /// </summary>
        [DispId(0x60020000)]
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] get; }
        [DispId(0x60020001)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }
        /// <summary>
        /// vDir is sent as a VARIANT, so any boxed value the marshaler can convert, such as a
        /// string or an int, can be passed. The result is wrapped as the Folder interface rather
        /// than left as a bare IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder NameSpace([In, MarshalAs(UnmanagedType.Struct)] object vDir);
        /// <summary>
        /// From C#, an omitted RootFolder is sent as Type.Missing, which reaches the native side as
        /// a VARIANT marked "parameter not found". Hwnd is a 32-bit int, so an IntPtr handle has to
        /// be narrowed, for example with ToInt32(), before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder BrowseForFolder([In] int Hwnd, [In, MarshalAs(UnmanagedType.BStr)] string Title, [In] int Options, [Optional, In, MarshalAs(UnmanagedType.Struct)] object RootFolder);
        /// <summary>
        /// This is a method rather than a property, so it holds its own vtable slot. The result is
        /// an untyped IDispatch object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Windows();
        /// <summary>
        /// A failing HRESULT from any of these void methods is turned into a COMException, because
        /// PreserveSig is not set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)]
        void Open([In, MarshalAs(UnmanagedType.Struct)] object vDir);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        void Explore([In, MarshalAs(UnmanagedType.Struct)] object vDir);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        void MinimizeAll();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        void UndoMinimizeALL();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)]
        void FileRun();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000a)]
        void CascadeWindows();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000b)]
        void TileVertically();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000c)]
        void TileHorizontally();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000d)]
        void ShutdownWindows();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000e)]
        void Suspend();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000f)]
        void EjectPC();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020010)]
        void SetTime();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020011)]
        void TrayProperties();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020012)]
        void Help();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020013)]
        void FindFiles();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020014)]
        void FindComputer();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020015)]
        void RefreshMenu();
        /// <summary>
        /// A null szDir marshals as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020016)]
        void ControlPanelItem([MarshalAs(UnmanagedType.BStr), In] string szDir);
        /// <summary>
        /// The wrapper consumes the HRESULT and hands back the int, so a failure throws instead of
        /// returning a code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030000)]
        int IsRestricted([MarshalAs(UnmanagedType.BStr), In] string Group, [MarshalAs(UnmanagedType.BStr), In] string Restriction);
        /// <summary>
        /// Only File is required. To skip a middle optional VARIANT, pass Type.Missing for it or
        /// name the later arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030001)]
        void ShellExecute([MarshalAs(UnmanagedType.BStr), In] string File, [MarshalAs(UnmanagedType.Struct), In, Optional] object vArgs, [Optional, In, MarshalAs(UnmanagedType.Struct)] object vDir, [Optional, In, MarshalAs(UnmanagedType.Struct)] object vOperation, [Optional, In, MarshalAs(UnmanagedType.Struct)] object vShow);
        /// <summary>
        /// All three string parameters are Optional, so a call may name any subset of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030002)]
        void FindPrinter([MarshalAs(UnmanagedType.BStr), Optional, In] string Name, [MarshalAs(UnmanagedType.BStr), In, Optional] string location, [MarshalAs(UnmanagedType.BStr), Optional, In] string model);
        /// <summary>
        /// The result is unmarshaled from a VARIANT, so its runtime type, such as int, string, or
        /// null for VT_EMPTY, must be checked before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030003)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSystemInformation([In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// Persistent goes as a VARIANT, so a C# bool arrives as VT_BOOL. The returned VARIANT
        /// comes back boxed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030004)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ServiceStart([In, MarshalAs(UnmanagedType.BStr)] string ServiceName, [In, MarshalAs(UnmanagedType.Struct)] object Persistent);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030005)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ServiceStop([MarshalAs(UnmanagedType.BStr), In] string ServiceName, [MarshalAs(UnmanagedType.Struct), In] object Persistent);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030006)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object IsServiceRunning([In, MarshalAs(UnmanagedType.BStr)] string ServiceName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030007)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object CanStartStopService([In, MarshalAs(UnmanagedType.BStr)] string ServiceName);
        /// <summary>
        /// bstrClsid is sent as a BSTR and bShow as a VARIANT. As with the other VARIANT-returning
        /// methods, the result is a boxed object whose type must be checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030008)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ShowBrowserBar([MarshalAs(UnmanagedType.BStr), In] string bstrClsid, [In, MarshalAs(UnmanagedType.Struct)] object bShow);
    }
}
