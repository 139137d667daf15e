/*
 * Builds the property list for a multi-selection. When the wrapped entity is an ICollection, the
 * filter is applied to each non-null element's properties, and each one is wrapped with that
 * element as its owner. The results are merged and sorted by SortIndexAttribute. A non-collection
 * entity uses the base strategy, and there is no default property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	public class PropertiesStrategyBaseForObjectCollecton : PropertiesStrategyBase
	{
		#region Methods

		public override PropertyDescriptor DefaultProperty
		{
			get
			{
				// Several objects have no common default property, so none is reported.
				return null;
			}
		}

		public override PropertyDescriptorCollection GetFilteredProperties(Attribute[] filter)
		{
			if (m_owner.m_editingEntity == null)
			{
				return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			}

			var list = new List<PropertyDescriptor>(10);
			var editingEntities = m_owner.m_editingEntity as ICollection;

			if (editingEntities != null)
			{
				foreach (object obj in editingEntities)
				{
					if (obj != null)
					{
						PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(obj, filter);
						if (collection != null)
						{
							foreach (PropertyDescriptor propertyInfo in collection)
							{
								object owner = obj;

								// Unwrapping here makes GetPropertyOwner on the wrapper hand back
								// the inner object rather than a nested wrapper.
								IObjectWrapper wrapper = owner as IObjectWrapper;
								if (wrapper != null)
								{
									owner = wrapper.Unwrap;
								}

								// This overload takes read-only state from the owning wrapper's
								// IsReadOnly, so every element's properties share that flag.
								list.Add(CreatePropertyDescriptorWrapper(propertyInfo, owner));
							}
						}
					}
				}

				list.Sort(new PropertiesSortComparer());
				return new PropertyDescriptorCollection(list.ToArray());
			}
			return base.GetFilteredProperties(filter);
		}

		#endregion
	}
}
