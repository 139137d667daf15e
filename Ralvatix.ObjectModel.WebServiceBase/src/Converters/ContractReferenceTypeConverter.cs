/*
 * Converts contract references between a contract's typed name and the native name that is stored.
 * ConvertFrom looks a contract up by name and returns its NativeName. ConvertTo searches the
 * contracts by NativeName and returns the matching Name. GetStandardValues lists native names, so
 * a picked value passes back through ConvertTo as its Name. An empty string, never null, is the
 * fallback whenever there is no descriptor or no match.
 */
#region Using directives

using Ralvatix.ObjectModel.WebServicesInterfaces;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

#endregion Using directives

namespace Ralvatix.ObjectModel.WebServiceBase.Converters {

    internal class ContractReferenceTypeConverter : BindingReferenceTypeConverter {

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {

            var l_name = value as string;

            var l_litleServiceDescriptor = GetServiceDescriptor(context);

            // An empty name, a non-string value or a missing descriptor skips the lookup. An
            // unknown name also falls through, and each of these cases gives string.Empty.
            if (!string.IsNullOrEmpty(l_name) && l_litleServiceDescriptor != null) {

                var l_littleContractDescriptor = l_litleServiceDescriptor.Contracts[l_name];

                if (l_littleContractDescriptor != null)
                    return l_littleContractDescriptor.NativeName;
            }

            return string.Empty;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {

            // The value must be a string or null, because any other type throws on this cast.
            var l_nme = (string)value;

            var l_litleServiceDescriptor = GetServiceDescriptor(context);


            // The stored string is a native name, so the contracts are searched by native name
            // here, while ConvertFrom looks them up by the typed name.
            if (destinationType == typeof(string) && l_litleServiceDescriptor != null) {

                // The == comparison is ordinal and case-sensitive. If several contracts share a
                // native name, the first one wins.
                var l_littleContractDescriptor = l_litleServiceDescriptor.Contracts.FirstOrDefault(item => item.NativeName == l_nme);

                if (l_littleContractDescriptor != null)
                    return l_littleContractDescriptor.Name;
            }

            // When there is no match, the stored value is returned as it is; with no contracts
            // the result is empty.
            if (l_litleServiceDescriptor != null && l_litleServiceDescriptor.Contracts.Count > 0)
                return l_nme ?? string.Empty;

            return string.Empty;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {

            var l_litleServiceDescriptor = GetServiceDescriptor(context);

            // With a descriptor, its contracts' native names are listed, and the list is empty
            // when it has no contracts. Without a descriptor a single empty entry is offered
            // instead.
            if (l_litleServiceDescriptor != null)
                return new TypeConverter.StandardValuesCollection((from item in l_litleServiceDescriptor.Contracts select item.NativeName).ToList());

            return new TypeConverter.StandardValuesCollection(new List<string> { string.Empty });
        }
    }
}
