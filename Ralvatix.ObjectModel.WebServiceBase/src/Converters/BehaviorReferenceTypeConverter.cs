/*
 * Converts between a behavior's name and its Guid id for property editing, using the default
 * behavior as the fallback in both directions. ConvertFrom turns a name into an id and ConvertTo
 * turns an id back into a name, both through the service descriptor taken from the context.
 * GetStandardValues offers the default id first, followed by the id of every behavior in that
 * descriptor.
 */
#region Using directives

using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServicesInterfaces;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

#endregion Using directives

namespace Ralvatix.ObjectModel.WebServiceBase.Converters {

    internal class BehaviorReferenceTypeConverter : BindingReferenceTypeConverter {

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {

            var l_name = value as string;

            var l_serviceDescriptor = GetServiceDescriptor(context);

            Guid l_id = DefaultBehaviorDescriptor.DefaultId;

            // The default name is matched ignoring case under the current culture and is never
            // looked up. It goes straight to DefaultId, as do an empty name, a non-string value or
            // a missing descriptor.
            if (!string.IsNullOrEmpty(l_name) && !l_name.Equals(DefaultBehaviorDescriptor.DefaultName, StringComparison.CurrentCultureIgnoreCase) && l_serviceDescriptor != null) {

                var behavior = l_serviceDescriptor.Behaviors[l_name];

                // A name that the collection does not resolve also leaves the default id rather
                // than failing.
                if (behavior != null)
                    l_id = behavior.Id;
            }

            return l_id;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {

            // The value must be a boxed Guid, because the unboxing cast throws for null or for any
            // other type.
            var l_id = (Guid)value;

            string l_name = DefaultBehaviorDescriptor.DefaultName;

            // For any destination type other than string no lookup is made and the default name is
            // returned.
            if (destinationType == typeof(string)) {

                var l_serviceDescriptor = GetServiceDescriptor(context);

                if (l_serviceDescriptor != null) {

                    var behavior = l_serviceDescriptor.Behaviors[l_id];

                    // An id the collection does not resolve keeps the default name.
                    if (behavior != null)
                        l_name = behavior.Name;
                }
            }
            return l_name;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {

            // The default id is added before the descriptor is checked, so it is offered even when
            // no descriptor is available.
            var standardValues = new List<Guid> { DefaultBehaviorDescriptor.DefaultId };

            var serviceDescriptor = GetServiceDescriptor(context);

            if (serviceDescriptor != null) {

                standardValues.AddRange(from item in serviceDescriptor.Behaviors select item.Id);
            }

            return new StandardValuesCollection(standardValues);
        }
    }
}
