using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Wrapper of custom attributes, that can behaves as a multiselect object.
	/// </summary>
	public class CustomTypeDescriptorWrapperForObjectCollection : CustomTypeDescriptorWrapper
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapperForObjectCollection"/> class.
		/// </summary>
		public CustomTypeDescriptorWrapperForObjectCollection() :
			this(null, false, new PropertiesStrategyBaseForObjectCollecton(), new EventsStrategyBaseForObjectCollecton())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapperForObjectCollection"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		public CustomTypeDescriptorWrapperForObjectCollection(object editingEntity) :
			this(editingEntity, editingEntity is IReadOnlyState ? ((IReadOnlyState)editingEntity).IsReadOnly : false,
			new PropertiesStrategyBaseForObjectCollecton(), new EventsStrategyBaseForObjectCollecton())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapperForObjectCollection"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		/// <param name="isReadOnly">Indicates whether the underlying object is ready-only.</param>
		public CustomTypeDescriptorWrapperForObjectCollection(object editingEntity, bool isReadOnly) :
			this(editingEntity, isReadOnly, new PropertiesStrategyBaseForObjectCollecton(), new EventsStrategyBaseForObjectCollecton())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapperForObjectCollection"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		/// <param name="isReadOnly">Indicates whether the underlying object is ready-only.</param>
		/// <param name="propertiesStrategy">Strategy, describes how a base type properties will be shown.</param>
		public CustomTypeDescriptorWrapperForObjectCollection(object editingEntity, bool isReadOnly, PropertiesStrategyBase propertiesStrategy) :
			this(editingEntity, isReadOnly, propertiesStrategy, new EventsStrategyBaseForObjectCollecton())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapperForObjectCollection"/> class.
		/// </summary>
		/// <param name="editingEntity">Underlying object.</param>
		/// <param name="isReadOnly">Indicates whether the underlying object is ready-only.</param>
		/// <param name="propertiesStrategy">Strategy, describes how a base type properties will be shown.</param>
		/// <param name="eventsStrategy">Strategy, describes how a base type events will be shown.</param>
		public CustomTypeDescriptorWrapperForObjectCollection(object editingEntity,
			bool isReadOnly, PropertiesStrategyBase propertiesStrategy, EventsStrategyBase eventsStrategy)
			: base(editingEntity, isReadOnly, propertiesStrategy, eventsStrategy)
		{
		}

		#endregion

		#region ICustomTypeDescriptor implementation

		/// <summary>
		/// When the wrapped entity is a collection, the attributes of every non-null item are
		/// merged into one flat list, so an attribute type present on several items appears once
		/// per item. A non-collection entity is passed straight to TypeDescriptor.
		/// </summary>
		public override AttributeCollection GetAttributes()
		{
			List<Attribute> attrs = new List<Attribute>(10);
			ICollection editingEntities = m_editingEntity as ICollection;

			// A string is an ICollection only if it implements it, so ordinary single objects fall
			// through to the final return.
			if (editingEntities != null)
			{
				foreach (object obj in editingEntities)
				{
					if (obj != null)
					{
						AttributeCollection collection = TypeDescriptor.GetAttributes(obj);
						if (collection != null)
						{
							foreach (Attribute attribute in collection)
							{
								attrs.Add(attribute);
							}
						}
					}
				}
				// An empty collection yields an empty AttributeCollection rather than the
				// attributes of the collection object itself.
				return new AttributeCollection(attrs.ToArray());
			}
			return TypeDescriptor.GetAttributes(m_editingEntity);
		}

		/// <summary>
		/// Returning empty text keeps the grid from showing a name that belongs to just one of the
		/// selected items.
		/// </summary>
		public override string GetClassName()
		{
			// class name could not be shown, as we do not know, what type of exactly object
			// corresponds this class
			return string.Empty;
		}

		public override string GetComponentName()
		{
			// component name could not be shown, as we do not know, what type of exactly object
			// corresponds this class
			return string.Empty;
		}

		/// <summary>
		/// With no converter the grid cannot collapse the selection into one text value; each
		/// property is edited through its own descriptor instead.
		/// </summary>
		public override TypeConverter GetConverter()
		{
			// converter  could not be defined, as we do not know, what type of exactly object
			// corresponds this class
			return null;
		}

		public override object GetEditor(Type editorBaseType)
		{
			// editor  could not be defined, as we do not know, what type of exactly object
			// corresponds this class
			return null;
		}

		#endregion
	}
}
