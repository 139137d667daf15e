/*
 * Filters the properties a PenTrend exposes to a property grid, so that only those chosen by the
 * pen's current mode settings appear. GetProperties() takes the base descriptor's properties and
 * drops each one, by name, whose controlling setting on the wrapped pen does not select it. Names
 * without a case pass through unchanged. The overload that takes attributes does no name filtering
 * of its own. Because the pen's state is read on every call, the visible set follows whatever the
 * modes are at that moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
	/// <summary>
	/// The <see cref="CustomTypeDescriptor"/> that allows to hide/show <see cref="PenTrend"/> properties.
	/// </summary>
	public sealed class PenTrendCustomTypeDescriptor : CustomTypeDescriptor
    {
		/// <summary>
		/// The pen whose settings decide visibility. When it is null, both overloads return the
		/// base properties without filtering.
		/// </summary>
		private readonly PenTrend _instance;

        /// <summary>
		/// Constructor.
		/// </summary>
		public PenTrendCustomTypeDescriptor(PenTrend penTrend, ICustomTypeDescriptor typeDescriptor)
			: base(typeDescriptor)
		{
			_instance = penTrend;
		}

		/// <see cref="CustomTypeDescriptor.GetProperties()"/>
		public override PropertyDescriptorCollection GetProperties()
		{
            var props = base.GetProperties();

			if (_instance == null)
				return props;

            // Capacity is the full count because, at most, every property is kept.
            var propsList = new List<PropertyDescriptor>(props.Count);

            foreach (PropertyDescriptor prop in props)
            {
                // In each case, continue skips the property and break falls through to the Add
                // below.
                switch (prop.Name)
                {
                    // Example: with PenLoadMode set to Binding, PenLoadConst is skipped and
                    // PenLoadBinder is kept. With any other mode, both are hidden.
                    case "PenLoadConst": 
                        {
                            if (_instance.PenLoadMode != PenLoadMode.Constant)
                                continue;
                            break;
                        }
                    case "PenLoadBinder":
                        {
                            if (_instance.PenLoadMode != PenLoadMode.Binding)
                                continue;
                            break;
                        }
                    // All six name and unit properties first require UseVisibleName. When it is
                    // false they are hidden, whatever their own modes are.
                    case "VisibleNameMode":
                        {
                            if (!_instance.UseVisibleName)
                                continue;
                            break;
                        }
                    case "VisibleNameConst":
                        {
                            if (!_instance.UseVisibleName)
                                continue;
                            if (_instance.VisibleNameMode != ConstBindedValueMode.Constant)
                                continue;
                            break;
                        }
                    case "VisibleNameBinder":
                        {
                            if (!_instance.UseVisibleName)
                                continue;
                            if (_instance.VisibleNameMode != ConstBindedValueMode.Binding)
                                continue;
                            break;
                        }
                    case "UseUnitMode":
                        {
                            if (!_instance.UseVisibleName)
                                continue;
                            break;
                        }
                    // The unit value properties are chosen by UseUnitMode, in the same way the
                    // name properties are chosen by VisibleNameMode.
                    case "UnitConst":
                        {
                            if (!_instance.UseVisibleName)
                                continue;
                            if (_instance.UseUnitMode != ConstBindedValueMode.Constant)
                                continue;
                            break;
                        }
                    case "UnitBinder":
                        {
                            if (!_instance.UseVisibleName)
                                continue;
                            if (_instance.UseUnitMode != ConstBindedValueMode.Binding)
                                continue;
                            break;
                        }
                    // The two constant limits show only in Constant customization and the two
                    // attribute binders only in Attribute. Any other LimitModeCustomization value
                    // hides all four.
                    case "HiLimit":
                        {
                            if ((_instance.LimitModeCustomization != LimitModeCustomization.Constant))
                                continue;
                            break;
                        }
                    case "LoLimit":
                        {
                            if ((_instance.LimitModeCustomization != LimitModeCustomization.Constant))
                                continue;
                            break;
                        }
                    case "HiLimitBinderToAttribute":
                        {
                            if (_instance.LimitModeCustomization != LimitModeCustomization.Attribute) 
                                continue;
                            break;
                        }
                    case "LoLimitBinderToAttribute":
                        {
                            if (_instance.LimitModeCustomization != LimitModeCustomization.Attribute) 
                                continue;
                            break;
                        }
                    // Coefficient and CoefficientBind are mutually exclusive, selected by
                    // CoefficientBindMode.
                    case "Coefficient":
                        {
                            if (_instance.CoefficientBindMode != ConstBindedValueMode.Constant)
                                continue;
                            break;
                        }
                    case "CoefficientBind":
                        {
                            if (_instance.CoefficientBindMode != ConstBindedValueMode.Binding)
                                continue;
                            break;
                        }
                }

                propsList.Add(prop);
            }

			// A new collection is built on every call, so it reflects the pen's state at call
			// time.
			return new PropertyDescriptorCollection(propsList.ToArray());
		}

		/// <see cref="CustomTypeDescriptor.GetProperties(Attribute[])"/>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			if (_instance == null)
				return base.GetProperties(attributes);

			// The attributes argument is not used. The result is whatever TypeDescriptor reports
			// for the pen instance.
			return TypeDescriptor.GetProperties(_instance);
		}
	}
}
