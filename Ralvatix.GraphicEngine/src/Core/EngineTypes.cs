// Missing from the first commit: further engine types (verbs, locators and binders of primitives,
// the algorithms registry, the tree filter), written from their callers in 014.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using PathType = Ralvatix.Tools.Binding.PathType;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Verbs (designer commands) of a primitive.
	/// </summary>
	public class PrimitiveVerbs
	{
		private readonly Primitive m_owner;
		private readonly List<Verb> m_verbs = new List<Verb>();

		public PrimitiveVerbs(Primitive owner)
		{
			m_owner = owner;
		}

		public Primitive Owner
		{
			get { return m_owner; }
		}

		/// <summary>The verbs the owner offers.</summary>
		public List<Verb> Verbs
		{
			get { return m_verbs; }
		}

		/// <summary>Runs the verb <paramref name="id"/>; false when this owner has no such verb.</summary>
		public virtual bool DoVerb(Guid id, PointF localPoint, object tag)
		{
			return false;
		}
	}

	/// <summary>
	/// Edits a primitive's visibility in a drop-down <see cref="VisibleEditor"/>.
	/// </summary>
	public class UIVisibleTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			System.Windows.Forms.Design.IWindowsFormsEditorService service = provider == null ? null :
				(System.Windows.Forms.Design.IWindowsFormsEditorService) provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
			if (service == null)
			{
				return value;
			}
			VisibilityX visibility = value as VisibilityX;
			using (VisibleEditor editor = new VisibleEditor(this))
			{
				editor.Start(service, visibility != null ? visibility.Param : value);
				service.DropDownControl(editor);
				editor.End();
				return visibility != null ? (object) new VisibilityX(editor.Value) : editor.Value;
			}
		}
	}
}

namespace Ralvatix.GraphicEngine.PropertyWindow.TypeConverters
{
	/// <summary>
	/// Shows a hosted control by its type name.
	/// </summary>
	public class ControlTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return value == null ? string.Empty : value.GetType().Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

namespace Ralvatix.GraphicEngine.Design
{
	/// <summary>
	/// Which primitives <see cref="PrimitivesTreeSelected"/> shows.
	/// </summary>
	public class PrimitivesTreeSelectedFilter : UserControl
	{
		private readonly ComboBox m_filter = new ComboBox();
		private Mnemoscheme m_mnemoscheme;

		public event EventHandler FilterChanged;

		public PrimitivesTreeSelectedFilter()
		{
			m_filter.Dock = DockStyle.Fill;
			m_filter.TextChanged += delegate
			{
				if (FilterChanged != null)
				{
					FilterChanged(this, EventArgs.Empty);
				}
			};
			Controls.Add(m_filter);
			Height = m_filter.Height;
		}

		/// <summary>The filter meaning "every primitive".</summary>
		public string FilterAll
		{
			get { return string.Empty; }
		}

		/// <summary>Hint path of the bound object whose primitives are shown (<see cref="FilterAll"/>: all).</summary>
		public string Filter
		{
			get { return m_filter.Text; }
			set { m_filter.Text = value ?? string.Empty; }
		}

		public Mnemoscheme Mnemoscheme
		{
			get { return m_mnemoscheme; }
			set { m_mnemoscheme = value; Init(); }
		}

		/// <summary>Offers the hint paths of the objects the mimic's primitives are bound to.</summary>
		public void Init()
		{
			m_filter.Items.Clear();
			if (m_mnemoscheme == null)
			{
				return;
			}
			foreach (Primitive primitive in m_mnemoscheme.GetAllPrimitives())
			{
				ScriptModule module = primitive.ScriptModule;
				if (module == null || module.ArgumentEngine == null)
				{
					continue;
				}
				foreach (Ralvatix.Tools.Scripting.Arguments.Argument argument in module.ArgumentEngine.Arguments)
				{
					if (argument.ObjectBinder != null && argument.ObjectBinder.Locator != null)
					{
						string path = argument.ObjectBinder.Locator.GetHintPath(primitive.Context);
						if (!m_filter.Items.Contains(path))
						{
							m_filter.Items.Add(path);
						}
					}
				}
			}
		}
	}
}

namespace Ralvatix.GraphicEngine.Bindings
{
	/// <summary>
	/// Finds a primitive of a mimic by its path.
	/// </summary>
	[Serializable]
	public abstract class PrimitiveLocator : Locator
	{
		// Names from the mimic (absolute) or from the context primitive's container (relative), dot-separated.
		private string m_path = string.Empty;

		protected PrimitiveLocator(Primitive primitiveToLocate, PathType pathType)
			: base(pathType)
		{
		}

		protected PrimitiveLocator(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_path = info.GetString("Path");
		}

		protected PrimitiveLocator(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			m_path = deserializer.ReadString();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Path", m_path);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(m_path);
		}

		/// <summary>Dot-separated names of the primitive from its root.</summary>
		public string Path
		{
			get { return m_path; }
		}

		public override Type ValidContextType
		{
			get { return typeof(Primitive); }
		}

		public override bool Equals(object obj)
		{
			PrimitiveLocator other = obj as PrimitiveLocator;
			return other != null && other.GetType() == GetType() && other.PathType == PathType && other.m_path == m_path;
		}

