/*
 * Holds a project item's desktops and main-window options, and returns itself as that item's
 * service for its own type. All desktops live in one list that the public collection wraps. Edits
 * through the collection come back to OnDesktopsChanged, which registers or unregisters the child,
 * marks the item dirty and raises DesktopsChanged. The default and screen-saver desktops are
 * stored as ids and looked up through the collection on every read. Serialization writes the list
 * as an array. On reading, OnDeserialization fills the list, and OnCompleteLoading then registers
 * each desktop as a child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Desktops
{
	/// <summary>
	/// Missing from the first commit: the desktops of a project item (its custom service, found with
	/// <c>GetService(typeof(DesktopManager))</c>), with the default and screen-saver desktops and the
	/// main window options the runtime applies.
	/// </summary>
	[Serializable]
	public class DesktopManager : ProjectItemBoundObject, IDeserializationCallback
	{
		public static readonly Guid Id = new Guid("{8E4F0A53-6C1D-4B7A-9F3E-2D5B7C9A1E40}");

		/// <summary>
		/// Most desktops one manager holds (the create verb tells the user this number).
		/// </summary>
		private const int MaxDesktops = 200;

		/// <summary>
		/// The single backing store: written out as an array, filled by OnDeserialization and
		/// CopyFrom, and handed to the collection.
		/// </summary>
		private readonly List<Desktop> m_desktopsList = new List<Desktop>();
		[NonSerialized]
		private DesktopCollection m_desktops;
		/// <summary>
		/// Holds the array read by the deserialization constructor until OnDeserialization appends
		/// it; null afterwards.
		/// </summary>
		[NonSerialized]
		private Desktop[] m_loadedDesktops;
		/// <summary>
		/// Guid.Empty means no desktop; the setters store it when given null.
		/// </summary>
		private Guid m_defaultDesktopId = Guid.Empty;
		private Guid m_screenSaverDesktopId = Guid.Empty;
		/// <summary>
		/// Default of ten minutes; only the property setter enforces the lower bound of 1, while
		/// deserialization and CopyFrom assign directly.
		/// </summary>
		private int m_idleTimeout = 10;
		private bool m_showTitle = true;
		private bool m_showMenu = true;
		private bool m_showToolbar = true;
		private bool m_showStatus = true;
		private bool m_fullScreen;

		static DesktopManager()
		{
			// Runs once before first use, so TypeDescriptor users such as property grids get the
			// custom provider for every instance.
			TypeDescriptor.AddProvider(new DesktopManagerTypeDescriptionProvider(), typeof(DesktopManager));
		}

		public DesktopManager()
		{
			m_desktops = new DesktopCollection(this, m_desktopsList);
		}

		private DesktopManager(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
			// The desktops are complete only once the whole graph is read (OnDeserialization).
			m_loadedDesktops = (Desktop[])info.GetValue("Desktops", typeof(Desktop[]));
			m_defaultDesktopId = (Guid)info.GetValue("DefaultDesktop", typeof(Guid));
			m_screenSaverDesktopId = (Guid)info.GetValue("ScreenSaverDesktop", typeof(Guid));
			m_idleTimeout = info.GetInt32("IdleTimeout");
			m_showTitle = info.GetBoolean("ShowTitle");
			m_showMenu = info.GetBoolean("ShowMenu");
			m_showToolbar = info.GetBoolean("ShowToolbar");
			m_showStatus = info.GetBoolean("ShowStatus");
			m_fullScreen = info.GetBoolean("FullScreen");
			// Repeated here because the deserialization constructor does not chain to the default
			// one; the list stays empty until OnDeserialization.
			m_desktops = new DesktopCollection(this, m_desktopsList);
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// These keys must match the ones the deserialization constructor reads; ToArray writes
			// a copy of the list.
			info.AddValue("Desktops", m_desktopsList.ToArray());
			info.AddValue("DefaultDesktop", m_defaultDesktopId);
			info.AddValue("ScreenSaverDesktop", m_screenSaverDesktopId);
			info.AddValue("IdleTimeout", m_idleTimeout);
			info.AddValue("ShowTitle", m_showTitle);
			info.AddValue("ShowMenu", m_showMenu);
			info.AddValue("ShowToolbar", m_showToolbar);
			info.AddValue("ShowStatus", m_showStatus);
			info.AddValue("FullScreen", m_fullScreen);
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			// Runs after the whole graph is read, so the list, empty since construction, ends up
			// with exactly the saved desktops in saved order. Clearing the field stops a second
			// call from adding them twice.
			if (m_loadedDesktops != null)
				m_desktopsList.AddRange(m_loadedDesktops);
			m_loadedDesktops = null;
		}

		[field: NonSerialized]
		public event CollectionChangeEventHandler DesktopsChanged;

		[Browsable(false)]
		public DesktopCollection Desktops
		{
			get { return m_desktops; }
		}

		[Browsable(false)]
		public bool IsMaxDesktopsCreated
		{
			// True once the count reaches 200, e.g. 199 gives false and 200 gives true.
			get { return m_desktopsList.Count >= MaxDesktops; }
		}

		[LDisplayName("DesktopManager_DefaultDesktop"), LDescription("DefaultDesktopDescription")]
		public Desktop DefaultDesktop
		{
			// Looked up from the id on each read, so removing that desktop changes the result
			// without touching the stored id.
			get { return m_desktops[m_defaultDesktopId]; }
			set { SetValue(ref m_defaultDesktopId, value != null ? value.Id : Guid.Empty); }
		}

		/// <summary>
		/// The desktop opened after <see cref="IdleTimeout"/> minutes without input; null for none.
		/// </summary>
		[LDisplayName("DesktopManager_ScreenSaverDesktop"), LDescription("ScreenSaverDesktopDescription")]
		public Desktop ScreenSaverDesktop
		{
			get { return m_desktops[m_screenSaverDesktopId]; }
			set { SetValue(ref m_screenSaverDesktopId, value != null ? value.Id : Guid.Empty); }
		}

		/// <summary>
		/// Minutes without input before the screen-saver desktop opens.
		/// </summary>
		[LDisplayName("DesktopManager_IdleTimeout"), LDescription("IdleTimeoutDescription")]
		public int IdleTimeout
		{
			get { return m_idleTimeout; }
			set
			{
				Constraints.CheckBounds(value, 1, int.MaxValue, "IdleTimeout");
				SetValue(ref m_idleTimeout, value);
			}
		}

		[LDisplayName("DesktopManager_ShowTitle"), LDescription("ShowTitleDescription")]
		public bool ShowTitle
		{
			get { return m_showTitle; }
			set { SetValue(ref m_showTitle, value); }
		}

		[LDisplayName("DesktopManager_ShowMenu"), LDescription("ShowMenuDescription")]
		public bool ShowMenu
		{
			get { return m_showMenu; }
			set { SetValue(ref m_showMenu, value); }
		}

		[LDisplayName("DesktopManager_ShowToolbar"), LDescription("ShowToolbarDescription")]
		public bool ShowToolbar
		{
			get { return m_showToolbar; }
			set { SetValue(ref m_showToolbar, value); }
		}

		[LDisplayName("DesktopManager_ShowStatus"), LDescription("ShowStatusDescription")]
		public bool ShowStatus
		{
			get { return m_showStatus; }
			set { SetValue(ref m_showStatus, value); }
		}

		[LDisplayName("DesktopManager_FullScreen"), LDescription("FullScreenDescription")]
		public bool FullScreen
		{
			get { return m_fullScreen; }
			set { SetValue(ref m_fullScreen, value); }
		}

		/// <summary>
		/// Opens the desktop in the main window of the running application.
		/// </summary>
		public static void OpenDesktop(Desktop desktop)
		{
			Constraints.CheckNotNull(desktop, "desktop");
			DesktopWindowManager.OpenDesktop(desktop);
		}

		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(DesktopManager))
				return this;
			return base.GetService(serviceType);
		}

		/// <summary>
		/// Takes the desktops and options of the manager a server sent (<see cref="Server.RemoteDesktopManager"/>).
		/// </summary>
		internal void CopyFrom(DesktopManager source)
		{
			// Appends the source's desktops to any already present rather than replacing them; the
			// same instances are registered here as children.
			foreach (Desktop desktop in source.m_desktopsList)
			{
				m_desktopsList.Add(desktop);
				RegisterChild(desktop);
			}
			// Assigned straight to the fields, bypassing SetValue: no read-only check, no dirty
			// flag and no event.
			m_defaultDesktopId = source.m_defaultDesktopId;
			m_screenSaverDesktopId = source.m_screenSaverDesktopId;
			m_idleTimeout = source.m_idleTimeout;
			m_showTitle = source.m_showTitle;
			m_showMenu = source.m_showMenu;
			m_showToolbar = source.m_showToolbar;
			m_showStatus = source.m_showStatus;
			m_fullScreen = source.m_fullScreen;
		}

		internal void OnDesktopsChanging(Desktop item, CollectionChangeAction action)
		{
		}

		internal void OnDesktopsChanged(Desktop item, CollectionChangeAction action)
		{
			// Add registers and Remove unregisters the child; any other action only marks the
			// manager dirty and raises the event.
			if (action == CollectionChangeAction.Add)
				RegisterChild(item);
			else if (action == CollectionChangeAction.Remove)
				UnregisterChild(item, true);
			IsDirty = true;
			CollectionChangeEventHandler handler = DesktopsChanged;
			if (handler != null)
				handler(this, new CollectionChangeEventArgs(action, item));
		}

		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			// OnDeserialization does not register desktops, so it happens here, before the base
			// completes loading.
			foreach (Desktop desktop in m_desktopsList)
				RegisterChild(desktop);
			base.OnCompleteLoading(loadingType);
		}

		private void SetValue<T>(ref T field, T value)
		{
			// Every option setter goes through here: a read-only manager fails before the field
			// changes, and any accepted assignment marks it dirty, even when the value is
			// unchanged.
			Constraints.CheckNotIsReadOnly(IsReadOnly);
			field = value;
			IsDirty = true;
		}
	}
}
