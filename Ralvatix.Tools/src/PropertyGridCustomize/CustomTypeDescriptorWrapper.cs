using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Wrapper of custom attributes
	/// </summary>
	public class CustomTypeDescriptorWrapper : ICustomTypeDescriptor, IObjectWrapper
	{
		#region Fields

		/// <summary>
		/// Internal so the strategies can read the entity directly; replacing it through
		/// EditingEntity also reinitialises properties.
		/// </summary>
		internal object m_editingEntity;
		private readonly bool m_IsReadOnly;

		private readonly PropertiesStrategyBase m_propertiesStrategy;
		private readonly EventsStrategyBase m_eventsStrategy;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapper"/> class.
		/// </summary>
		public CustomTypeDescriptorWrapper() :
			this(null, false, new PropertiesStrategyBase(), new EventsStrategyBase())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		public CustomTypeDescriptorWrapper(object editingEntity) :
			this(editingEntity, editingEntity is IReadOnlyState ? ((IReadOnlyState)editingEntity).IsReadOnly : false,
			new PropertiesStrategyBase(), new EventsStrategyBase())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		/// <param name="isReadOnly">Indicates whether the underlying object is ready-only.</param>
		public CustomTypeDescriptorWrapper(object editingEntity, bool isReadOnly) :
			this(editingEntity, isReadOnly, new PropertiesStrategyBase(), new EventsStrategyBase())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		/// <param name="isReadOnly">Indicates whether the underlying object is ready-only.</param>
		/// <param name="propertiesStrategy">Strategy, describes how a base type properties will be shown.</param>
		public CustomTypeDescriptorWrapper(object editingEntity, bool isReadOnly, PropertiesStrategyBase propertiesStrategy) :
			this(editingEntity, isReadOnly, propertiesStrategy, new EventsStrategyBase())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		/// <param name="isReadOnly">Indicates whether the underlying object is ready-only.</param>
		/// <param name="propertiesStrategy">Strategy, describes how a base type properties will be shown.</param>
		/// <param name="eventsStrategy">Strategy, describes how a base type events will be shown.</param>
		public CustomTypeDescriptorWrapper(object editingEntity, bool isReadOnly, PropertiesStrategyBase propertiesStrategy, EventsStrategyBase eventsStrategy)
		{
			// The entity and read-only flag must be set before the strategies initialise, because
			// InitProperties and InitEvents may read them through the owner.
			m_editingEntity = editingEntity;
			m_IsReadOnly = isReadOnly;

			// A null strategy falls back to the base one, so the strategy fields are never null
			// after construction.
			if (propertiesStrategy != null)
			{
				m_propertiesStrategy = propertiesStrategy;
			}
			else
			{
				m_propertiesStrategy = new PropertiesStrategyBase();
			}

			// The owner link is set before InitProperties because the strategy reads the entity
			// through it.
			m_propertiesStrategy.m_owner = this;
			m_propertiesStrategy.InitProperties();

			if (eventsStrategy != null)
			{
				m_eventsStrategy = eventsStrategy;
			}
			else
			{
				m_eventsStrategy = new EventsStrategyBase();
			}

			// The owner link is set before InitEvents for the same reason.
			m_eventsStrategy.m_owner = this;
			m_eventsStrategy.InitEvents();
		}

		#endregion

		#region ICustomTypeDescriptor Members

		/// <summary>
		/// A null entity gives an empty attribute collection instead of passing null to
		/// TypeDescriptor.
		/// </summary>
		public virtual AttributeCollection GetAttributes()
		{
			if (m_editingEntity != null)
			{
				return TypeDescriptor.GetAttributes(m_editingEntity);
			}
			return new AttributeCollection(new Attribute[0]);
		}

		public virtual string GetClassName()
		{
			if (m_editingEntity != null)
			{
				return TypeDescriptor.GetClassName(m_editingEntity);
			}
			return string.Empty;
		}

		public virtual string GetComponentName()
		{
			if (m_editingEntity != null)
			{
				return TypeDescriptor.GetComponentName(m_editingEntity);
			}
			return string.Empty;
		}

		public virtual TypeConverter GetConverter()
		{
			if (m_editingEntity != null)
			{
				return TypeDescriptor.GetConverter(m_editingEntity);
			}
			return null;
		}

		public virtual EventDescriptor GetDefaultEvent()
		{
			return m_eventsStrategy.DefaultEvent;
		}

		public virtual PropertyDescriptor GetDefaultProperty()
		{
			return m_propertiesStrategy.DefaultProperty;
		}

		public virtual object GetEditor(Type editorBaseType)
		{
			if (m_editingEntity != null)
			{
				return TypeDescriptor.GetEditor(m_editingEntity, editorBaseType);
			}
			return null;
		}

		public virtual EventDescriptorCollection GetEvents()
		{
			return GetEvents(null);
		}

		public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return m_eventsStrategy.GetFilteredEvents(attributes);
		}

		public virtual PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(null);
		}

		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return m_propertiesStrategy.GetFilteredProperties(attributes);
		}

		/// <summary>
		/// Wrapped descriptors carry the exact object they edit, which for a collection is one
		/// item; other descriptors fall back to the whole entity.
		/// </summary>
		public virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			var wrapper = pd as PropertyDescriptorWrapper;

			if (wrapper != null)
			{
				return wrapper.Owner;
			}
			return m_editingEntity;
		}

		#endregion

		#region IObjectWrapper Members

		/// <summary>
		/// Follows nested wrappers until it reaches a non-wrapper object. A wrapper chain that
		/// points back to itself would loop forever.
		/// </summary>
		public virtual object Unwrap
		{
			get
			{
				object result = m_editingEntity;

				while (result is IObjectWrapper)
				{
					result = ((IObjectWrapper)result).Unwrap;
				}

				return result;
			}
		}

		#endregion

		#region Members

		public bool IsReadOnly
		{
			get
			{
				return m_IsReadOnly;
			}
		}

		protected object EditingEntity
		{
			get
			{
				return m_editingEntity;
			}
			// Only properties are rebuilt on a new entity; events prepared by InitEvents stay as
			// they were.
			set
			{
				m_editingEntity = value;
				m_propertiesStrategy.InitProperties();
			}
		}

		protected PropertiesStrategyBase PropertiesStrategy
		{
			get { return m_propertiesStrategy; }
		}

		protected EventsStrategyBase EventsStrategy
		{
			get { return m_eventsStrategy; }
		}

		/// <summary>
		/// Neither factory is called by the constructors, which create their defaults directly.
		/// </summary>
		protected virtual PropertiesStrategyBase CreatePropertiesStrategyBase()
		{
			return new PropertiesStrategyBase();
		}

		protected virtual EventsStrategyBase CreateEventsStrategyBase()
		{
			return new EventsStrategyBase();
		}

		#endregion
	}
}
