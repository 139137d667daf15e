/*
 * Works out which attribute value type a binder's target has by building an AttributeValue from a
 * sample value: an empty string for string targets, or a default instance for value types.
 * Reference types other than string, a null binder, a null locator or a null located type all
 * leave the result Undefined.
 */
using System;

using Ralvatix ;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;

using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    public static class BindersHelper
    {
        public static AttributeValue.TypeCode GetTypeCodeByObjectBinder(ObjectBinder binder, object context)
        {
            AttributeValue result = new AttributeValue(AttributeValue.TypeCode.Undefined);

            if (binder != null && binder.Locator != null)
            {
                Type valueType = binder.Locator.GetObjectType(context);
                if (valueType != null)
                {
                    if (valueType == typeof(String))
                    {
                        result = new AttributeValue(String.Empty);
                    }
                    else if (valueType.IsValueType)
                    {
                        // A failure while creating the default instance is rethrown with the
                        // binding error message, and the original exception is kept as the inner
                        // exception.
                        try
                        {
                            result = new AttributeValue(Activator.CreateInstance(valueType));
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(Strings.ReceivingValueTypeFromBindingError, ex);
                        }
                    }
                } // else result - correct
            }

            return result.ValueType;
        }
    }
}
