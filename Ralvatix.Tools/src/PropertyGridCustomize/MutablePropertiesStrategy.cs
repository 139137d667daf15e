using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Strategy, describes workflow, when properties are known beforehand. 
	/// </summary>
	public class MutablePropertiesStrategy : PropertiesStrategyBase
	{
		/// <summary>
		/// Takes a snapshot of the base property list; it is repeated whenever EditingEntity is
		/// replaced.
		/// </summary>
		protected internal override void InitProperties()
		{
			var initProperties = base.GetFilteredProperties(null);

			// initialize properties only using base class implementation
			this.Properties.Clear();

			foreach (PropertyDescriptor info in initProperties)
			{
				this.Properties.Add(info);
			}
		}

		/// <summary>
		/// Gets a filtered properties collection.
		/// </summary>
		/// <param name="filter">Filter, id of properties to return.</param>
		/// <returns>Filtered properties collection.</returns>
		public override PropertyDescriptorCollection GetFilteredProperties(Attribute[] filter)
		{
			// Returns the same collection whatever the filter, so attribute filters such as
			// browsable flags are not applied after the snapshot.
			return m_properties;
		}

		readonly PropertyDescriptorCollection m_properties = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

		public PropertyDescriptorCollection Properties
		{
			get
			{
				return m_properties;
			}
		}
	}
}
