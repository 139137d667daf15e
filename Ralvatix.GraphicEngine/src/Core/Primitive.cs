// The mimic ("mnemoscheme") engine's core was missing from the first commit: Primitive, DynamicPrimitive,
// Mnemoscheme, the hosts and their helpers are written here from their callers, with the members they call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// A graphic element of a mimic: bounds, visibility, name, container and mimic it stands in.
	/// </summary>
	[Serializable]
	public abstract class Primitive : ICloneable, ISerializable, ICustomSerializable, IDisposable, IVisitable,
		IScriptModuleClient, IDeserializationCallback, Ralvatix.Tools.INamed
	{
		protected float m_fX;
		protected float m_fY;
		protected float m_fWidth;
		protected float m_fHeight;
		protected string m_sName = string.Empty;
		private int m_visible = VisibleParam.Always;
		[NonSerialized]
		private Primitive m_parent;
		[NonSerialized]
		private Manipulator m_manipulator;
		[NonSerialized]
		private PrimitiveBoundsCache m_cacheBounds;
		private IList<Primitive> m_internalItems;
		[NonSerialized]
		private PrimitiveCollection m_items;
		[NonSerialized]
		private int m_lockUpdate;
		[NonSerialized]
		private bool? m_designMode;
		[NonSerialized]
		private Mnemoscheme m_mnemoscheme;
		private Guid m_id = Guid.NewGuid();

		public event EventHandler NameChanged;
		public event EventHandler Changed;
		public event PropertyChangedEventHandler IsReadOnlyChanged;

		/// <summary>
		/// The engine's own custom-serializable types are read back through their Create methods, and a
		/// primitive property dragged from the primitives tree is bound through the engine's binder factory;
		/// nothing else registers them (the plug-ins register theirs in their initializers).
		/// </summary>
		static Primitive()
		{
			ObjectFactory.Register(typeof(BasePrimitives.ControlHost), BasePrimitives.ControlHost.Create);
			ObjectFactory.Register(typeof(Bindings.PrimitivePropertyLocator), Bindings.PrimitivePropertyLocator.Create);
			Ralvatix.Tools.Binding.ObjectBinderFactory.RegisterFactory(new Bindings.PrimitivePropertyBinderFactory());
			Ralvatix.Tools.Binding.Locator.RegisterFindValidContextStrategy(typeof(Primitive), typeof(Mnemoscheme), new Bindings.FindValidContextFromPrimitiveToMnemoschemeStrategy());
		}

		protected Primitive()
		{
		}

		protected Primitive(SerializationInfo info, StreamingContext context)
		{
			m_fX = info.GetSingle("X");
			m_fY = info.GetSingle("Y");
			m_fWidth = info.GetSingle("Width");
			m_fHeight = info.GetSingle("Height");
			m_visible = info.GetInt32("Visible");
			m_sName = info.GetString("Name");
			m_id = (Guid) info.GetValue("Id", typeof(Guid));
			m_internalItems = (IList<Primitive>) info.GetValue("Items", typeof(IList<Primitive>));
		}

		protected Primitive(ICustomDeserializer deserializer)
		{
			ReadFields(deserializer);
		}

		/// <summary>Reads the fields back into an existing primitive (the derived primitives read their own).</summary>
		public virtual void Deserialize(ICustomDeserializer deserializer)
		{
			ReadFields(deserializer);
		}

		private void ReadFields(ICustomDeserializer deserializer)
		{
			m_fX = deserializer.ReadSingle();
			m_fY = deserializer.ReadSingle();
			m_fWidth = deserializer.ReadSingle();
			m_fHeight = deserializer.ReadSingle();
			m_visible = deserializer.ReadInt32();
			m_sName = deserializer.ReadString();
			m_id = new Guid(deserializer.ReadBytes());
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("X", m_fX);
			info.AddValue("Y", m_fY);
			info.AddValue("Width", m_fWidth);
			info.AddValue("Height", m_fHeight);
			info.AddValue("Visible", m_visible);
			info.AddValue("Name", m_sName);
			info.AddValue("Id", m_id);
			info.AddValue("Items", m_internalItems);
		}

		public virtual void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(m_fX);
			serializer.Write(m_fY);
			serializer.Write(m_fWidth);
			serializer.Write(m_fHeight);
			serializer.Write(m_visible);
			serializer.Write(m_sName);
			serializer.Write(m_id.ToByteArray());
		}

		/// <summary>Sets the children's parent after a BinaryFormatter load.</summary>
		public virtual void OnDeserialization(object sender)
		{
			if (m_internalItems != null)
			{
				foreach (Primitive item in m_internalItems)
				{
					item.Parent = this;
				}
			}
		}

		#region Names

		/// <summary>The primitive's identity (kept across saving and loading).</summary>
		[Browsable(false)]
		public Guid Id
		{
			get { return m_id; }
		}

		public virtual string Name
		{
			get { return m_sName; }
			set
			{
				if (m_sName == value)
				{
					return;
				}
				m_sName = value ?? string.Empty;
				if (NameChanged != null)
				{
					NameChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>Names from the mimic down to this primitive, dot-separated (the mimic's own name is left out).</summary>
		[Browsable(false)]
		public string FullName
		{
			get
			{
				if (m_parent == null || m_parent is Mnemoscheme)
				{
					return Name;
				}
				return m_parent.FullName + "." + Name;
			}
		}

		[Browsable(false)]
		public bool IsVisibleName
		{
			get { return true; }
		}

		#endregion

		#region Bounds

		public virtual float X
		{
			get { return m_fX; }
			set { SetPrimitiveProperty("X", ref m_fX, value); }
		}

		public virtual float Y
		{
			get { return m_fY; }
			set { SetPrimitiveProperty("Y", ref m_fY, value); }
		}

		public virtual float Width
		{
			get { return m_fWidth; }
			set { Size = new SizeF(value, m_fHeight); }
		}

		public virtual float Height
		{
			get { return m_fHeight; }
			set { Size = new SizeF(m_fWidth, value); }
		}

		/// <summary>Sets both sizes in one step through <see cref="Size"/> (which RtfText follows).</summary>
		public void SetWidthAndHeight(float width, float height)
		{
			Size = new SizeF(width, height);
		}

		/// <summary>Sets both sizes in one step and tells the primitive (<see cref="OnChangeSizes"/>).</summary>
		private void ChangeSizes(float width, float height)
		{
			float oldWidth = m_fWidth;
			float oldHeight = m_fHeight;
			if (oldWidth == width && oldHeight == height)
			{
				return;
			}
			OnPrimitiveChanging();
			object transaction = null;
			if (CanUndo())
			{
				transaction = UndoPolicy.BeginTransactionSequence(Ralvatix.GraphicEngine.Resources.Strings.UndoCommand_Change_Figure);
				if (oldWidth != width)
				{
					UndoPolicy.CommitTransaction(UndoPolicy.BeginTransaction(new UndoCommands.SimplePrimitiveUndoCommand(string.Empty, this, "Width", oldWidth)));
				}
				if (oldHeight != height)
				{
					UndoPolicy.CommitTransaction(UndoPolicy.BeginTransaction(new UndoCommands.SimplePrimitiveUndoCommand(string.Empty, this, "Height", oldHeight)));
				}
			}
			m_fWidth = width;
			m_fHeight = height;
			OnChangeSizes(oldWidth, oldHeight, width, height);
			OnPrimitiveChanged();
			if (transaction != null)
			{
				UndoPolicy.CommitTransactionSequence(transaction);
			}
		}

		/// <summary>Moves and sizes the primitive.</summary>
		public void SetBounds(RectangleF bounds)
		{
			X = bounds.X;
			Y = bounds.Y;
			SetWidthAndHeight(bounds.Width, bounds.Height);
		}

		/// <summary>Called after the width or the height changed.</summary>
		protected virtual void OnChangeSizes(float fOldWidth, float fOldHeight, float fNewWidth, float fNewHeight)
		{
			OnBoundsChanged();
		}

		/// <summary>The primitive's bounds in its container's coordinates (<paramref name="allLevels"/>: the mimic's);
		/// <paramref name="isOutlined"/> adds what is drawn outside them.</summary>
		public virtual RectangleF GetBounds(bool isOutlined, bool allLevels)
		{
			RectangleF rect = Helpers.NormalizeRect(new RectangleF(0, 0, Width, Height));
			return LocalToHost(rect, allLevels);
		}

		[Browsable(false)]
		public PointF Location
		{
			get { return new PointF(X, Y); }
			set { X = value.X; Y = value.Y; }
		}

		[Browsable(false)]
		public virtual SizeF Size
		{
			get { return new SizeF(Width, Height); }
			set { ChangeSizes(value.Width, value.Height); }
		}

		[Browsable(false)]
		public RectangleF Bounds
		{
			get { return new RectangleF(X, Y, Width, Height); }
		}

		[Browsable(false)]
		public PrimitiveBoundsCache CacheBounds
		{
			get { return m_cacheBounds ?? (m_cacheBounds = new PrimitiveBoundsCache(this)); }
		}

		/// <summary>A point in the primitive's own coordinates in the coordinates of the mimic.</summary>
		public PointF LocalToHost(PointF point, bool allLevels)
		{
			RectangleF rect = LocalToHost(new RectangleF(point, SizeF.Empty), allLevels);
			return rect.Location;
		}

		/// <summary>A rectangle in the primitive's own coordinates in the coordinates of its container
		/// (<paramref name="allLevels"/> false) or of the mimic (true).</summary>
		public RectangleF LocalToHost(RectangleF rect, bool allLevels)
		{
			for (Primitive primitive = this; primitive != null && !(primitive is Mnemoscheme); primitive = primitive.m_parent)
			{
				rect.Offset(primitive.X, primitive.Y);
				if (!allLevels)
				{
					break;
				}
			}
			return rect;
		}

		/// <summary>Smallest width and height the primitive may be sized to in the designer.</summary>
		[Browsable(false)]
		public float WidthMin { get; protected set; } = 1f;

		[Browsable(false)]
		public float HeightMin { get; protected set; } = 1f;

		/// <summary>Points in the primitive's own coordinates in its container's (<paramref name="allLevels"/>: the mimic's), in place.</summary>
		public void LocalToHost(PointF[] points, bool allLevels)
		{
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = LocalToHost(points[i], allLevels);
			}
		}

		/// <summary>A point in the primitive's own coordinates in the mimic's.</summary>
		public PointF LocalToHost(PointF point)
		{
			return LocalToHost(point, true);
		}

		/// <summary>A point in the mimic's coordinates in the primitive's own.</summary>
		public PointF HostToLocal(PointF point)
		{
			return HostToLocal(point, true);
		}

		/// <summary>A point in the mimic's coordinates (<paramref name="allLevels"/> false: the container's) in the primitive's own.</summary>
		public PointF HostToLocal(PointF point, bool allLevels)
		{
			PointF origin = LocalToHost(PointF.Empty, allLevels);
			return new PointF(point.X - origin.X, point.Y - origin.Y);
		}

		protected virtual void OnBoundsChanged()
		{
		}

		#endregion

		#region Visibility

		/// <summary>Phase mask of the visibility (<see cref="VisibleParam"/>).</summary>
		[TypeConverter(typeof(VisibleTypeConverter))]
		[Editor(typeof(UIVisibleTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public virtual int Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		public virtual VisibilityX Visibility
		{
			get { return new VisibilityX(Visible); }
			set { Visible = value == null ? VisibleParam.Always : value.Param; }
		}

		#endregion

		#region Tree

		[Browsable(false)]
		public Primitive Parent
		{
			get { return m_parent; }
			set { m_parent = value; }
		}

		/// <summary>The mimic the primitive stands on (itself for a mimic).</summary>
		[Browsable(false)]
		public Mnemoscheme Mnemoscheme
		{
			get
			{
				Primitive primitive = this;
				while (primitive.m_parent != null)
				{
					primitive = primitive.m_parent;
				}
				return primitive as Mnemoscheme ?? primitive.m_mnemoscheme;
			}
			set { m_mnemoscheme = value; }
		}

		/// <summary>Tells the mimic that a child was added to or removed from this container.</summary>
		protected void RaisePrimitivesChanged(CollectionChangeEventArgs e)
		{
			Mnemoscheme mnemoscheme = Mnemoscheme;
			if (mnemoscheme != null)
			{
				mnemoscheme.OnPrimitivesChanged(e);
			}
		}

		[Browsable(false)]
		public HostBase Host
		{
			get { Mnemoscheme mnemoscheme = Mnemoscheme; return mnemoscheme == null ? null : mnemoscheme.Host; }
		}

		/// <summary>True in the designer (or while the primitive stands on no host); the manager sets it on the
		/// mimic when it starts or stops a run, and the mimic hands it to every primitive.</summary>
		[Browsable(false)]
		public virtual bool DesignMode
		{
			get
			{
				if (m_designMode.HasValue)
				{
					return m_designMode.Value;
				}
				HostBase host = Host;
				return host == null || host.DesignMode;
			}
			set
			{
				m_designMode = value;
				PrimitiveCollection items = m_internalItems == null ? null : Items;
				if (items != null)
				{
					foreach (Primitive item in items)
					{
						item.DesignMode = value;
					}
				}
				OnDesignModeChanged();
			}
		}

		/// <summary>Called after the design mode has been set on the primitive and its items.</summary>
		protected virtual void OnDesignModeChanged()
		{
		}

		[Browsable(false)]
		public virtual bool IsContainer
		{
			get { return false; }
		}

		[Browsable(false)]
		public virtual bool IsChildenEditable
		{
			get { return IsContainer; }
		}

		/// <summary>Child primitives of a container.</summary>
		[Browsable(false)]
		public virtual PrimitiveCollection Items
		{
			get { return m_items ?? (m_items = new PrimitiveCollection(this, InternalItems)); }
		}

		/// <summary>The list the child primitives are kept in.</summary>
		protected virtual IList<Primitive> InternalItems
		{
			get { return m_internalItems ?? (m_internalItems = new List<Primitive>()); }
			set { m_internalItems = value; m_items = null; }
		}

		/// <summary>The child (or a child's child) named <paramref name="name"/>, or null.</summary>
		public Primitive GetPrimitive(string name)
		{
			foreach (Primitive item in Items)
			{
				if (item.Name == name)
				{
					return item;
				}
				IPrimitiveContainer container = item as IPrimitiveContainer;
				Primitive found = container == null ? null : container.GetPrimitive(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>The child (or a child's child) with the id <paramref name="id"/>, or null.</summary>
		public Primitive GetPrimitive(Guid id)
		{
			foreach (Primitive item in Items)
			{
				if (item.Id == id)
				{
					return item;
				}
				IPrimitiveContainer container = item as IPrimitiveContainer;
				Primitive found = container == null ? null : container.GetPrimitive(id);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Moves the child <paramref name="primitive"/> one step up or down in the drawing order.</summary>
		public void ChangeZOrder(Primitive primitive, ZOrderChanges change)
		{
			int index = Items.IndexOf(primitive);
			int newIndex;
			switch (change)
			{
				case ZOrderChanges.Forward: newIndex = index + 1; break;
				case ZOrderChanges.Backward: newIndex = index - 1; break;
				case ZOrderChanges.ToFront: newIndex = Items.Count - 1; break;
				default: newIndex = 0; break;
			}
			if (index < 0 || newIndex < 0 || newIndex >= Items.Count || newIndex == index)
			{
				return;
			}
			Items.Move(index, newIndex);
			Mnemoscheme mnemoscheme = Mnemoscheme;
			if (mnemoscheme != null)
			{
				mnemoscheme.OnPrimitiveZOrderChanged();
			}
		}

		#endregion

		#region Script client

		[Browsable(false)]
		public object OwnerObject
		{
			get { Mnemoscheme mnemoscheme = Mnemoscheme; return mnemoscheme == null ? null : mnemoscheme.MnemoschemeOwner; }
		}

		/// <summary>The primitive itself: its script and binders resolve from it.</summary>
		[Browsable(false)]
		public object Context
		{
			get { return this; }
		}

		/// <summary>Script module of the primitive (the one of the dynamic primitive or mimic it stands in).</summary>
		[Browsable(false)]
		public virtual ScriptModule ScriptModule
		{
			get { return m_parent == null ? null : m_parent.ScriptModule; }
		}

		/// <summary>The arguments of the primitive's script module (null without one).</summary>
		[Browsable(false)]
		public ArgumentEngine ArgumentEngine
		{
			get { ScriptModule module = ScriptModule; return module == null ? null : (ArgumentEngine) module.ArgumentEngine; }
		}

		/// <summary>Separates the names of a primitive path ("Owner.Primitive").</summary>
		public const string PathSeparator = ".";

		/// <summary>Adds the locators the primitive's arguments (and its children's) bind to, with the primitive as context.</summary>
		public virtual void GetLocators(Ralvatix.Tools.Binding.LocatorWithContextBag collection)
		{
			ArgumentEngine engine = ArgumentEngine;
			if (engine != null)
			{
				foreach (Argument argument in engine.Arguments)
				{
					if (argument.ObjectBinder != null && argument.ObjectBinder.Locator != null)
					{
						collection.Add(argument.ObjectBinder.Locator, this);
					}
				}
			}
			foreach (Primitive item in Items)
			{
				item.GetLocators(collection);
			}
		}

		/// <summary>Binds the argument bound to <paramref name="oldLocator"/> to <paramref name="newLocator"/> instead.</summary>
		public virtual bool ReplaceLocator(Ralvatix.Tools.Binding.Locator oldLocator, Ralvatix.Tools.Binding.Locator newLocator)
		{
			ArgumentEngine engine = ArgumentEngine;
			if (engine == null)
			{
				return false;
			}
			IArgumentCollection arguments = engine.Arguments;
			for (int i = 0; i < arguments.Count; i++)
			{
				Argument argument = arguments[i];
				if (argument.ObjectBinder != null && Equals(argument.ObjectBinder.Locator, oldLocator))
				{
					ArgumentBuilder builder = new ArgumentBuilder(argument);
					builder.ObjectBinder = Ralvatix.Tools.Binding.ObjectBinderBuilder.SetLocator(argument.ObjectBinder, newLocator);
					arguments[i] = builder.ToArgument();
					return true;
				}
			}
			return false;
		}

		/// <summary>Tells the listeners that the read-only state of the primitive changed.</summary>
		public void OnIsReadOnlyChanged()
		{
			if (IsReadOnlyChanged != null)
			{
				IsReadOnlyChanged(this, new PropertyChangedEventArgs("IsReadOnly"));
			}
		}

		[Browsable(false)]
		public bool NoScriptInvoke
		{
			get { return false; }
		}

		public string GetPath(PathType type)
		{
			if (type == PathType.Name)
			{
				return FullName;
			}
			Ralvatix.Tools.INamed namedOwner = OwnerObject as Ralvatix.Tools.INamed;
			return namedOwner == null ? FullName : namedOwner.FullName + "." + FullName;
		}

		public virtual object GetEventSourceInstance(string itemName)
		{
			return this;
		}

		public virtual void OnArgumentsChanged()
		{
		}

		public bool IsLibraryStatus()
		{
			return false;
		}

		[Browsable(false)]
		public virtual bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>True while the designer sizes the primitive keeping its proportions (Shift held).</summary>
		[Browsable(false)]
		public bool ProportionalScale { get; set; }

		public bool GetPropertyReadOnlyState(string propertyName)
		{
			return false;
		}

		#endregion

		#region Design and drawing

		[Browsable(false)]
		public virtual Icon Icon
		{
			get { return null; }
		}

		[Browsable(false)]
		public Manipulator Manipulator
		{
			get { return m_manipulator ?? (m_manipulator = CreateManipulator()); }
		}

		protected virtual Manipulator CreateManipulator()
		{
			return null;
		}

		#region Changes and undo

		/// <summary>Raised before a property of the primitive changes.</summary>
		public event EventHandler Changing;

		/// <summary>Called before a property changes (the primitive may refuse by throwing).</summary>
		protected virtual void OnPrimitiveChanging()
		{
			if (Changing != null)
			{
				Changing(this, EventArgs.Empty);
			}
		}

		protected void PropertyBeforeChange(string propertyName)
		{
			OnPropertyChanging(propertyName);
		}

		/// <summary>Raised after the primitive changed (the same moment as <see cref="Changed"/>).</summary>
		public event EventHandler PrimitiveChanged
		{
			add { Changed += value; }
			remove { Changed -= value; }
		}

		/// <summary>Raised before a property of the primitive gets its new value.</summary>
		public event PropertyChangedEventHandler PropertyChanging;

		/// <summary>Raised after a property of the primitive got its new value.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanging(string propertyName)
		{
			if (PropertyChanging != null)
			{
				PropertyChanging(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>Called after the property <paramref name="propertyName"/> got its new value.</summary>
		protected void PropertyAfterChange(string propertyName)
		{
			OnPropertyChanged(propertyName);
		}

		protected virtual void OnPropertyChanged(string PropertyName)
		{
			CacheBounds.Reset();
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
			}
		}

		/// <summary>The undo policy of the editor the mimic is open in.</summary>
		[Browsable(false)]
		public UndoPolicy UndoPolicy
		{
			get { return Ralvatix.Tools.UndoServices.UndoPolicy.Current; }
		}

		/// <summary>True when changes are recorded for undo: in the designer, with an active undo policy.</summary>
		public virtual bool CanUndo()
		{
			return Host != null && Host.DesignMode && UndoPolicy.CanUndo();
		}

		/// <summary>True while a group of changes is made and the outline is rebuilt once at the end.</summary>
		[Browsable(false)]
		public bool IsLockUpdate
		{
			get { return m_lockUpdate > 0; }
		}

		public void LockUpdate()
		{
			m_lockUpdate++;
		}

		public void UnlockUpdate()
		{
			if (m_lockUpdate > 0)
			{
				m_lockUpdate--;
			}
		}

		/// <summary>Sets a value through <paramref name="setProperty"/> as one undoable step named after <paramref name="propertyDisplayName"/>;
		/// the old value is restored under <paramref name="propertyName"/> on undo.</summary>
		protected void SetUndoHoldProperty<T>(string propertyName, string propertyDisplayName, T oldValue, T newValue, Action<T> setProperty)
		{
			if (Equals(oldValue, newValue))
			{
				return;
			}
			OnPrimitiveChanging();
			object transaction = null;
			if (CanUndo())
			{
				string undoName = string.Format(Ralvatix.GraphicEngine.Resources.Strings.UndoCommand_Primitive_Property, propertyDisplayName);
				transaction = UndoPolicy.BeginTransaction(new UndoCommands.SimplePrimitiveUndoCommand(undoName, this, propertyName, oldValue));
			}
			try
			{
				PropertyBeforeChange(propertyName);
				setProperty(newValue);
				PropertyAfterChange(propertyName);
			}
			catch
			{
				if (transaction != null)
				{
					UndoPolicy.RollbackTransaction(transaction);
				}
				throw;
			}
			finally
			{
				OnPrimitiveChanged();
			}
			if (transaction != null)
			{
				UndoPolicy.CommitTransaction(transaction);
			}
		}

		/// <summary>Sets a property's field as the primitive's properties do: asks, records undo, tells.</summary>
		protected void SetPrimitiveProperty<T>(string propertyName, ref T field, T value)
		{
			if (Equals(field, value))
			{
				return;
			}
			OnPrimitiveChanging();
			PropertyBeforeChange(propertyName);
			object transaction = null;
			if (CanUndo())
			{
				string undoName = string.Format(Ralvatix.GraphicEngine.Resources.Strings.UndoCommand_Primitive_Property, propertyName);
				transaction = UndoPolicy.BeginTransaction(new UndoCommands.SimplePrimitiveUndoCommand(undoName, this, propertyName, field));
			}
			field = value;
			PropertyAfterChange(propertyName);
			OnPrimitiveChanged();
			if (transaction != null)
			{
				UndoPolicy.CommitTransaction(transaction);
			}
		}

		#endregion

		#region Verbs

		/// <summary>The verbs the primitive offers in the designer (none by default).</summary>
		[Browsable(false)]
		public virtual PrimitiveVerbs Verbs
		{
			get { return null; }
		}

		/// <summary>Adds the verbs that apply at a point of the primitive to <paramref name="oList"/>.</summary>
		protected virtual void GetVerbByPointHelper(PointF ptLocal, ArrayList oList)
		{
		}

		public ArrayList GetVerbByPoint(PointF ptLocal)
		{
			ArrayList verbs = new ArrayList();
			GetVerbByPointHelper(ptLocal, verbs);
			return verbs;
		}

		public bool DoVerb(Guid id, PointF ptLocal, object tag)
		{
			PrimitiveVerbs verbs = Verbs;
			return verbs != null && verbs.DoVerb(id, ptLocal, tag);
		}

		#endregion

		#region Operator input at run time (the runtime handler raises these; a dynamic primitive hands them to its reactions)

		/// <summary>True when the primitive follows the mouse while the left button is held on it.</summary>
		[Browsable(false)]
		public virtual bool IsDragged
		{
			get { return false; }
		}

		public virtual void RaiseMouseLeftButtonDown(PointF ptHost)
		{
		}

		/// <summary>A left click that a remote client (web control) passes on to the primitive at runtime.</summary>
		public virtual void RaiseRemoteMouseLeftButtonDown(PointF ptHost)
		{
		}

		public virtual void RaiseMouseLeftButtonUp(PointF ptHost)
		{
		}

		public virtual void RaiseMouseRightButtonDown(PointF ptHost)
		{
		}

		public virtual void RaiseMouseRightButtonUp(PointF ptHost)
		{
		}

		public virtual void RaiseDoubleClickEvent(EventArgs e)
		{
		}

		public virtual void RaiseMouseEnterEvent(EventArgs e)
		{
		}

		public virtual void RaiseMouseLeaveEvent(EventArgs e)
		{
		}

		public virtual void RaiseDragBegin(EventArgs e)
		{
		}

		public virtual void RaiseDragging(DraggingEventArgs e)
		{
		}

		public virtual void RaiseDragStop(EventArgs e)
		{
		}

		public virtual void RaiseKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		public virtual void RaiseKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		#endregion

		/// <summary>Called when the mimic's blink phase changes.</summary>
		protected virtual void OnPhaseChanged()
		{
		}

		/// <summary>Raised when the mimic's blink phase changes.</summary>
		public event EventHandler PhaseChanged;

		internal void RaisePhaseChanged()
		{
			if (PhaseChanged != null)
			{
				PhaseChanged(this, EventArgs.Empty);
			}
			OnPhaseChanged();
		}

		/// <summary>Redraws the primitive on its host.</summary>
		public void Update()
		{
			HostBase host = Host;
			if (host != null)
			{
				host.Invalidate(GetBounds(true, true));
			}
		}

		/// <summary>Redraws the whole host the primitive stands on.</summary>
		public void RedrawAll()
		{
			HostBase host = Host;
			if (host != null)
			{
				host.Invalidate(RectangleF.Empty);
			}
		}

		/// <summary>Tells the mimic that the primitive changed (it is redrawn and saved).</summary>
		protected virtual void OnPrimitiveChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
			MarkDirty();
			Mnemoscheme mnemoscheme = Mnemoscheme;
			if (mnemoscheme != null)
			{
				mnemoscheme.OnPrimitiveChanged(this);
			}
		}

		public void MarkDirty()
		{
			Mnemoscheme mnemoscheme = Mnemoscheme;
			if (mnemoscheme != null)
			{
				mnemoscheme.IsDirty = true;
			}
		}

		public virtual void OnZoomChanged()
		{
		}

		protected virtual void OnHostChanging()
		{
		}

		protected virtual void OnHostChanged()
		{
		}

		internal void RaiseHostChanging()
		{
			OnHostChanging();
		}

		internal void RaiseHostChanged()
		{
			OnHostChanged();
		}

		protected internal virtual void InternalOnOpen()
		{
		}

		protected internal virtual void InternalOnClose()
		{
		}

		protected virtual void OnDraw(Graphics g, Region clipRegion)
		{
		}

		public virtual void Draw(Graphics g, Region clipRegion)
		{
			OnDraw(g, clipRegion);
		}

		protected virtual HitTestInfo HitTest(PointF localPoint)
		{
			return new RectangleF(0, 0, Width, Height).Contains(localPoint) ? new HitTestInfo(this) : HitTestInfo.Empty;
		}

		public HitTestInfo DoHitTest(PointF localPoint)
		{
			return HitTest(localPoint);
		}

		/// <summary>Hit test of a point in the mimic's coordinates.</summary>
		public HitTestInfo BaseHitTest(PointF point)
		{
			return HitTest(HostToLocal(point, true));
		}

		#endregion

		public virtual object Clone()
		{
			Primitive clone = (Primitive) MemberwiseClone();
			clone.m_parent = null;
			clone.m_manipulator = null;
			clone.m_cacheBounds = null;
			clone.m_items = null;
			clone.m_internalItems = null;
			clone.m_designMode = null;
			clone.m_mnemoscheme = null;
			clone.m_id = Guid.NewGuid();
			clone.PhaseChanged = null;
			clone.Changing = null;
			clone.NameChanged = null;
			clone.Changed = null;
			clone.IsReadOnlyChanged = null;
			if (m_internalItems != null)
			{
				foreach (Primitive item in m_internalItems)
				{
					clone.Items.Add((Primitive) item.Clone());
				}
			}
			return clone;
		}

		public virtual void AcceptVisitor(Visitor visitor)
		{
			ArrayList children = new ArrayList();
			if (visitor.IsGoChild())
			{
				if (IsContainer)
				{
					children.AddRange(Items);
				}
				children.Add(ScriptModule);
			}
			else
			{
				children.Add(Parent);
			}
			visitor.Visit(this, children.ToArray());
		}

		public virtual void Dispose()
		{
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Where a drag of a primitive at run time began and where the mouse is now.
	/// </summary>
	public class DraggingEventArgs : EventArgs
	{
		/// <summary>The primitive's location when the drag began.</summary>
		public PointF BeginDragPosition { get; set; }

		/// <summary>The pointer's offset from the primitive's origin when the drag began.</summary>
		public PointF Delta { get; set; }

		/// <summary>The pointer in the mimic's coordinates.</summary>
		public Point MousePosition { get; set; }
	}

	/// <summary>
	/// Children of a container primitive; adding sets the child's parent and tells the mimic.
	/// </summary>
	[Serializable]
	public class PrimitiveCollection : System.Collections.ObjectModel.Collection<Primitive>
	{
		[NonSerialized]
		private Primitive m_owner;

		public PrimitiveCollection(Primitive owner)
		{
			m_owner = owner;
		}

		/// <summary>A collection over the list a container keeps its children in.</summary>
		public PrimitiveCollection(Primitive owner, IList<Primitive> list)
			: base(list)
		{
			m_owner = owner;
		}

		internal void SetOwner(Primitive owner)
		{
			m_owner = owner;
			foreach (Primitive item in this)
			{
				item.Parent = owner;
			}
		}

		internal void Move(int oldIndex, int newIndex)
		{
			Primitive item = Items[oldIndex];
			Items.RemoveAt(oldIndex);
			Items.Insert(newIndex, item);
		}

		protected override void InsertItem(int index, Primitive item)
		{
			item.Parent = m_owner;
			base.InsertItem(index, item);
			OnChanged(CollectionChangeAction.Add, item);
		}

		protected override void RemoveItem(int index)
		{
			Primitive item = this[index];
			OnChanged(CollectionChangeAction.Remove, item);
			item.Parent = null;
			base.RemoveItem(index);
		}

		private void OnChanged(CollectionChangeAction action, Primitive item)
		{
			Mnemoscheme mnemoscheme = m_owner == null ? null : m_owner.Mnemoscheme;
			if (mnemoscheme != null)
			{
				mnemoscheme.OnPrimitivesChanged(new CollectionChangeEventArgs(action, item));
			}
		}
	}
}
