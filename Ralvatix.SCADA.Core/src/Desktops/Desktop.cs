/*
 * Describes an operator desktop: its name and id, its size, the root of its region tree, the user
 * it is allowed for and how presentations are scaled. Every settable property except Name goes
 * through SetValue, which refuses changes while read-only and marks the object dirty. Name makes
 * the same checks itself and also raises NameChanged with the old name. The fields are persisted
 * by GetObjectData and read back under the same keys by the protected constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Desktops
{
	/// <summary>
	/// Missing from the first commit: an operator desktop of a <see cref="DesktopManager"/>, a tree of
	/// <see cref="DesktopRegion"/>s each showing a presentation, with its size, scaling and the user
	/// (or role) it is meant for.
	/// </summary>
	[Serializable]
	public class Desktop : ProjectItemBoundObject, INamed
	{
		/// <summary>
		/// Smallest panel a splitter of this desktop can leave.
		/// </summary>
		public const int DefaultSplitPanelMinSize = 10;

		private string m_name;
		private Guid m_id;
		/// <summary>
		/// A new desktop starts at 1024 by 768 with a single undivided region.
		/// </summary>
		private int m_width = 1024;
		private int m_height = 768;
		private DesktopRegion m_rootRegion = new DesktopRegion();
		private Guid m_allowUserId = Guid.Empty;
		private bool m_resizeToDesktop;
		private bool m_autoScalePresentation;
		private ScaleMode m_scaleMode = ScaleMode.GrowAndShrink;

		public Desktop(string name, Guid id)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			m_name = name;
			m_id = id;
		}

		/// <summary>
		/// Reads back each key that GetObjectData adds; a missing key makes SerializationInfo
		/// throw.
		/// </summary>
		protected Desktop(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
			m_name = info.GetString("Name");
			m_id = (Guid)info.GetValue("Id", typeof(Guid));
			m_width = info.GetInt32("Width");
			m_height = info.GetInt32("Height");
			m_rootRegion = (DesktopRegion)info.GetValue("RootRegion", typeof(DesktopRegion));
			m_allowUserId = (Guid)info.GetValue("AllowUserId", typeof(Guid));
			m_resizeToDesktop = info.GetBoolean("ResizeToDesktop");
			m_autoScalePresentation = info.GetBoolean("AutoScalePresentation");
			m_scaleMode = (ScaleMode)info.GetValue("ScaleMode", typeof(ScaleMode));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Name", m_name);
			info.AddValue("Id", m_id);
			info.AddValue("Width", m_width);
			info.AddValue("Height", m_height);
			info.AddValue("RootRegion", m_rootRegion);
			info.AddValue("AllowUserId", m_allowUserId);
			info.AddValue("ResizeToDesktop", m_resizeToDesktop);
			info.AddValue("AutoScalePresentation", m_autoScalePresentation);
			info.AddValue("ScaleMode", m_scaleMode);
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler NameChanged;

		[LDisplayName("Name"), LDescription("DesktopNameDescription")]
		public string Name
		{
			get { return m_name; }
			set
			{
				Constraints.CheckNotNullOrEmpty(value, "Name");
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// Assigning the current name is a no-op: the dirty flag is not set and no event is
				// raised.
				if (value == m_name)
					return;
				string oldName = m_name;
				m_name = value;
				IsDirty = true;
				PropertyChangedEventHandler handler = NameChanged;
				if (handler != null)
					handler(this, new NameChangedEventArgs("Name", oldName));
			}
		}

		[Browsable(false)]
		public string FullName
		{
			// Prefixed with the owning project item's name when there is one; for example, item
			// Plant and desktop Main give Plant.Main.
			get { return ProjectItem != null ? ProjectItem.Name + "." + m_name : m_name; }
		}

		[Browsable(false)]
		public bool IsVisibleName
		{
			get { return true; }
		}

		[LDisplayName("Id"), LDescription("DesktopIdDescription")]
		public Guid Id
		{
			get { return m_id; }
		}

		[LDisplayName("Width"), LDescription("DesktopWidthDescription")]
		public int Width
		{
			get { return m_width; }
			set { SetValue(ref m_width, value); }
		}

		[LDisplayName("Height"), LDescription("DesktopHeightDescription")]
		public int Height
		{
			get { return m_height; }
			set { SetValue(ref m_height, value); }
		}

		[Browsable(false)]
		public DesktopRegion RootRegion
		{
			get { return m_rootRegion; }
			set
			{
				// The desktop must always have a root region, so null is rejected before
				// SetValue's read-only check.
				Constraints.CheckNotNull(value, "RootRegion");
				SetValue(ref m_rootRegion, value);
			}
		}

		/// <summary>
		/// The user, role or role group this desktop is given to; empty for everybody.
		/// </summary>
		[Browsable(false)]
		public Guid AllowUserId
		{
			get { return m_allowUserId; }
			set { SetValue(ref m_allowUserId, value); }
		}

		/// <summary>
		/// Whether the main window is sized to the desktop when it opens.
		/// </summary>
		[LDisplayName("Desktop_ResizeToDesktop"), LDescription("ResizeToDesktopDescription")]
		public bool ResizeToDesktop
		{
			get { return m_resizeToDesktop; }
			set { SetValue(ref m_resizeToDesktop, value); }
		}

		[LDisplayName("Desktop_AutoScalePresentation"), LDescription("AutoScalePresentationDescription")]
		public bool AutoScalePresentation
		{
			get { return m_autoScalePresentation; }
			set { SetValue(ref m_autoScalePresentation, value); }
		}

		[LDisplayName("Desktop_ScaleMode"), LDescription("ScaleModeDescription")]
		public ScaleMode ScaleMode
		{
			get { return m_scaleMode; }
			set { SetValue(ref m_scaleMode, value); }
		}

		[Browsable(false)]
		public int SplitPanelMinSize
		{
			// Returns the constant whatever the desktop's size.
			get { return DefaultSplitPanelMinSize; }
		}

		public DesktopRegion FindDesktopRegion(Guid regionId)
		{
			return m_rootRegion == null ? null : m_rootRegion.Find(regionId);
		}

		public override object Clone()
		{
			var clone = (Desktop)base.Clone();
			// The copy gets a fresh id and its own cloned region tree, and it starts with no
			// NameChanged subscribers, so the original's listeners are not told of its renames.
			clone.m_id = Guid.NewGuid();
			clone.m_rootRegion = (DesktopRegion)m_rootRegion.Clone();
			clone.NameChanged = null;
			return clone;
		}

		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// Unlike Name, assigns without comparing, so setting an equal value still marks the
		/// desktop dirty.
		/// </summary>
		private void SetValue<T>(ref T field, T value)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly);
			field = value;
			IsDirty = true;
		}
	}
}
