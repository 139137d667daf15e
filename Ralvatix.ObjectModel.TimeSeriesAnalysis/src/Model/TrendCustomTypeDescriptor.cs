using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
	#region TrendCustomTypeDescriptor

	/// <summary>
	///   Trend Custom Type Descriptor
	/// </summary>
	public sealed class TrendCustomTypeDescriptor : CustomTypeDescriptor
	{
		private readonly Trend _instance;

		/// <summary>
		///   Create a Trend Custom Type Descriptor with its trend and type descriptor.
		/// </summary>
		/// <param name="trend">The trend.</param>
		/// <param name="typeDescriptor">The type descriptor.</param>
		public TrendCustomTypeDescriptor(Trend trend, ICustomTypeDescriptor typeDescriptor) : base(typeDescriptor)
		{
			_instance = trend;
		}

		/// <summary>
		///   Returns the properties for this instance.
		/// </summary>
		/// <returns>
		///   A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"></see> containing the property descriptions for this object.
		/// </returns>
		public override PropertyDescriptorCollection GetProperties()
		{
			// A descriptor built without a trend returns the unfiltered list.
			PropertyDescriptorCollection props = base.GetProperties();

			if (_instance == null) {
				return props;
			}

			List<PropertyDescriptor> newProps = new List<PropertyDescriptor>(props.Count);

			// remove some properties depending on the trend title mode
			foreach (PropertyDescriptor pd in props) {
				switch (pd.Name) {
					case "TrendTitleConst":
						// The constant title text is shown only in Constant mode.
						if (_instance.TrendTitleMode != TrendTitleMode.Constant) {
							continue;
						}
						break;
					case "TrendTitleColor":
					case "TrendTitleFont":
						// Color and font apply to Constant and Attribute titles and are hidden in
						// every other mode.
						if ((_instance.TrendTitleMode != TrendTitleMode.Constant) && (_instance.TrendTitleMode != TrendTitleMode.Attribute)) {
							continue;
						}
						break;
					case "TrendTitleBinderToAttribute":
						if (_instance.TrendTitleMode != TrendTitleMode.Attribute) {
							continue;
						}
						break;
				}

				// Properties not named above are always kept.
				newProps.Add(pd);
			}

			return new PropertyDescriptorCollection(newProps.ToArray());
		}

		/// <summary>
		///   Returns a collection of custom attributes for this instance of a component.
		/// </summary>
		/// <param name="attributes">An array of type <see cref="T:System.Attribute"></see> .</param>
		/// <returns>
		///   A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"></see> containing the property descriptions
		///   for the specified component.
		/// </returns>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			if (_instance == null) {
				return base.GetProperties(attributes);
			}

			// Ignores the attribute filter and re-queries through TypeDescriptor, which routes
			// back to the registered provider and so to the unfiltered GetProperties here.
			return TypeDescriptor.GetProperties(_instance);
		}
	}

	#endregion
}