		public override int GetHashCode()
		{
			return m_path.GetHashCode();
		}

		protected override void Initialize(object entityToLocate, object context, PathType pathType)
		{
			Primitive root = GetRoot((Primitive) context, pathType);
			m_path = GetPath((Primitive) entityToLocate, root);
			base.Initialize(entityToLocate, context, pathType);
		}

		protected override object FindAbsolute(object context)
		{
			return Find(GetRoot((Primitive) context, PathType.Absolute), m_path);
		}

		protected override object FindRelative(object context)
		{
			return Find(GetRoot((Primitive) context, PathType.Relative), m_path);
		}

		public static PathType GetPreferredPathType(Primitive primitive, object context)
		{
			return PathType.Absolute;
		}

		public static bool IsPathTypeSupported(Primitive primitive, object context, PathType pathType)
		{
			Primitive contextPrimitive = context as Primitive;
			return contextPrimitive != null && (pathType == PathType.Absolute ? contextPrimitive.Mnemoscheme != null : contextPrimitive.Parent != null);
		}

		private static Primitive GetRoot(Primitive context, PathType pathType)
		{
			if (pathType == PathType.Absolute)
			{
				return context.Mnemoscheme ?? context;
			}
			return context.Parent ?? context;
		}

		private static string GetPath(Primitive primitive, Primitive root)
		{
			string path = primitive.Name;
			for (Primitive parent = primitive.Parent; parent != null && parent != root; parent = parent.Parent)
			{
				path = parent.Name + "." + path;
			}
			return path;
		}

		private static Primitive Find(Primitive root, string path)
		{
			Primitive current = root;
			foreach (string name in path.Split('.'))
			{
				Primitive found = null;
				foreach (Primitive item in current.Items)
				{
					if (item.Name == name)
					{
						found = item;
						break;
					}
				}
				if (found == null)
				{
					return null;
				}
				current = found;
			}
			return current;
		}
	}

	/// <summary>
	/// Moves a bound value into a primitive's property.
	/// </summary>
	[Serializable]
	public class PrimitivePropertyBinder : ObjectBinder
	{
		public PrimitivePropertyBinder(PrimitivePropertyLocator locator, ExchangeStrategy exchangeStrategy)
			: base(locator, exchangeStrategy)
		{
		}

		protected PrimitivePropertyBinder(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>Registers the binder with the bind manager of the context's mimic.</summary>
		public override BoundValue ConnectToBindManager(object context)
		{
			return ((Primitive) context).Mnemoscheme.BindManager.RegisterBinder(this, context);
		}

		public override void DisconnectFromBindManager(object context)
		{
			((Primitive) context).Mnemoscheme.BindManager.UnregisterBinder(this);
		}
	}

	/// <summary>
	/// The bound value of one primitive property.
	/// </summary>
	public class PrimitivePropertyBoundValue : ObjectPropertyBoundValue
	{
		public PrimitivePropertyBoundValue(ObjectBinder binder, string propertyName, Primitive target)
			: base(binder, propertyName, target)
		{
		}
	}

	/// <summary>
	/// Builds a <see cref="PrimitivePropertyBinder"/> in the binder editor.
	/// </summary>
	public class PrimitivePropertyBinderBuilder : ObjectBinderBuilder
	{
		public PrimitivePropertyBinderBuilder(ObjectBinder binder)
			: base(binder)
		{
		}
	}
}

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// The algorithms plug-ins register; a property is animated when one of them supports its type.
	/// </summary>
	public static class AlgorithmsRegistry
	{
		private static readonly List<Algorithm> s_algorithms = new List<Algorithm>();

		public static void Register(Algorithm algorithm)
		{
			s_algorithms.Add(algorithm);
		}

		public static IList<Algorithm> Algorithms
		{
			get { return s_algorithms.AsReadOnly(); }
		}

		/// <summary>True when a registered algorithm supports values of <paramref name="type"/>.</summary>
		public static bool HasAlgorithms(Type type)
		{
			foreach (Algorithm algorithm in s_algorithms)
			{
				Guid[] ids = algorithm.QuerySupportedTypeIds();
				if (ids != null && Array.IndexOf(ids, type.GUID) >= 0)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// An algorithm whose code the user writes.
	/// </summary>
	[Serializable]
	public class AlgorithmUserScript : Algorithm
	{
		private string m_defaultName;

		public AlgorithmUserScript()
		{
		}

		protected AlgorithmUserScript(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override Algorithm CreateNew()
		{
			return new AlgorithmUserScript();
		}

		/// <summary>
		/// The name the script shows (its owner names it, e.g. after a pen).
		/// </summary>
		public override string DefaultName
		{
			get { return m_defaultName; }
		}

		public void SetDefaultName(string name)
		{
			m_defaultName = name;
		}

		/// <summary>Its editor saved the code: the owner (a reaction or animation) marks its mimic changed, as the input field's settings do.</summary>
		public override void OnAlgorithmChanged()
		{
			var dirtyState = Owner as Ralvatix.Tools.IDirtyState;
			if (dirtyState != null)
			{
				dirtyState.IsDirty = true;
			}
			base.OnAlgorithmChanged();
		}
	}
}
