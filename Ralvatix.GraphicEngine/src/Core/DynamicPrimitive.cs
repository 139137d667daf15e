// Missing from the first commit: the dynamic primitive (one with reactions, animations and a script
// module), the group and the mimic, written from their callers in 014.
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Scripting.EventsBasedScripting;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Holds animations (transformations).
	/// </summary>
	public interface ITransformationContainer
	{
		TransformationCollection Transformations { get; }
	}

	/// <summary>
	/// Answers what the reactions of a dynamic primitive listen to.
	/// </summary>
	public class ReactionsManager
	{
		internal static readonly string[] MouseButtonEvents =
		{
			"MouseLeftButtonDown", "MouseLeftButtonUp", "MouseRightButtonDown", "MouseRightButtonUp", "DoubleClick"
		};

		private readonly DynamicPrimitive m_owner;

		public ReactionsManager(DynamicPrimitive owner)
		{
			m_owner = owner;
		}

		/// <summary>True when a reaction of the primitive listens to a mouse button (the cursor turns into a hand over it).</summary>
		public bool IsMouseButtonHandled
		{
			get
			{
				if (m_owner.ReactionsDisabled)
				{
					return false;
				}
				foreach (Reaction reaction in m_owner.Reactions)
				{
					foreach (Event e in reaction.Events)
					{
						if (Array.IndexOf(MouseButtonEvents, e.OwnerEventName) >= 0)
						{
							return true;
						}
					}
				}
				return false;
			}
		}
	}

	/// <summary>
	/// A primitive holding child primitives.
	/// </summary>
	public interface IPrimitiveContainer
	{
		PrimitiveCollection Items { get; }

		/// <summary>The child (or a child's child) named <paramref name="name"/>, or null.</summary>
		Primitive GetPrimitive(string name);

		/// <summary>The child (or a child's child) with the id <paramref name="id"/>, or null.</summary>
		Primitive GetPrimitive(Guid id);
	}

	/// <summary>
	/// A primitive with reactions to operator input, animations and its own script module.
	/// </summary>
	[Serializable]
	public class DynamicPrimitive : Primitive, IPrimitiveProperty, ITransformationContainer, IReactionContainer, IAlgorithmBasedScriptModuleClient, IArgumentHolder
	{
		private ReactionCollection m_reactions;
		private TransformationCollection m_transformations;
		private bool m_reactionsDisabled;
		private ScriptModule m_scriptModule;

		public DynamicPrimitive()
		{
		}

		protected DynamicPrimitive(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_reactionsDisabled = info.GetBoolean("ReactionsDisabled");
			m_reactions = (ReactionCollection) info.GetValue("Reactions", typeof(ReactionCollection));
			m_transformations = (TransformationCollection) info.GetValue("Transformations", typeof(TransformationCollection));
			m_scriptModule = (ScriptModule) info.GetValue("ScriptModule", typeof(ScriptModule));
		}

		protected DynamicPrimitive(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			m_reactionsDisabled = deserializer.ReadBoolean();
			deserializer.ReadCollection((System.Collections.IList) Reactions);
			deserializer.ReadCollection((System.Collections.IList) Transformations);
			m_scriptModule = (ScriptModule) PrimitiveScriptModule.Load(deserializer);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ReactionsDisabled", m_reactionsDisabled);
			info.AddValue("Reactions", m_reactions);
			info.AddValue("Transformations", m_transformations);
			info.AddValue("ScriptModule", m_scriptModule);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(m_reactionsDisabled);
			serializer.WriteCollection((System.Collections.IList) Reactions);
			serializer.WriteCollection((System.Collections.IList) Transformations);
			ScriptModule.Serialize(serializer);
		}

		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			if (m_reactions != null)
			{
				m_reactions.SetOwner(this);
			}
			if (m_scriptModule != null)
			{
				m_scriptModule.Client = this;
			}
			foreach (Transformation transformation in Transformations)
			{
				transformation.Client = this;
				transformation.UpdateScript();
			}
		}

		#region Operator input (the events reactions listen to; the host raises them)

		[Reaction]
		public event EventHandler DoubleClick;

		[Reaction]
		public event KeyEventHandler KeyDown;

		[Reaction]
		public event KeyEventHandler KeyUp;

		[Reaction]
		public event EventHandler MouseLeftButtonDown;

		[Reaction]
		public event EventHandler MouseLeftButtonUp;

		[Reaction]
		public event EventHandler MouseRightButtonDown;

		[Reaction]
		public event EventHandler MouseRightButtonUp;

		[Reaction]
		public event EventHandler MouseEnter;

		[Reaction]
		public event EventHandler MouseLeave;

		[Reaction]
		public event EventHandler DragBegin;

		[Reaction]
		public event EventHandler Dragging;

		[Reaction]
		public event EventHandler DragStop;

		private static void Raise(EventHandler handler, object sender, EventArgs e)
		{
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[Browsable(false)]
		public override bool IsDragged
		{
			get { return Dragging != null; }
		}

		public override void RaiseMouseLeftButtonDown(PointF ptHost)
		{
			Raise(MouseLeftButtonDown, this, new MouseEventArgs(MouseButtons.Left, 1, (int) ptHost.X, (int) ptHost.Y, 0));
		}

		public override void RaiseMouseLeftButtonUp(PointF ptHost)
		{
			Raise(MouseLeftButtonUp, this, new MouseEventArgs(MouseButtons.Left, 1, (int) ptHost.X, (int) ptHost.Y, 0));
		}

		public override void RaiseMouseRightButtonDown(PointF ptHost)
		{
			Raise(MouseRightButtonDown, this, new MouseEventArgs(MouseButtons.Right, 1, (int) ptHost.X, (int) ptHost.Y, 0));
		}

		public override void RaiseMouseRightButtonUp(PointF ptHost)
		{
			Raise(MouseRightButtonUp, this, new MouseEventArgs(MouseButtons.Right, 1, (int) ptHost.X, (int) ptHost.Y, 0));
		}

		public override void RaiseDoubleClickEvent(EventArgs e)
		{
			OnDoubleClick(e);
		}

		public override void RaiseMouseEnterEvent(EventArgs e)
		{
			Raise(MouseEnter, this, e);
		}

		public override void RaiseMouseLeaveEvent(EventArgs e)
		{
			Raise(MouseLeave, this, e);
		}

		public override void RaiseDragBegin(EventArgs e)
		{
			Raise(DragBegin, this, e);
		}

		public override void RaiseDragging(DraggingEventArgs e)
		{
			Raise(Dragging, this, e);
		}

		public override void RaiseDragStop(EventArgs e)
		{
			Raise(DragStop, this, e);
		}

		public override void RaiseKeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		public override void RaiseKeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		public virtual void OnDoubleClick(EventArgs e)
		{
			if (DoubleClick != null)
			{
				DoubleClick(this, e);
			}
		}

		public virtual void OnKeyDown(KeyEventArgs e)
		{
			if (KeyDown != null)
			{
				KeyDown(this, e);
			}
		}

		public virtual void OnKeyUp(KeyEventArgs e)
		{
			if (KeyUp != null)
			{
				KeyUp(this, e);
			}
		}

		#endregion

		[Browsable(false)]
		public ReactionCollection Reactions
		{
			get { return m_reactions ?? (m_reactions = new ReactionCollection(this)); }
		}

		[Browsable(false)]
		public TransformationCollection Transformations
		{
			get { return m_transformations ?? (m_transformations = new TransformationCollection()); }
		}

		public virtual bool ReactionsDisabled
		{
			get { return m_reactionsDisabled; }
			set { m_reactionsDisabled = value; }
		}

		/// <summary>The primitive's own script module, created on first use.</summary>
		[Browsable(false)]
		public override ScriptModule ScriptModule
		{
			get
			{
				if (m_scriptModule == null)
				{
					m_scriptModule = new PrimitiveScriptModule(new ArgumentEngineWithBoundValues());
					m_scriptModule.Client = this;
				}
				return m_scriptModule;
			}
		}

		IArgumentEngine IArgumentHolder.ArgumentEngine
		{
			get { return ArgumentEngine; }
		}

		/// <summary>What the primitive's reactions listen to.</summary>
		[Browsable(false)]
		public ReactionsManager ReactionsManager
		{
			get { return new ReactionsManager(this); }
		}

		/// <summary>One event object for each event a reaction of the primitive can listen to.</summary>
		[Browsable(false)]
		public EventCollection EventTypes
		{
			get
			{
				EventCollection events = new EventCollection();
				foreach (System.Reflection.EventInfo info in GetType().GetEvents())
				{
					if (info.IsDefined(typeof(ReactionAttribute), true))
					{
						events.Add(new Event { Owner = this, OwnerEventName = info.Name });
					}
				}
				return events;
			}
		}

		/// <summary>The algorithm of one of the primitive's reactions or animations (the generated script asks by id).</summary>
		public Algorithm GetAlgorithm(Guid id)
		{
			foreach (Reaction reaction in Reactions)
			{
				if (reaction.Algorithm != null && reaction.Algorithm.Id == id)
				{
					return reaction.Algorithm;
				}
			}
			foreach (Transformation transformation in Transformations)
			{
				if (transformation.Algorithm != null && transformation.Algorithm.Id == id)
				{
					return transformation.Algorithm;
				}
			}
			return null;
		}

		/// <summary>Leaving design mode joins each event of the primitive's reactions to the primitive (it listens to the
		/// primitive's event it names) and hands it to the primitive's script module as an event source whose EventRaised
		/// runs the reaction's script; design mode parts them (the module keeps its event sources only while it runs).</summary>
		protected override void OnDesignModeChanged()
		{
			base.OnDesignModeChanged();
			EventsBasedScriptModule module = (EventsBasedScriptModule) ScriptModule;
			module.RemoveEventSources();
			foreach (Reaction reaction in Reactions)
			{
				foreach (Event e in reaction.Events)
				{
					e.Owner = this;
					e.DesignMode = DesignMode;
					if (!DesignMode)
					{
						string name = EventSourceName(e);
						module.AddEventSource(name, e.GetType());
						module.AddEventHandler(name, "EventRaised", "On" + name);
						module.SetEventHandlerScript(name, "EventRaised", "On" + name, reaction.GetScript());
					}
				}
			}
		}

		/// <summary>The event of one of the primitive's reactions that the script module knows as <paramref name="itemName"/>.</summary>
		public override object GetEventSourceInstance(string itemName)
		{
			foreach (Reaction reaction in Reactions)
			{
				foreach (Event e in reaction.Events)
				{
					if (EventSourceName(e) == itemName)
					{
						return e;
					}
				}
			}
			return null;
		}

		private static string EventSourceName(Event e)
		{
			return "_Event" + e.GUID.ToString("N");
		}

		public override object Clone()
		{
			DynamicPrimitive clone = (DynamicPrimitive) base.Clone();
			clone.m_reactions = null;
			clone.m_transformations = null;
			clone.m_scriptModule = m_scriptModule == null ? null : (ScriptModule) m_scriptModule.Clone();
			if (clone.m_scriptModule != null)
			{
				clone.m_scriptModule.Client = clone;
			}
			clone.DoubleClick = null;
			clone.KeyDown = null;
			clone.KeyUp = null;
			foreach (Reaction reaction in Reactions)
			{
				clone.Reactions.Add((Reaction) reaction.Clone());
			}
			foreach (Transformation transformation in Transformations)
			{
				clone.Transformations.Add((Transformation) transformation.Clone());
			}
			return clone;
		}

		public override void AcceptVisitor(Visitor visitor)
		{
			ArrayList children = new ArrayList();
			if (visitor.IsGoChild())
			{
				if (IsContainer)
				{
					children.AddRange(Items);
				}
				children.AddRange(Reactions);
				children.AddRange(Transformations);
				children.Add(ScriptModule);
			}
			else
			{
				children.Add(Parent);
			}
			visitor.Visit(this, children.ToArray());
		}
	}

	/// <summary>
	/// A group of primitives moved and edited as one.
	/// </summary>
	[Serializable]
	public class Group : DynamicPrimitive, IPrimitiveContainer
	{
		public Group()
		{
		}

		protected Group(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override bool IsContainer
		{
			get { return true; }
		}

		/// <summary>True when the group's children can be selected and edited in place.</summary>
		public bool InlineEdit { get; set; }

		protected override Manipulator CreateManipulator()
		{
			return new GroupManipulator(this);
		}
	}

	/// <summary>
	/// Edits a group on the mimic: its frame and scale handles.
	/// </summary>
	public class GroupManipulator : Manipulator
	{
		public GroupManipulator(Group group)
			: base(group)
		{
		}
	}

	/// <summary>
	/// A mimic: the root container of the primitives drawn on one screen.
	/// </summary>
	[Serializable]
	public class Mnemoscheme : DynamicPrimitive, IPrimitiveContainer, IDataSourcesAndParametersRuntimeProvider
	{
		/// <summary>The primitive at any level whose <see cref="Primitive.FullName"/> is <paramref name="fullPath"/>, or null.</summary>
		public Primitive GetPrimitiveByFullPath(string fullPath)
		{
			return FindByFullPath(Items, fullPath);
		}

		private static Primitive FindByFullPath(PrimitiveCollection items, string fullPath)
		{
			foreach (Primitive item in items)
			{
				if (item.FullName == fullPath)
				{
					return item;
				}
				Primitive found = fullPath.StartsWith(item.FullName + ".", StringComparison.Ordinal) ? FindByFullPath(item.Items, fullPath) : null;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		[NonSerialized]
		private HostBase m_host;
		[NonSerialized]
		private int m_phase;
		[NonSerialized]
		private int m_visibleMask = VisibleParam.Always;
		[NonSerialized]
		private bool m_isReadOnly;
		[NonSerialized]
		private Bindings.PrimitivePropertyBindManager m_bindManager;
		[NonSerialized]
		private DataSourcesAndParametersRuntimeProvider m_dataProvider;
		private Ralvatix.Tools.Colors.BrushX m_backgroundBrush = Ralvatix.Tools.Colors.BrushX.CreateSolid(Color.White);

		public event CollectionChangeEventHandler PrimitivesChanged;
		public event EventHandler PrimitiveZOrderChanged;
		public event EventHandler Closed;

		public Mnemoscheme()
		{
		}

		protected Mnemoscheme(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_visibleMask = VisibleParam.Always;
			m_backgroundBrush = (Ralvatix.Tools.Colors.BrushX) info.GetValue("BackgroundBrush", typeof(Ralvatix.Tools.Colors.BrushX));
		}

		protected Mnemoscheme(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			m_visibleMask = VisibleParam.Always;
			m_backgroundBrush = deserializer.ReadObject<Ralvatix.Tools.Colors.BrushX>();
			ArrayList items = new ArrayList();
			deserializer.ReadCollection(items);
			foreach (Primitive item in items)
			{
				Items.Add(item);
			}
			IsDirty = false;
		}

		/// <summary>Reads a mimic written by <see cref="Serialize"/>.</summary>
		public static object Create(ICustomDeserializer deserializer)
		{
			Mnemoscheme mnemoscheme = new Mnemoscheme(deserializer);
			((Primitive) mnemoscheme).OnDeserialization(null);
			return mnemoscheme;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("BackgroundBrush", m_backgroundBrush);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(m_backgroundBrush);
			// The primitives of the mimic follow, each written with its own serialization.
			serializer.WriteCollection((IList) Items);
		}

		/// <summary>Owner object of the mimic (the presentation holding it): the same as <see cref="MnemoschemeOwner"/>.</summary>
		[Browsable(false)]
		public new object OwnerObject
		{
			get { return MnemoschemeOwner; }
			set { MnemoschemeOwner = value; }
		}

		/// <summary>Fill of the mimic's background.</summary>
		public Ralvatix.Tools.Colors.BrushX BackgroundBrush
		{
			get { return m_backgroundBrush; }
			set
			{
				m_backgroundBrush = value ?? Ralvatix.Tools.Colors.BrushX.CreateSolid(Color.White);
				OnPropertyChanged("BackgroundBrush");
			}
		}

		/// <summary>Raised with the mimic as sender when one of its primitives changed.</summary>
		public event EventHandler PrimitiveChanged;

		internal void OnPrimitiveChanged(Primitive primitive)
		{
			if (PrimitiveChanged != null)
			{
				PrimitiveChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Opens the mimic once it is read or handed to a viewer: its primitives prepare for drawing and running.</summary>
		public void OnOpen()
		{
			foreach (Primitive primitive in GetAllPrimitives())
			{
				primitive.InternalOnOpen();
			}
		}

		/// <summary>Marks the mimic as saved.</summary>
		public void ResetDirty()
		{
			IsDirty = false;
		}

		/// <summary>Draws the primitives of the mimic (without its background) on <paramref name="g"/>, unzoomed.</summary>
		public void DrawWithoutBackGround(Graphics g, Region clipRegion)
		{
			Draw(g, clipRegion);
			DrawItems(g, this, clipRegion);
		}

		/// <summary>Fills the background, then draws the primitives (the zoom is the caller's transform).</summary>
		public void DrawWithBackground(Graphics g, Region clipRegion, float zoomX, float zoomY)
		{
			using (Brush brush = m_backgroundBrush.GetBrush(new RectangleF(0, 0, Width, Height)))
			{
				g.FillRectangle(brush, 0, 0, Width, Height);
			}
			DrawWithoutBackGround(g, clipRegion);
		}

		private static void DrawItems(Graphics g, Primitive container, Region clipRegion)
		{
			foreach (Primitive primitive in container.Items)
			{
				System.Drawing.Drawing2D.GraphicsState state = g.Save();
				g.TranslateTransform(primitive.X, primitive.Y);
				primitive.Draw(g, clipRegion);
				if (primitive.IsContainer)
				{
					DrawItems(g, primitive, clipRegion);
				}
				g.Restore(state);
			}
		}

		/// <summary>The data sources and parameters of the mimic at run time (described by its owner).</summary>
		[Browsable(false)]
		public DataSourcesAndParametersRuntimeProvider DataProvider
		{
			get
			{
				return m_dataProvider ??
					(m_dataProvider = new DataSourcesAndParametersRuntimeProvider(MnemoschemeOwner as IServiceProvider, GraphicEngineLog.Trace));
			}
		}

		/// <summary>The data sources run while the mimic does: they start before its primitives leave design mode (and bind to
		/// them), and stop once the primitives are back in it.</summary>
		public override bool DesignMode
		{
			get { return base.DesignMode; }
			set
			{
				if (!value)
					DataProvider.StartRuntime();
				base.DesignMode = value;
				if (value)
					DataProvider.StopRuntime();
			}
		}

		public IDataSourcesCollection GetDataSources()
		{
			return DataProvider.GetDataSources();
		}

		public IRuntimeParametersCollection GetRuntimeParameters()
		{
			return DataProvider.GetRuntimeParameters();
		}

		public IEnumerable<IDataSourcesAndParametersRuntimeProvider> GetChaildProviders()
		{
			return DataProvider.GetChaildProviders();
		}

		public void SetRuntimeParameterValue(ParameterValue runtimeParameterValue)
		{
			DataProvider.SetRuntimeParameterValue(runtimeParameterValue);
		}

		public override bool IsContainer
		{
			get { return true; }
		}

		/// <summary>Control the mimic is shown on.</summary>
		[Browsable(false)]
		public new HostBase Host
		{
			get { return m_host; }
			set
			{
				foreach (Primitive primitive in GetAllPrimitives())
				{
					primitive.RaiseHostChanging();
				}
				m_host = value;
				foreach (Primitive primitive in GetAllPrimitives())
				{
					primitive.RaiseHostChanged();
				}
			}
		}

		/// <summary>The blink phases the designer shows (<see cref="VisibleParam"/> mask).</summary>
		[Browsable(false)]
		public int VisibleMask
		{
			get { return m_visibleMask; }
			set
			{
				m_visibleMask = value;
				if (Host != null)
				{
					Host.Refresh();
				}
			}
		}

		/// <summary>True when the mimic may not be edited.</summary>
		[Browsable(false)]
		public override bool IsReadOnly
		{
			get { return m_isReadOnly; }
		}

		public void SetReadOnly(bool isReadOnly)
		{
			m_isReadOnly = isReadOnly;
		}

		/// <summary>Raised after a property of the mimic changed.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected override void OnPropertyChanged(string PropertyName)
		{
			base.OnPropertyChanged(PropertyName);
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
			}
		}

		[Browsable(false)]
		public override PrimitiveVerbs Verbs
		{
			get { return new BasePrimitives.MnemoschemeVerbs(this); }
		}

		/// <summary>Current blink phase (0..3); each change is handed on to every primitive of the mimic.</summary>
		[Browsable(false)]
		public int Phase
		{
			get { return m_phase; }
			set
			{
				m_phase = value;
				foreach (Primitive primitive in GetAllPrimitives())
				{
					primitive.RaisePhaseChanged();
				}
			}
		}

		/// <summary>Owner object of the mimic (the project item holding it).</summary>
		[Browsable(false)]
		public object MnemoschemeOwner { get; set; }

		[Browsable(false)]
		public ScriptAssembly ScriptAssembly { get; set; }

		[Browsable(false)]
		public bool IsDirty { get; set; }

		/// <summary>Moves the bound values into the properties of the mimic's primitives.</summary>
		[Browsable(false)]
		public Bindings.PrimitivePropertyBindManager BindManager
		{
			get { return m_bindManager ?? (m_bindManager = new Bindings.PrimitivePropertyBindManager()); }
		}

		/// <summary>All primitives of the mimic, depth first, the mimic itself excluded.</summary>
		public ArrayList GetAllPrimitives()
		{
			ArrayList result = new ArrayList();
			AddAll(this, result);
			return result;
		}

		private static void AddAll(Primitive container, ArrayList result)
		{
			foreach (Primitive item in container.Items)
			{
				result.Add(item);
				if (item.IsContainer)
				{
					AddAll(item, result);
				}
			}
		}

		/// <summary>Selects every primitive of the mimic in the designer.</summary>
		public void SelectAll(Guid id, PointF localPoint, object tag)
		{
			HostOnControlDesign host = m_host as HostOnControlDesign;
			if (host == null)
			{
				return;
			}
			host.Select(null, SelectModes.New);
			foreach (Primitive primitive in Items)
			{
				host.Select(primitive, SelectModes.Add);
			}
		}

		internal void OnPrimitivesChanged(CollectionChangeEventArgs e)
		{
			IsDirty = true;
			if (PrimitivesChanged != null)
			{
				PrimitivesChanged(this, e);
			}
		}

		internal void OnPrimitiveZOrderChanged()
		{
			IsDirty = true;
			if (PrimitiveZOrderChanged != null)
			{
				PrimitiveZOrderChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Leaving design mode runs the scripts of the mimic's primitives (their animations) in the mimic's
		/// script assembly, made at the first run; design mode stops them.</summary>
		protected override void OnDesignModeChanged()
		{
			base.OnDesignModeChanged();
			if (!DesignMode)
			{
				RunScripts();
			}
			else if (ScriptAssembly != null)
			{
				ScriptAssembly.Stop();
			}
		}

		private void RunScripts()
		{
			if (ScriptAssembly == null)
			{
				ScriptAssembly = new BoundValueBasedScriptAssembly();
			}
			if (ScriptAssembly.IsRunning)
			{
				return;
			}
			ScriptAssembly.RemoveModules();
			foreach (Primitive primitive in GetAllPrimitives())
			{
				DynamicPrimitive dynamic = primitive as DynamicPrimitive;
				if (dynamic != null && (dynamic.Transformations.Count > 0 || dynamic.ScriptModule.HaveScripts()))
				{
					ScriptAssembly.AddModule(dynamic.ScriptModule);
				}
			}
			if (ScriptAssembly.IsCompiled || ScriptAssembly.Compile())
			{
				ScriptAssembly.Run();
			}
		}

		/// <summary>Closes the mimic: its scripts stop, its primitives leave their hosts.</summary>
		public void Close()
		{
			if (ScriptAssembly != null)
			{
				ScriptAssembly.Stop();
			}
			foreach (Primitive primitive in GetAllPrimitives())
			{
				primitive.InternalOnClose();
			}
			if (Closed != null)
			{
				Closed(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// A primitive's script module: after its user code, each change of a bound value runs the primitive's
	/// animations, each one's algorithm putting its result into the driven property.
	/// </summary>
	[Serializable]
	public class PrimitiveScriptModule : BoundValueBasedScriptModule
	{
		public PrimitiveScriptModule(ArgumentEngine argumentEngine)
			: base(argumentEngine)
		{
			AddAlgorithmsImport();
		}

		protected PrimitiveScriptModule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		protected PrimitiveScriptModule(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			AddAlgorithmsImport();
		}

		/// <summary>The animations' code names the in/out pairs of their algorithms without a namespace (modules saved
		/// before the primitives had their own module kind lack the import).</summary>
		private void AddAlgorithmsImport()
		{
			AddImport(typeof(Algorithms.StringFormaters.InOutValuePairCollection).Namespace);
		}

		public static new object Load(ICustomDeserializer deserializer)
		{
			PrimitiveScriptModule module = new PrimitiveScriptModule(deserializer);
			module.OnDeserialization(null);
			return module;
		}

		/// <summary>The primitive shows the values its arguments are bound to as soon as it starts, not only at their next change
		/// (as 016's slider reads its bound value once it has subscribed).</summary>
		protected override string QueryLoadCode()
		{
			return "OnAttributeChanged(null);";
		}

		/// <summary>The scripts of the primitive's reactions and animations are the module's in design mode too, where the
		/// reactions are no event sources of it.</summary>
		public override bool HaveScripts()
		{
			DynamicPrimitive primitive = Client as DynamicPrimitive;
			return base.HaveScripts() || (primitive != null && (primitive.Reactions.Count > 0 || primitive.Transformations.Count > 0));
		}

		/// <summary>A primitive follows every value it is bound to, whether its argument starts a script or not (047's drag and drop
		/// leaves it unticked, 014's reaction rule clears it).</summary>
		public override bool IsStartScript(Ralvatix.Tools.Binding.BoundValue value)
		{
			return true;
		}

		/// <summary>A bound value changes on its tag's thread: the change goes to the host's thread with BeginInvoke, as 016's
		/// slider moves its element, since the animations touch the host's control (a windowless host runs them at once).</summary>
		protected override string QueryScriptCodeBegin()
		{
			return "Ralvatix.GraphicEngine.HostBase _RalvatixHost = Client.Host;\n" +
				"if (_RalvatixHost != null && _RalvatixHost.InvokeRequired) { _RalvatixHost.BeginInvoke(new System.Action<Ralvatix.Tools.Binding.BoundValue>(OnAttributeChanged), sender); return; }\n";
		}

		protected override string QueryScriptCodeEnd()
		{
			System.Text.StringBuilder code = new System.Text.StringBuilder();
			ITransformationContainer container = Client as ITransformationContainer;
			if (container != null)
			{
				foreach (Transformation transformation in container.Transformations)
				{
					code.Append("{\n").Append(transformation.GetScript()).Append("}\n");
				}
			}
			return code.ToString();
		}
	}
}
