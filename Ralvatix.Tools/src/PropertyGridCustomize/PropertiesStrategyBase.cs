using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Strategy of describing of visibility of custom type properties.
	/// </summary>
	public class PropertiesStrategyBase 
	{
		#region Fields

		/// <summary>
		/// Set by the wrapper constructor before InitProperties; members that use it fail before
		/// that.
		/// </summary>
		internal CustomTypeDescriptorWrapper m_owner;
		#endregion

		#region Methods

		/// <summary>
		/// Initializes properties.
		/// </summary>
		protected internal virtual void InitProperties()
		{
		}
		public CustomTypeDescriptorWrapper Owner
		{
			get { return m_owner; }
		}

		public virtual PropertyDescriptor DefaultProperty
		{
			get
			{
				PropertyDescriptor info = TypeDescriptor.GetDefaultProperty(m_owner.m_editingEntity);
				if (info == null)
				{
					return null;
				}
				// The default property is wrapped with the wrapper's read-only flag like every
				// other property.
				return CreatePropertyDescriptorWrapper(info);
			}
		}

		/// <summary>
		/// Gets a filtered properties collection
		/// </summary>
		/// <param name="filter">Filter, id of properties to return</param>
		/// <returns>Filtered properties collection</returns>
		public virtual PropertyDescriptorCollection GetFilteredProperties(Attribute[] filter)
		{
			if (m_owner.m_editingEntity == null)
			{
				return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			}

			PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(m_owner.m_editingEntity, filter);
			PropertyDescriptor[] propertyArray = new PropertyDescriptor[collection.Count];

			for (int i = 0; i < propertyArray.Length; i++)
			{
				propertyArray[i] = CreatePropertyDescriptorWrapper(collection[i]);
			}

			// Array.Sort is not stable, so properties with equal indexes, including all unmarked
			// ones at 0, may appear in any order.
			Array.Sort(propertyArray, new PropertiesSortComparer());
			var result = new PropertyDescriptorCollection(propertyArray);

			return result;
		}

		/// <summary>
		/// Creates wrapper of custom attributes
		/// </summary>
		/// <param name="property">PropertyInfo to wrap</param>				
		/// <returns>Object of the property wrapper type</returns>
		public PropertyDescriptorWrapper CreatePropertyDescriptorWrapper(PropertyDescriptor property)
		{
			return CreatePropertyDescriptorWrapper(property, m_owner.m_editingEntity, m_owner.IsReadOnly, null);
		}

		/// <summary>
		/// Creates wrapper of custom attributes
		/// </summary>
		/// <param name="property">PropertyInfo to wrap</param>
		/// <param name="owner">Owner</param>
		/// <returns>Object of the property wrapper type</returns>
		public PropertyDescriptorWrapper CreatePropertyDescriptorWrapper(PropertyDescriptor property, object owner)
		{
			return CreatePropertyDescriptorWrapper(property, owner, m_owner.IsReadOnly, null);
		}

		/// <summary>
		/// Creates wrapper of custom attributes
		/// </summary>
		/// <param name="property">PropertyInfo to wrap</param>
		/// <param name="owner">Owner</param>
		/// <param name="isReadOnly">Flag, whether wrapper should be read-only</param>
		/// <returns>Object of the property wrapper type</returns>
		public PropertyDescriptorWrapper CreatePropertyDescriptorWrapper(PropertyDescriptor property, object owner, bool isReadOnly)
		{
			return CreatePropertyDescriptorWrapper(property, owner, isReadOnly, null);
		}

		/// <summary>
		/// Creates wrapper of custom attributes
		/// </summary>
		/// <param name="property">PropertyInfo to wrap</param>
		/// <param name="owner">Owner</param>
		/// <param name="isReadOnly">Flag, whether wrapper should be read-only</param>
		/// <param name="attributes">Property attributes</param>
		/// <returns>Object of the property wrapper type</returns>
		public virtual PropertyDescriptorWrapper CreatePropertyDescriptorWrapper(PropertyDescriptor property, object owner, bool isReadOnly, Attribute[] attributes)
		{
			// Override this to substitute a derived descriptor type for every property the
			// strategy creates.
			return new PropertyDescriptorWrapper(property, owner, isReadOnly, attributes);
		}

		#endregion
	}
}
