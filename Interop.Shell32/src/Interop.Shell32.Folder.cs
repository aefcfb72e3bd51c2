/*
 * Declares managed views of Shell automation COM types, so .NET code can call folder, item and
 * verb objects through runtime callable wrappers. No interface member has a managed body; each
 * call is forwarded to the COM object behind the wrapper. A Folder hands out its items and parses
 * names into FolderItem objects, a FolderItem hands out a FolderItemVerbs collection, and each
 * FolderItemVerb performs its action through DoIt. Folder2 and Folder3 extend Folder, FolderItem2
 * extends FolderItem, and the closing delegates give parameterless handler signatures for folder
 * view and search command events.
 */
namespace Shell32
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// One verb of an item. The Guid is the interface ID used when the wrapper queries the COM
    /// object, and FDual with FDispatchable marks the interface as reachable both through its
    /// vtable and through IDispatch. DefaultMember Name pairs with Name's DispId 0, the default
    /// value slot, so a late-bound read of the verb object itself yields its name.
    /// </summary>
    [ComImport, Guid("08EC3E00-50B0-11CF-960C-0080C7F4EE85"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Name")]
    public interface FolderItemVerb
    {
        [DispId(0x60020000)]
        object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020001)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Performs the verb on the item it came from. The signature is not PreserveSig, so a
        /// failing HRESULT surfaces as a COMException rather than a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        void DoIt();
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Name"), Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    public interface FolderItem
    {
        /// <summary>
        /// The DispIds here must match the type library, so calls made through IDispatch reach the
        /// same members as calls made through the vtable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000f)] [return: MarshalAs(UnmanagedType.Interface)]
        FolderItemVerbs Verbs();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020010)]
        void InvokeVerb([In, Optional, MarshalAs(UnmanagedType.Struct)] object vVerb);
    }

    /// <summary>
    /// Repeats FolderItem's members with new before adding its own, because COM interop builds a
    /// derived interface's vtable only from that interface's own declarations. Removing the
    /// repeated members would shift InvokeVerbEx and ExtendedProperty into the wrong slots.
    /// </summary>
    [ComImport, DefaultMember("Name"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("EDC817AA-92B8-11D1-B075-00C04FC33AA5")]
    public interface FolderItem2 : FolderItem
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000f)] [return: MarshalAs(UnmanagedType.Interface)]
        new FolderItemVerbs Verbs();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020010)]
        new void InvokeVerb([In, Optional, MarshalAs(UnmanagedType.Struct)] object vVerb);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030000)]
        void InvokeVerbEx([In, Optional, MarshalAs(UnmanagedType.Struct)] object vVerb, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vArgs);
        /// <summary>
        /// The name goes out as a BSTR and the result comes back as a VARIANT, unboxed to whatever
        /// managed type it held, so callers must check that type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030001)] [return: MarshalAs(UnmanagedType.Struct)]
        object ExtendedProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrPropName);
    }

    /// <summary>
    /// Verb collection that also derives from IEnumerable, so a foreach loop can walk it through
    /// GetEnumerator below.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("1F8352C0-50B0-11CF-960C-0080C7F4EE85")]
    public interface FolderItemVerbs : IEnumerable
    {
        [DispId(0x60020000)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] get; }
        [DispId(0x60020001)]
        object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020002)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)] [return: MarshalAs(UnmanagedType.Interface)]
        FolderItemVerb Item([In, Optional, MarshalAs(UnmanagedType.Struct)] object index);
        /// <summary>
        /// DispId -4 is the standard dispatch ID for a collection's enumerator. The COM side
        /// returns an IEnumVARIANT, and the custom marshaler wraps it as a managed IEnumerator; new
        /// hides IEnumerable.GetEnumerator so foreach goes through this marshaled version.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// A shell folder. DefaultMember Title pairs with Title's DispId 0, so the folder's default
    /// value is its title.
    /// </summary>
    [ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Title")]
    public interface Folder
    {
        [DispId(0)]
        string Title { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60020001)]
        object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020002)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Unlike Parent, which is a bare IDispatch, this is typed as Folder, so callers can walk
        /// up the hierarchy without casting.
        /// </summary>
        [DispId(0x60020003)]
        Folder ParentFolder { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)] [return: MarshalAs(UnmanagedType.Interface)]
        FolderItems Items();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)] [return: MarshalAs(UnmanagedType.Interface)]
        FolderItem ParseName([In, MarshalAs(UnmanagedType.BStr)] string bName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        void NewFolder([In, MarshalAs(UnmanagedType.BStr)] string bName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        void MoveHere([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        void CopyHere([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetDetailsOf([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In] int iColumn);
    }

    /// <summary>
    /// Redeclares every Folder member with new, in the same order and with the same DispIds, so the
    /// inherited vtable slots come first and the members added from Self onward follow them.
    /// </summary>
    [ComImport, Guid("F0D2D8EF-3890-11D2-BF8B-00C04FB93661"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Title")]
    public interface Folder2 : Folder
    {
        [DispId(0)]
        new string Title { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60020001)]
        new object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020002)]
        new object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020003)]
        new Folder ParentFolder { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)] [return: MarshalAs(UnmanagedType.Interface)]
        new FolderItems Items();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)] [return: MarshalAs(UnmanagedType.Interface)]
        new FolderItem ParseName([In, MarshalAs(UnmanagedType.BStr)] string bName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        new void NewFolder([In, MarshalAs(UnmanagedType.BStr)] string bName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        new void MoveHere([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        new void CopyHere([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)] [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDetailsOf([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In] int iColumn);
        [DispId(0x60030000)]
        FolderItem Self { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030000)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x60030001)]
        int OfflineStatus { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030001)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030002)]
        void Synchronize();
        [DispId(1)]
        bool HaveToShowWebViewBarricade { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030004)]
        void DismissedWebViewBarricade();
    }

    /// <summary>
    /// Again repeats all of Folder2 in order before adding ShowWebViewBarricade, for the same
    /// vtable-layout reason as Folder2.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Title"), Guid("A7AE5F64-C4D7-4D7F-9307-4D24EE54B841")]
    public interface Folder3 : Folder2
    {
        [DispId(0)]
        new string Title { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60020001)]
        new object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020002)]
        new object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020003)]
        new Folder ParentFolder { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)] [return: MarshalAs(UnmanagedType.Interface)]
        new FolderItems Items();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)] [return: MarshalAs(UnmanagedType.Interface)]
        new FolderItem ParseName([In, MarshalAs(UnmanagedType.BStr)] string bName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        new void NewFolder([In, MarshalAs(UnmanagedType.BStr)] string bName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        new void MoveHere([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        new void CopyHere([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)] [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDetailsOf([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In] int iColumn);
        [DispId(0x60030000)]
        new FolderItem Self { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030000)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x60030001)]
        new int OfflineStatus { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030001)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030002)]
        new void Synchronize();
        [DispId(1)]
        new bool HaveToShowWebViewBarricade { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030004)]
        new void DismissedWebViewBarricade();
        [DispId(2)]
        bool ShowWebViewBarricade { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set; }
    }

    /// <summary>
    /// Pure dispinterface: InterfaceIsIDispatch means its members are reached only through
    /// IDispatch.Invoke with DispIds 200 through 204, not through vtable slots. PreserveSig keeps
    /// each declared return as it is, so the bool results of VerbInvoked, DefaultVerbInvoked and
    /// BeginDrag are plain values rather than HRESULTs converted to exceptions.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("62112AA2-EBE4-11CF-A5FB-0020AFE7292D"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface DShellFolderViewEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(200)]
        void SelectionChanged();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xc9)]
        void EnumDone();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xca)]
        bool VerbInvoked();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xcb)]
        bool DefaultVerbInvoked();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xcc)]
        bool BeginDrag();
    }

    /// <summary>
    /// ComImport class: constructing it creates the COM object from the class Guid.
    /// ClassInterfaceType.None means no class interface is generated, so callers reach it through
    /// IFileSearchBand or FileSearchBand. The extern virtual methods have no managed body, and each
    /// call is forwarded to the COM object.
    /// </summary>
    [ComImport, Guid("C4EE31F3-4768-11D2-BE5C-00A0C9A83DA1"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FCanCreate)]
    public class FileSearchBandClass : IFileSearchBand, FileSearchBand
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetSearchParameters([In, MarshalAs(UnmanagedType.BStr)] ref string pbstrSearchID, [In] bool bNavToResults, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object pvarScope, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object pvarQueryFile);
    }

    /// <summary>
    /// ComVisible false keeps these handler types out of what COM sees. Each search command handler
    /// takes no arguments and returns nothing.
    /// </summary>
    [ComVisible(false)]
    public delegate void DSearchCommandEvents_ProgressTextChangedEventHandler();

    [ComVisible(false)]
    public delegate void DSearchCommandEvents_RecordsetUpdateEventHandler();

    [ComVisible(false)]
    public delegate void DSearchCommandEvents_SearchAbortEventHandler();

    [ComVisible(false)]
    public delegate void DSearchCommandEvents_SearchCompleteEventHandler();

    [ComVisible(false)]
    public delegate void DSearchCommandEvents_SearchErrorEventHandler();

    [ComVisible(false)]
    public delegate void DSearchCommandEvents_SearchRestoredEventHandler();

    [ComVisible(false)]
    public delegate void DSearchCommandEvents_SearchStartEventHandler();

    /// <summary>
    /// This delegate and the other two bool delegates below have the same bool return as BeginDrag,
    /// DefaultVerbInvoked and VerbInvoked in DShellFolderViewEvents, so a handler can hand a result
    /// back.
    /// </summary>
    [ComVisible(false)]
    public delegate bool DShellFolderViewEvents_BeginDragEventHandler();

    [ComVisible(false)]
    public delegate bool DShellFolderViewEvents_DefaultVerbInvokedEventHandler();

    /// <summary>
    /// These void delegates match EnumDone and SelectionChanged, which return nothing.
    /// </summary>
    [ComVisible(false)]
    public delegate void DShellFolderViewEvents_EnumDoneEventHandler();

    [ComVisible(false)]
    public delegate void DShellFolderViewEvents_SelectionChangedEventHandler();

    [ComVisible(false)]
    public delegate bool DShellFolderViewEvents_VerbInvokedEventHandler();
}
