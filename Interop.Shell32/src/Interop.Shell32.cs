namespace Shell32
{
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Security.Permissions;


	/// <summary>
	/// This interface is a constraint exposed through COM with a name and a value, and both are
	/// read-only.
	/// </summary>
	[Guid("4A3DF050-23BD-11D2-939F-00A0C91EEDBA")]
	[TypeLibType(4160)]
	[ComImport]
	public interface DFConstraint
	{
		[DispId(0x60010000)]
		string Name
		{
			[DispId(0x60010000)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(0x60010001)]
		object Value
		{
			[DispId(0x60010001)]
			[return: MarshalAs(UnmanagedType.Struct)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

#if false // duplicate of DShellFolderViewEvents in Interop.Shell32.Folder.cs, which is built
	/// <summary>
	/// These DispIds must match the dispatch numbers the shell uses when it raises each folder view
	/// event.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("62112AA2-EBE4-11CF-A5FB-0020AFE7292D")]
	public interface DShellFolderViewEvents
	{
		//
		// Summary:
		//     Occurs when the selection of the current folder has changed.
		[DispId(200)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SelectionChanged();
		//
		// Summary:
		//     Occurs when the enumeration of items in the folder view has completed.
		[DispId(201)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumDone();
		//
		// Summary:
		//     Occurs after a shortcut menu verb has been invoked. This method allows you to
		//     do your own post-processing if your application or a third-party application
		//     implements a verb.
		[DispId(202)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool VerbInvoked();
		//
		// Summary:
		//     Occurs after an item or multiple items in the folder view are double-clicked.
		//     This method allows you to do your own post-processing if the default verb on
		//     an item in the folder view was invoked.
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(203)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool DefaultVerbInvoked();
		//
		// Summary:
		//     Occurs when dragging of a folder item from the view is about to begin.
		[DispId(204)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool BeginDrag();
	}
#endif

	/// <summary>
	/// Exposes method used by DShellFolderViewEvents_Event to sink DShellFolderViewEvents events.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DShellFolderViewEvents_SinkHelper : DShellFolderViewEvents
	{
		//
		//  Summary:
		//      Occurs when the selection of the current folder has changed.
		public DShellFolderViewEvents_SelectionChangedEventHandler m_SelectionChangedDelegate = null;
		//
		//  Summary:
		//      Occurs when the enumeration of items in the folder view has completed.
		public DShellFolderViewEvents_EnumDoneEventHandler m_EnumDoneDelegate = null;
		//
		//  Summary:
		//      Occurs after a shortcut menu verb has been invoked. This method allows you to do
		//      your own post-processing if your application or a third-party application
		//      implements a verb.
		public DShellFolderViewEvents_VerbInvokedEventHandler m_VerbInvokedDelegate = null;
		//
		//  Summary:
		//      Occurs after an item or multiple items in the folder view are double-clicked.
		//      This method allows you to do your own post-processing if the default verb on an
		//      item in the folder view was invoked.
		public DShellFolderViewEvents_DefaultVerbInvokedEventHandler m_DefaultVerbInvokedDelegate = null;
		//
		//  Summary:
		//      Occurs when dragging of a folder item from the view is about to begin.
		public DShellFolderViewEvents_BeginDragEventHandler m_BeginDragDelegate = null;
		/// <summary>
		/// This holds the cookie returned by Advise. It is used to unadvise this helper and has no
		/// meaning before Advise has set it.
		/// </summary>
		public int m_dwCookie = 0;

		/// <summary>
		/// Helpers are created only inside this assembly, by the event provider, which is also what
		/// advises them.
		/// </summary>
		internal DShellFolderViewEvents_SinkHelper()
		{
		}

		//
		// Summary:
		//     Occurs when the selection of the current folder has changed.
		public void SelectionChanged()
		{
			// Each helper is advised for a single event kind, so on any one helper most delegates
			// are null. The null check keeps calls for other kinds from throwing.
			if (m_SelectionChangedDelegate != null)
				m_SelectionChangedDelegate.Invoke();
			return;
		}

		//
		// Summary:
		//     Occurs when the enumeration of items in the folder view has completed.
		public void EnumDone()
		{
			if (m_EnumDoneDelegate != null)
				m_EnumDoneDelegate.Invoke();
			return;
		}

		//
		// Summary:
		//     Occurs after a shortcut menu verb has been invoked. This method allows you to
		//     do your own post-processing if your application or a third-party application
		//     implements a verb.
		public bool VerbInvoked()
		{
			// With no handler attached the method returns false. Otherwise the handler's result is
			// passed back to the shell as a VARIANT_BOOL.
			return (m_VerbInvokedDelegate != null && (m_VerbInvokedDelegate.Invoke()));
		}

		//
		// Summary:
		//     Occurs after an item or multiple items in the folder view are double-clicked.
		//     This method allows you to do your own post-processing if the default verb on
		//     an item in the folder view was invoked.
		public bool DefaultVerbInvoked()
		{
			// With no handler attached this returns false; otherwise it returns the handler's own
			// answer.
			return (m_DefaultVerbInvokedDelegate != null && (m_DefaultVerbInvokedDelegate.Invoke()));
		}

		//
		// Summary:
		//     Occurs when dragging of a folder item from the view is about to begin.
		public bool BeginDrag()
		{
			// With no handler attached this returns false; otherwise it returns the handler's own
			// answer.
			return (m_BeginDragDelegate != null && (m_BeginDragDelegate.Invoke()));
		}
	}

	/// <summary>
	/// Handles adding and removing Event handlers for the DShellFolderViewEvents Event interface.
	/// </summary>
	internal sealed class DShellFolderViewEvents_EventProvider : DShellFolderViewEvents_Event, System.IDisposable
	{
		/// <summary>
		/// This is the source object given to the constructor. It is used only in Init to find the
		/// connection point.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// This list holds one sink helper per registered handler, in the order they were added. It
		/// is null before the first add and again after the last remove.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			IConnectionPoint tempConnectionPoint = null;
			System.Guid tempGuid = new System.Guid(new byte[]
			{	162, 42, 17, 98, 228, 
				235, 207, 17, 165, 251,
				0, 32, 175, 231, 41, 45});

			// The connection point is looked up by the GUID built above from raw bytes. It is
			// taken from the container passed to the constructor, so that container must support
			// this event interface.
			m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
			m_ConnectionPoint = (IConnectionPoint)tempConnectionPoint;
			// Init also resets the helper list. It is reached only while the connection point is
			// null, so sinks still in use are never dropped by it.
			m_aEventSinkHelpers = new ArrayList();
		}

		//
		// Summary:
		//     Occurs when the selection of the current folder has changed.
		public /*event*/ void add_SelectionChanged(DShellFolderViewEvents_SelectionChangedEventHandler handler)
		{
			// All adds and removes lock the provider itself. This keeps the connection point, the
			// helper list and the cookies consistent when handlers change from several threads.
			lock(this)
			{
				// The connection point and the helper list are created lazily on the first add.
				// After the last remove they are set back to null, so this test re-creates them
				// when needed.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DShellFolderViewEvents_SinkHelper tempSinkHelper = new DShellFolderViewEvents_SinkHelper();
				int tempCookie = 0;
				// Each add advises its own new sink helper, and the connection point hands back a
				// separate cookie for it. That cookie is kept on the helper because Unadvise needs
				// exactly this value to detach that one sink later.
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_SelectionChangedDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		//
		// Summary:
		//     Occurs when the selection of the current folder has changed.
		public /*event*/ void remove_SelectionChanged(DShellFolderViewEvents_SelectionChangedEventHandler handler)
		{
			lock(this)
			{
				// A null list means nothing was ever added, or the last sink was already removed.
				// In that case there is nothing to unadvise and the call does nothing.
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DShellFolderViewEvents_SinkHelper tempSinkHelper = ((DShellFolderViewEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					// Matching uses delegate equality, so a new delegate built from the same
					// method and target removes the registration. A sink created for another event
					// kind has this field null and is skipped.
					if ((tempSinkHelper.m_SelectionChangedDelegate != null) && (tempSinkHelper.m_SelectionChangedDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
					    // Unadvise is called only after the helper has left the list, so a later
					    // search never sees it again. The connection point then stops calling it,
					    // and no further events from this registration reach the handler.
					    m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						// HelperCount was read before the removal, so a value of 1 means the list
						// is now empty. Any larger value means other sinks are still advised and
						// the shared connection point must stay alive for them.
						if (HelperCount > 1)
						{
							// The loop stops at the first match, so one call removes one
							// registration. A handler that was added twice needs two removes.
							break;
						}
						// This is the last sink, so the connection point is released and both
						// fields go back to null. The next add then sees a null connection point
						// and calls Init again, which looks the point up afresh and starts a new
						// list.
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		//
		// Summary:
		//     Occurs when the enumeration of items in the folder view has completed.
		public /*event*/ void add_EnumDone(DShellFolderViewEvents_EnumDoneEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DShellFolderViewEvents_SinkHelper tempSinkHelper = new DShellFolderViewEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_EnumDoneDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		//
		// Summary:
		//     Occurs when the enumeration of items in the folder view has completed.
		public /*event*/ void remove_EnumDone(DShellFolderViewEvents_EnumDoneEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DShellFolderViewEvents_SinkHelper tempSinkHelper = ((DShellFolderViewEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_EnumDoneDelegate != null) && (tempSinkHelper.m_EnumDoneDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
					    m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		//
		// Summary:
		//     Occurs after a shortcut menu verb has been invoked. This method allows you to
		//     do your own post-processing if your application or a third-party application
		//     implements a verb.
		public /*event*/ void add_VerbInvoked(DShellFolderViewEvents_VerbInvokedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DShellFolderViewEvents_SinkHelper tempSinkHelper = new DShellFolderViewEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_VerbInvokedDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		//
		// Summary:
		//     Occurs after a shortcut menu verb has been invoked. This method allows you to
		//     do your own post-processing if your application or a third-party application
		//     implements a verb.
		public /*event*/ void remove_VerbInvoked(DShellFolderViewEvents_VerbInvokedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DShellFolderViewEvents_SinkHelper tempSinkHelper = ((DShellFolderViewEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_VerbInvokedDelegate != null) && (tempSinkHelper.m_VerbInvokedDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
					    m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		//
		// Summary:
		//     Occurs after an item or multiple items in the folder view are double-clicked.
		//     This method allows you to do your own post-processing if the default verb on
		//     an item in the folder view was invoked.
		public /*event*/ void add_DefaultVerbInvoked(DShellFolderViewEvents_DefaultVerbInvokedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DShellFolderViewEvents_SinkHelper tempSinkHelper = new DShellFolderViewEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_DefaultVerbInvokedDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		//
		// Summary:
		//     Occurs after an item or multiple items in the folder view are double-clicked.
		//     This method allows you to do your own post-processing if the default verb on
		//     an item in the folder view was invoked.
		public /*event*/ void remove_DefaultVerbInvoked(DShellFolderViewEvents_DefaultVerbInvokedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DShellFolderViewEvents_SinkHelper tempSinkHelper = ((DShellFolderViewEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_DefaultVerbInvokedDelegate != null) && (tempSinkHelper.m_DefaultVerbInvokedDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
					    m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		//
		// Summary:
		//     Occurs when dragging of a folder item from the view is about to begin.
		public /*event*/ void add_BeginDrag(DShellFolderViewEvents_BeginDragEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DShellFolderViewEvents_SinkHelper tempSinkHelper = new DShellFolderViewEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_BeginDragDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		//
		// Summary:
		//     Occurs when dragging of a folder item from the view is about to begin.
		public /*event*/ void remove_BeginDrag(DShellFolderViewEvents_BeginDragEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DShellFolderViewEvents_SinkHelper tempSinkHelper = ((DShellFolderViewEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_BeginDragDelegate != null) && (tempSinkHelper.m_BeginDragDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
					    m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}

		/// <summary>
		/// The container must implement IConnectionPointContainer; otherwise this cast throws
		/// InvalidCastException. Nothing is advised until the first handler is added.
		/// </summary>
		public DShellFolderViewEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		/// <summary>
		/// Dispose releases the connection point and then suppresses the finalizer, so the release
		/// is not repeated by the GC.
		/// </summary>
		public void Dispose()
		{
			ReleaseConnectionPoint();
			System.GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The finalizer covers providers that were never disposed. It takes the same lock as add
		/// and remove before releasing the connection point.
		/// </summary>
		~DShellFolderViewEvents_EventProvider()
		{
			ReleaseConnectionPoint();
		}
		private void ReleaseConnectionPoint()
		{
			// Monitor.Enter and Exit with try/finally have the same effect as the lock statement
			// used elsewhere, so the lock is released even if the release call throws.
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint != null)
				{
					int HelperCount = m_aEventSinkHelpers.Count;
					for (int index = 0; (index < HelperCount); index++)
					{
						DShellFolderViewEvents_SinkHelper tempSinkHelper = ((DShellFolderViewEvents_SinkHelper)(m_aEventSinkHelpers[index]));
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// InterfaceType 2 marks this as a dispatch-only interface, so events arrive through IDispatch
	/// using these DispIds.
	/// </summary>
	[ComImport]
	[TypeLibType(0x1000)]
	[InterfaceType(2)]
	[Guid("60890160-69F0-11D1-B758-00A0C90564FE")]
	public interface DSearchCommandEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void SearchStart();
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SearchComplete();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void SearchAbort();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void RecordsetUpdate();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void ProgressTextChanged();
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SearchError();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		void SearchRestored();
	}

	/// <summary>
	/// Exposes method used by DSearchCommandEvents_Event to sink DSearchCommandEvents events.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DSearchCommandEvents_SinkHelper : DSearchCommandEvents
	{
		public DSearchCommandEvents_SearchStartEventHandler m_SearchStartDelegate = null;
		public DSearchCommandEvents_SearchCompleteEventHandler m_SearchCompleteDelegate = null;
		public DSearchCommandEvents_SearchAbortEventHandler m_SearchAbortDelegate = null;
		public DSearchCommandEvents_RecordsetUpdateEventHandler m_RecordsetUpdateDelegate = null;
		public DSearchCommandEvents_ProgressTextChangedEventHandler m_ProgressTextChangedDelegate = null;
		public DSearchCommandEvents_SearchErrorEventHandler m_SearchErrorDelegate = null;
		public DSearchCommandEvents_SearchRestoredEventHandler m_SearchRestoredDelegate = null;
		public int m_dwCookie = 0;

		/// <summary>
		/// Helpers are created only by the provider in this assembly, which advises each one for a
		/// single event.
		/// </summary>
		internal DSearchCommandEvents_SinkHelper()
		{
		}

		public void SearchStart()
		{
			// Each helper carries the delegate of one event kind only, so events of other kinds
			// arrive here with a null delegate and are ignored.
			if (m_SearchStartDelegate != null)
				m_SearchStartDelegate();
			return;
		}
		public void SearchComplete()
		{
			if (m_SearchCompleteDelegate != null)
				m_SearchCompleteDelegate();
			return;
		}
		public void SearchAbort()
		{
			if (m_SearchAbortDelegate != null)
				m_SearchAbortDelegate();
			return;
		}
		public void RecordsetUpdate()
		{
			if (m_RecordsetUpdateDelegate != null)
				m_RecordsetUpdateDelegate();
			return;
		}
		public void ProgressTextChanged()
		{
			if (m_ProgressTextChangedDelegate != null)
				m_ProgressTextChangedDelegate();
			return;
		}
		public void SearchError()
		{
			if (m_SearchErrorDelegate != null)
				m_SearchErrorDelegate();
			return;
		}
		public void SearchRestored()
		{
			if (m_SearchRestoredDelegate != null)
				m_SearchRestoredDelegate();
			return;
		}
	}

	/// <summary>
	/// Handles adding and removing Event handlers for the DSearchCommandEvents Event interface.
	/// </summary>
	internal sealed class DSearchCommandEvents_EventProvider : DSearchCommandEvents_Event, System.IDisposable
	{
		private IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// This works like the folder view provider. It looks up the search event connection point
		/// by the GUID built from raw bytes and starts an empty helper list.
		/// </summary>
		private void Init()
		{
			IConnectionPoint tempConnectionPoint = null;
			System.Guid tempGuid = new System.Guid(new byte[]
				{	96, 1, 137, 96, 240,
				105, 209, 17, 183, 88, 0, 160,
				201, 5, 100, 254});

			m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
			m_ConnectionPoint = (IConnectionPoint)tempConnectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		public void add_SearchStart(DSearchCommandEvents_SearchStartEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DSearchCommandEvents_SinkHelper tempSinkHelper = new DSearchCommandEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_SearchStartDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_SearchStart(DSearchCommandEvents_SearchStartEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_SearchStartDelegate != null) && (tempSinkHelper.m_SearchStartDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						// The helper is taken out of the list before Unadvise. If this was the
						// only helper, the connection point is released below.
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						// HelperCount was read before the removal, so a value of 1 means no sinks
						// remain.
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		public void add_SearchComplete(DSearchCommandEvents_SearchCompleteEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DSearchCommandEvents_SinkHelper tempSinkHelper = new DSearchCommandEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_SearchCompleteDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_SearchComplete(DSearchCommandEvents_SearchCompleteEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_SearchCompleteDelegate != null) && (tempSinkHelper.m_SearchCompleteDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		public void add_SearchAbort(DSearchCommandEvents_SearchAbortEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DSearchCommandEvents_SinkHelper tempSinkHelper = new DSearchCommandEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_SearchAbortDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_SearchAbort(DSearchCommandEvents_SearchAbortEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_SearchAbortDelegate != null) && (tempSinkHelper.m_SearchAbortDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		public void add_RecordsetUpdate(DSearchCommandEvents_RecordsetUpdateEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DSearchCommandEvents_SinkHelper tempSinkHelper = new DSearchCommandEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_RecordsetUpdateDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_RecordsetUpdate(DSearchCommandEvents_RecordsetUpdateEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_RecordsetUpdateDelegate != null) && (tempSinkHelper.m_RecordsetUpdateDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		public void add_ProgressTextChanged(DSearchCommandEvents_ProgressTextChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DSearchCommandEvents_SinkHelper tempSinkHelper = new DSearchCommandEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_ProgressTextChangedDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_ProgressTextChanged(DSearchCommandEvents_ProgressTextChangedEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_ProgressTextChangedDelegate != null) && (tempSinkHelper.m_ProgressTextChangedDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		public void add_SearchError(DSearchCommandEvents_SearchErrorEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DSearchCommandEvents_SinkHelper tempSinkHelper = new DSearchCommandEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_SearchErrorDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_SearchError(DSearchCommandEvents_SearchErrorEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_SearchErrorDelegate != null) && (tempSinkHelper.m_SearchErrorDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}
		public void add_SearchRestored(DSearchCommandEvents_SearchRestoredEventHandler handler)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				DSearchCommandEvents_SinkHelper tempSinkHelper = new DSearchCommandEvents_SinkHelper();
				int tempCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
				tempSinkHelper.m_dwCookie = tempCookie;
				tempSinkHelper.m_SearchRestoredDelegate = handler;
				m_aEventSinkHelpers.Add(tempSinkHelper);
			}
		}
		public void remove_SearchRestored(DSearchCommandEvents_SearchRestoredEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}

				int HelperCount = m_aEventSinkHelpers.Count;

				for (int index = 0; (index < HelperCount); index++)
				{
					DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
					if ((tempSinkHelper.m_SearchRestoredDelegate != null) && (tempSinkHelper.m_SearchRestoredDelegate.Equals(handler)))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
						if (HelperCount > 1)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				return;
			}
		}

		/// <summary>
		/// The container must implement IConnectionPointContainer, or this cast throws.
		/// </summary>
		public DSearchCommandEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		public void Dispose()
		{
			ReleaseConnectionPoint();
			System.GC.SuppressFinalize(this);
		}
		~DSearchCommandEvents_EventProvider()
		{
			ReleaseConnectionPoint();
		}
		private void ReleaseConnectionPoint()
		{
			// The release happens under the same lock that add and remove take.
			lock(this)
			{
				if (m_ConnectionPoint != null)
				{
					int HelperCount = m_aEventSinkHelpers.Count;
					for (int index = 0; (index < HelperCount); index++)
					{
						DSearchCommandEvents_SinkHelper tempSinkHelper = ((DSearchCommandEvents_SinkHelper)(m_aEventSinkHelpers[index]));
						m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
		}
	}
}
