/*
 * Makes the property grid show only the coefficient property that matches a pen's binding mode.
 * The provider wraps the TypeDescriptor provider that was current for TrendPenProperties when it
 * was constructed. For TrendPenProperties instances, it wraps that provider's descriptor in
 * TrendPenPropertiesCustomTypeDescriptor, which filters the property list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;

namespace Ralvatix.ObjectModel.HistoricalService
{
    public class TrendPenPropertiesTypeDescriptionProvider : TypeDescriptionProvider
    {
        private readonly TypeDescriptionProvider _provider;

        public TrendPenPropertiesTypeDescriptionProvider()
        {
            // Captured once at construction. Requests for other types, or with a null instance, go
            // straight to this provider.
            _provider = TypeDescriptor.GetProvider(typeof(TrendPenProperties));
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, Object instance)
        {
            if (!(instance is TrendPenProperties))
            {
                return _provider.GetTypeDescriptor(objectType, instance);
            }

            ICustomTypeDescriptor descriptor = new TrendPenPropertiesCustomTypeDescriptor(instance as TrendPenProperties, _provider.GetTypeDescriptor(objectType, instance));
            return descriptor;
        }
    }

    public sealed class TrendPenPropertiesCustomTypeDescriptor : CustomTypeDescriptor
    {
        private readonly TrendPenProperties _instance;

        public TrendPenPropertiesCustomTypeDescriptor(TrendPenProperties  properties, ICustomTypeDescriptor typeDescriptor) : base(typeDescriptor)
        {
            _instance = properties;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection chprops = base.GetProperties();
            // Without an instance there is no mode to check, so the full list is returned.
            if (_instance == null)
            {
                return chprops;
            }

            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>(chprops.Count);
            foreach (PropertyDescriptor property in chprops)
            {
                switch (property.Name)
                {
                    // Coefficient is kept only in Constant mode, and CoefficientBinding only in
                    // Binding mode. In Binding mode, for example, Coefficient is dropped and
                    // CoefficientBinding is shown. Any other mode hides both.
                    case "Coefficient":
                        if (_instance.CoefficientBindingMode != CoefficientBindedValueMode.Constant)
                        {
                            continue;
                        }
                        propertyDescriptors.Add(property);
                        break;
                    case "CoefficientBinding":
                        if (_instance.CoefficientBindingMode != CoefficientBindedValueMode.Binding)
                        {
                            continue;
                        }
                        propertyDescriptors.Add(property);
                        break;
                    default:
                        propertyDescriptors.Add(property);
                        break;
                }
            }

            return new PropertyDescriptorCollection(propertyDescriptors.ToArray());
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (_instance == null)
            {
                return base.GetProperties(attributes);
            }

            // The attribute filter is not applied when there is an instance; its properties come
            // from TypeDescriptor.GetProperties for that object.
            return TypeDescriptor.GetProperties(_instance);
        }
    }
}
