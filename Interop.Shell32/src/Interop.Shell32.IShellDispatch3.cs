/*
 * Declares the next COM interface in the chain. It repeats every IShellDispatch2 member in the
 * same order with the same DispIds, then adds AddToRecent as the last member. The runtime builds a
 * ComImport interface's vtable only from the members it declares, in declaration order. The
 * repeated list therefore places AddToRecent in the slot after ShowBrowserBar. Reordering or
 * dropping any entry would shift every later slot and send early-bound calls to the wrong native
 * method. Late-bound calls ignore slot order and dispatch by DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// This is a separate interface ID, so casting an object that supplies only IShellDispatch2 to
    /// this type throws InvalidCastException, and AddToRecent is then out of reach.
    /// </summary>
    [ComImport, Guid("177160CA-BB5A-411C-841D-BD38FACDEAA0"), TypeLibType((short) 0x1050)]
    public interface IShellDispatch3 : IShellDispatch2
    {
        /// <summary>
        /// These declarations hide the same-named inherited members. A call through an
        /// IShellDispatch3 reference binds to them and to this interface's own vtable slots.
        /// </summary>
        [DispId(0x60020000)]
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] get; }
        [DispId(0x60020001)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }
        /// <summary>
        /// The directory argument is passed as a VARIANT, and the native interface pointer is
        /// wrapped as Folder.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder NameSpace([In, MarshalAs(UnmanagedType.Struct)] object vDir);
        /// <summary>
        /// As in the base declaration, RootFolder may be omitted and Hwnd must fit in 32 bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder BrowseForFolder([In] int Hwnd, [In, MarshalAs(UnmanagedType.BStr)] string Title, [In] int Options, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RootFolder);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Windows();
        /// <summary>
        /// Open and Explore return nothing, and a failing HRESULT raises a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)]
        void Open([In, MarshalAs(UnmanagedType.Struct)] object vDir);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        void Explore([MarshalAs(UnmanagedType.Struct), In] object vDir);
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
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020016)]
        void ControlPanelItem([In, MarshalAs(UnmanagedType.BStr)] string szDir);
        /// <summary>
        /// The int result is the method's return value, not an HRESULT, which is checked separately
        /// and throws on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030000)]
        int IsRestricted([In, MarshalAs(UnmanagedType.BStr)] string Group, [MarshalAs(UnmanagedType.BStr), In] string Restriction);
        /// <summary>
        /// File is required, and the four VARIANTs after it are optional. Omitted ones are sent as
        /// Type.Missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030001)]
        void ShellExecute([In, MarshalAs(UnmanagedType.BStr)] string File, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vArgs, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vDir, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOperation, [Optional, MarshalAs(UnmanagedType.Struct), In] object vShow);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030002)]
        void FindPrinter([Optional, MarshalAs(UnmanagedType.BStr), In] string Name, [Optional, MarshalAs(UnmanagedType.BStr), In] string location, [Optional, MarshalAs(UnmanagedType.BStr), In] string model);
        /// <summary>
        /// Check the boxed VARIANT's type before casting; VT_EMPTY comes back as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030003)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSystemInformation([In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// The service methods take the name as a BSTR and return a boxed VARIANT. Persistent is
        /// marshaled from whatever boxed value is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030004)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ServiceStart([In, MarshalAs(UnmanagedType.BStr)] string ServiceName, [MarshalAs(UnmanagedType.Struct), In] object Persistent);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030005)]
        object ServiceStop([MarshalAs(UnmanagedType.BStr), In] string ServiceName, [MarshalAs(UnmanagedType.Struct), In] object Persistent);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030006)]
        object IsServiceRunning([MarshalAs(UnmanagedType.BStr), In] string ServiceName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030007)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object CanStartStopService([In, MarshalAs(UnmanagedType.BStr)] string ServiceName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030008)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ShowBrowserBar([In, MarshalAs(UnmanagedType.BStr)] string bstrClsid, [In, MarshalAs(UnmanagedType.Struct)] object bShow);
        /// <summary>
        /// This member is declared after every repeated one, so its slot is last and stays valid
        /// only while the list above keeps its order. varFile goes as a VARIANT, and bstrCategory
        /// is Optional, so a caller may pass the file alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60040000)]
        void AddToRecent([In, MarshalAs(UnmanagedType.Struct)] object varFile, [In, MarshalAs(UnmanagedType.BStr), Optional] string bstrCategory);
    }
}
