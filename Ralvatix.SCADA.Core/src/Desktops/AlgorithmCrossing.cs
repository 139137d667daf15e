/*
 * Holds the settings of a navigation reaction and carries it out at run time. The settings are
 * changed through property setters that route through SetValue, which raises the algorithm-changed
 * notification and marks the owner dirty. They are persisted two ways: by runtime serialization
 * (GetObjectData and the private constructor) and by the custom serializer (Serialize and
 * Deserialize). Each pair reads in the order or under the keys it writes. GenerateScript emits a
 * call to FunctionExpression carrying this reaction's Id; FunctionExpression finds the reaction
 * through the script client and runs Execute. Execute then opens a desktop, fills a region or
 * opens a floating window, according to Behavior.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Desktops.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Desktops
{
	/// <summary>
	/// Missing from the first commit: the navigation reaction. When it fires, the presentation it
	/// names opens in the region of the clicked primitive, in another region of the open desktop,
	/// in a floating window, or another desktop opens (<see cref="Behavior"/>).
	/// </summary>
	[ReactionSupport]
	[NeedToInteractWithUI]
	[Serializable]
	public sealed class AlgorithmCrossing : Algorithm, ITuningControlHolder
	{
		/// <summary>
		/// Written first by Serialize and checked by Deserialize before any other field is read.
		/// </summary>
		private const int CurrentVersion = 1;

		/// <summary>
		/// The default behavior; it needs only a presentation locator, not a desktop or region id.
		/// </summary>
		private AlgorithmCrossingBehavior m_behavior = AlgorithmCrossingBehavior.OpenPresentationInCurrentRegion;
		/// <summary>
		/// Together with m_desktopId, identifies the desktop that Utilities.FindDesktop looks up;
		/// both stay Guid.Empty until set.
		/// </summary>
		private Guid m_projectItemId = Guid.Empty;
		private Guid m_desktopId = Guid.Empty;
		/// <summary>
		/// Region filled by the other-region behavior; the current-region behavior ignores it and
		/// derives the region from the clicked primitive instead.
		/// </summary>
		private Guid m_regionId = Guid.Empty;
		private PresentationLocator m_presentationLocator;
		/// <summary>
		/// Used only for floating windows: the location in every floating behavior, the size only
		/// when the behavior is not an auto-size one.
		/// </summary>
		private Point m_windowLocation = new Point(100, 100);
		private Size m_windowSize = new Size(640, 480);
		private bool m_fixedWindowSize;
		private bool m_minimizeBox = true;
		private bool m_maximizeBox = true;
		private bool m_setWindowTitle;
		private string m_windowTitle = string.Empty;
		private ObjectBinder m_windowTitleBinder;
		private bool m_useParentControlLocation;
		/// <summary>
		/// String form of the value parameters; ValueParameters converts it to and from a
		/// collection on each access.
		/// </summary>
		private string m_valueParameters = string.Empty;
		/// <summary>
		/// Editing UI created lazily by TuningControl; kept out of serialization and reset by
		/// Clone.
		/// </summary>
		[NonSerialized]
		private Control m_tuningControl;

		public AlgorithmCrossing()
		{
		}

		/// <summary>
		/// Runtime deserialization counterpart of GetObjectData; each key read here must have been
		/// added there, or SerializationInfo throws.
		/// </summary>
		private AlgorithmCrossing(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_behavior = (AlgorithmCrossingBehavior)info.GetInt32("Behavior");
			m_projectItemId = (Guid)info.GetValue("ProjectItemId", typeof(Guid));
			m_desktopId = (Guid)info.GetValue("DesktopId", typeof(Guid));
			m_regionId = (Guid)info.GetValue("RegionId", typeof(Guid));
			m_presentationLocator = (PresentationLocator)info.GetValue("PresentationLocator", typeof(PresentationLocator));
			m_windowLocation = (Point)info.GetValue("WindowLocation", typeof(Point));
			m_windowSize = (Size)info.GetValue("WindowSize", typeof(Size));
			m_fixedWindowSize = info.GetBoolean("FixedWindowSize");
			m_minimizeBox = info.GetBoolean("MinimizeBox");
			m_maximizeBox = info.GetBoolean("MaximizeBox");
			m_setWindowTitle = info.GetBoolean("SetWindowTitle");
			m_windowTitle = info.GetString("WindowTitle");
			m_windowTitleBinder = (ObjectBinder)info.GetValue("WindowTitleBinder", typeof(ObjectBinder));
			m_useParentControlLocation = info.GetBoolean("UseParentControlLocation");
			m_valueParameters = info.GetString("ValueParameters");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Behavior", (int)m_behavior);
			info.AddValue("ProjectItemId", m_projectItemId);
			info.AddValue("DesktopId", m_desktopId);
			info.AddValue("RegionId", m_regionId);
			info.AddValue("PresentationLocator", m_presentationLocator);
			info.AddValue("WindowLocation", m_windowLocation);
			info.AddValue("WindowSize", m_windowSize);
			info.AddValue("FixedWindowSize", m_fixedWindowSize);
			info.AddValue("MinimizeBox", m_minimizeBox);
			info.AddValue("MaximizeBox", m_maximizeBox);
			info.AddValue("SetWindowTitle", m_setWindowTitle);
			info.AddValue("WindowTitle", m_windowTitle);
			info.AddValue("WindowTitleBinder", m_windowTitleBinder);
			info.AddValue("UseParentControlLocation", m_useParentControlLocation);
			info.AddValue("ValueParameters", m_valueParameters);
		}

		/// <summary>
		/// Writes the fields in a fixed order that Deserialize reads back in exactly the same
		/// order, so a change to one method needs the matching change in the other.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");
			serializer.Write(CurrentVersion);
			CustomSerializerHelper.WriteGuid(serializer, m_id);
			serializer.Write(m_expression);
			serializer.Write(m_propertyName);
			serializer.Write((int)m_behavior);
			CustomSerializerHelper.WriteGuid(serializer, m_projectItemId);
			CustomSerializerHelper.WriteGuid(serializer, m_desktopId);
			CustomSerializerHelper.WriteGuid(serializer, m_regionId);
			// A flag precedes the locator, so a missing locator costs one boolean and Deserialize
			// knows whether a locator follows.
			serializer.Write(m_presentationLocator != null);
			if (m_presentationLocator != null)
				m_presentationLocator.Serialize(serializer);
			serializer.Write(m_windowLocation.X);
			serializer.Write(m_windowLocation.Y);
			serializer.Write(m_windowSize.Width);
			serializer.Write(m_windowSize.Height);
			serializer.Write(m_fixedWindowSize);
			serializer.Write(m_minimizeBox);
			serializer.Write(m_maximizeBox);
			serializer.Write(m_setWindowTitle);
			// Null strings are written as empty, so after a round trip these fields are never
			// null.
			serializer.Write(m_windowTitle ?? string.Empty);
			serializer.Write(m_useParentControlLocation);
			serializer.Write(m_valueParameters ?? string.Empty);
		}

		public override void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");
			int version = deserializer.ReadInt32();
			// The version is read and passed to Constraints.CheckVersion against CurrentVersion
			// before any field is read.
			Constraints.CheckVersion(version, CurrentVersion);
			m_id = CustomSerializerHelper.ReadGuid(deserializer);
			m_expression = deserializer.ReadString();
			m_propertyName = deserializer.ReadString();
			m_behavior = (AlgorithmCrossingBehavior)deserializer.ReadInt32();
			m_projectItemId = CustomSerializerHelper.ReadGuid(deserializer);
			m_desktopId = CustomSerializerHelper.ReadGuid(deserializer);
			m_regionId = CustomSerializerHelper.ReadGuid(deserializer);
			m_presentationLocator = deserializer.ReadBoolean() ? (PresentationLocator)PresentationLocator.Create(deserializer) : null;
			// C# evaluates arguments left to right, so X is read before Y and, on the next line,
			// width before height, matching the write order.
			m_windowLocation = new Point(deserializer.ReadInt32(), deserializer.ReadInt32());
			m_windowSize = new Size(deserializer.ReadInt32(), deserializer.ReadInt32());
			m_fixedWindowSize = deserializer.ReadBoolean();
			m_minimizeBox = deserializer.ReadBoolean();
			m_maximizeBox = deserializer.ReadBoolean();
			m_setWindowTitle = deserializer.ReadBoolean();
			m_windowTitle = deserializer.ReadString();
			m_useParentControlLocation = deserializer.ReadBoolean();
			m_valueParameters = deserializer.ReadString();
		}

		public override Algorithm CreateNew()
		{
			return new AlgorithmCrossing();
		}

		public override string DefaultName
		{
			get { return Resources.Strings.AlgorithmCrossingName; }
		}

		public override string ToString()
		{
			return DefaultName;
		}

		/// <summary>
		/// Produces one statement ending in a newline that calls FunctionExpression with the
		/// script's Client and a Guid built from this reaction's Id in Guid.ToString's default
		/// format.
		/// </summary>
		public override string GenerateScript()
		{
			var buffer = new StringBuilder();
			buffer.Append("Ralvatix.SCADA.Core.Desktops.AlgorithmCrossing.FunctionExpression(");
			buffer.Append("Client as IScriptModuleClient, new Guid(\"");
			buffer.Append(Id.ToString());
			buffer.Append("\"));\n");
			return buffer.ToString();
		}

		/// <summary>
		/// Called by the generated script of the primitive that owns the reaction.
		/// </summary>
		public static void FunctionExpression(IScriptModuleClient moduleClient, Guid algorithmGuid)
		{
			Constraints.CheckNotNull(moduleClient, "moduleClient");
			// The client must implement IAlgorithmBasedScriptModuleClient, or the cast throws
			// InvalidCastException; an id that resolves to nothing or to another algorithm type
			// yields null and the ArgumentException below.
			var algorithm = ((IAlgorithmBasedScriptModuleClient)moduleClient).GetAlgorithm(algorithmGuid) as AlgorithmCrossing;
			if (algorithm == null)
				throw new ArgumentException(Resources.Strings.ArgumentInvalidType, "algorithmGuid");
			algorithm.Execute(moduleClient);
		}

		/// <summary>
		/// Performs the crossing for the primitive (client) whose reaction fired.
		/// </summary>
		public void Execute(IScriptModuleClient client)
		{
			// Opening a desktop needs no presentation, so this branch returns before the locator
			// is resolved.
			if (m_behavior == AlgorithmCrossingBehavior.OpenDesktop)
			{
				Desktop desktop = Utilities.FindDesktop(m_projectItemId, m_desktopId);
				if (desktop == null)
					throw new ArgumentException(Resources.Strings.DesktopNotFound);
				DesktopWindowManager.OpenDesktop(desktop);
				return;
			}

			// The locator is resolved against this reaction's project context; a missing locator
			// and one that finds no presentation end in the same exception.
			IPresentation presentation = m_presentationLocator != null ? m_presentationLocator.Find(GetContext()) as IPresentation : null;
			if (presentation == null)
				throw new ArgumentException(Resources.Strings.PresentationNotFound);
			// Read once here, because each read of ValueParameters calls ConvertFromString on the
			// stored string again.
			object parameters = ValueParameters;

			switch (m_behavior)
			{
				case AlgorithmCrossingBehavior.OpenPresentationInCurrentRegion:
				{
					// The region comes from the clicked primitive: when its mnemoscheme is hosted
					// on a control, that control is passed to DesktopWindowManager.FindRegionId;
					// any other client passes null. A failed open throws RegionNotFound.
					var primitive = client as Primitive;
					Control control = primitive != null && primitive.Mnemoscheme != null && primitive.Mnemoscheme.Host is HostOnControl
						? ((HostOnControl)primitive.Mnemoscheme.Host).Control : null;
					Guid regionId = DesktopWindowManager.FindRegionId(control);
					if (!DesktopWindowManager.OpenPresentationInRegion(regionId, presentation, parameters))
						throw new ArgumentException(Resources.Strings.RegionNotFound);
					break;
				}
				case AlgorithmCrossingBehavior.OpenPresentationInOtherRegion:
				{
					// The named desktop is opened only when it is not already the current one, so
					// m_regionId is looked up after that desktop is open.
					Desktop current = DesktopWindowManager.GetCurrentDesktop();
					if (current == null || current.Id != m_desktopId)
					{
						Desktop desktop = Utilities.FindDesktop(m_projectItemId, m_desktopId);
						if (desktop == null)
							throw new ArgumentException(Resources.Strings.DesktopNotFound);
						DesktopWindowManager.OpenDesktop(desktop);
					}
					if (!DesktopWindowManager.OpenPresentationInRegion(m_regionId, presentation, parameters))
						throw new ArgumentException(Resources.Strings.RegionNotFound);
					break;
				}
				// Every remaining behavior opens a floating window; the auto-size behaviors take
				// the presentation's preferred size instead of m_windowSize.
				default:
				{
					Point location = m_windowLocation;
					Size size = IsAutoSize ? presentation.PreferedSize : m_windowSize;
					// Point and Size are structs, so the helper may change these local copies
					// through ref while the stored fields stay as configured.
					if (m_useParentControlLocation)
						GetWindowLocationHelper.GetNewWindowLocation(client, ref location, ref size);
					DesktopWindowManager.OpenPresentationInFloatingWindow(presentation, location, size, parameters);
					break;
				}
			}
		}

		/// <summary>
		/// True only for the two auto-size floating-window behaviors.
		/// </summary>
		private bool IsAutoSize
		{
			get
			{
				return m_behavior == AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSize ||
					m_behavior == AlgorithmCrossingBehavior.OpenPresentationInFloatingWindowWithAutoSizeUseParentControlLocation;
			}
		}

		/// <summary>
		/// The project object the locators of this reaction are relative to.
		/// </summary>
		public IProjectItemBoundObject GetContext()
		{
			return Utilities.GetContext(this);
		}

		public AlgorithmCrossingBehavior Behavior
		{
			get { return m_behavior; }
			set { SetValue(ref m_behavior, value); }
		}

		public Guid ProjectItemId
		{
			get { return m_projectItemId; }
			set { SetValue(ref m_projectItemId, value); }
		}

		public Guid DesktopId
		{
			get { return m_desktopId; }
			set { SetValue(ref m_desktopId, value); }
		}

		public Guid RegionId
		{
			get { return m_regionId; }
			set { SetValue(ref m_regionId, value); }
		}

		public PresentationLocator PresentationLocator
		{
			get { return m_presentationLocator; }
			set { SetValue(ref m_presentationLocator, value); }
		}

		public Point WindowLocation
		{
			get { return m_windowLocation; }
			set { SetValue(ref m_windowLocation, value); }
		}

		public Size WindowSize
		{
			get { return m_windowSize; }
			set { SetValue(ref m_windowSize, value); }
		}

		public bool FixedWindowSize
		{
			get { return m_fixedWindowSize; }
			set { SetValue(ref m_fixedWindowSize, value); }
		}

		public bool MinimizeBox
		{
			get { return m_minimizeBox; }
			set { SetValue(ref m_minimizeBox, value); }
		}

		public bool MaximizeBox
		{
			get { return m_maximizeBox; }
			set { SetValue(ref m_maximizeBox, value); }
		}

		public bool SetWindowTitle
		{
			get { return m_setWindowTitle; }
			set { SetValue(ref m_setWindowTitle, value); }
		}

		public string WindowTitle
		{
			get { return m_windowTitle; }
			set { SetValue(ref m_windowTitle, value ?? string.Empty); }
		}

		public ObjectBinder WindowTitleBinder
		{
			get { return m_windowTitleBinder; }
			set { SetValue(ref m_windowTitleBinder, value); }
		}

		public bool UseParentControlLocation
		{
			get { return m_useParentControlLocation; }
			set { SetValue(ref m_useParentControlLocation, value); }
		}

		/// <summary>
		/// The parameter values handed to the opened presentation (kept as their string form).
		/// </summary>
		public ValueParametersCollection ValueParameters
		{
			get
			{
				// When the stored string yields no collection, an empty collection tied to the
				// client is returned, so callers do not get null. Only the string is kept, so
				// edits to the returned object persist only when it is assigned back.
				return ValueParametersCollection.ConvertFromString(m_valueParameters, Client) ??
					new ValueParametersCollection(Client as IDataSourcesAndParametersRuntimeProvider, new List<PresentationValueParameters>());
			}
			// Stores only the string produced by ConvertToString.
			set { SetValue(ref m_valueParameters, ValueParametersCollection.ConvertToString(value)); }
		}

		/// <summary>
		/// The value parameters handed to the opened presentation, resolved against the client.
		/// </summary>
		public ValueParametersCollection GetResolveParameters()
		{
			return ValueParameters;
		}

		public Control TuningControl
		{
			get
			{
				// Built on first read and cached until the property is set to null.
				if (m_tuningControl == null)
					m_tuningControl = new AlgorithmCrossingTuningControl(this);
				return m_tuningControl;
			}
			set
			{
				if (m_tuningControl == value)
					return;
				// Setting null disposes the cached control; any other value must be an
				// AlgorithmCrossingTuningControl, or the cast throws.
				if (value == null)
				{
					m_tuningControl.Dispose();
					m_tuningControl = null;
				}
				else m_tuningControl = (AlgorithmCrossingTuningControl)value;
			}
		}

		public void OnDisposeTuningControl()
		{
		}

		public void InitTuningControl(Control parentControl)
		{
		}

		public void Commit()
		{
		}

		public override object Clone()
		{
			// The clone drops the cached tuning control, which was built around this instance, so
			// it creates its own on first use.
			var clone = (AlgorithmCrossing)base.Clone();
			clone.m_tuningControl = null;
			return clone;
		}

		/// <summary>
		/// Assigns without comparing, so every set raises OnAlgorithmChanged and marks an
		/// IDirtyState owner dirty even when the value is unchanged.
		/// </summary>
		private void SetValue<T>(ref T field, T value)
		{
			field = value;
			OnAlgorithmChanged();
			var dirty = Owner as IDirtyState;
			if (dirty != null)
				dirty.IsDirty = true;
		}
	}
}
