/*
 * Applies the same UniqueMemberAttribute exclusion as the single-object strategy, on top of the
 * object-collection base strategy.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    public class ExcludeUniquePropertiesStrategyForObjectCollecton : PropertiesStrategyBaseForObjectCollecton
    {
        public override PropertyDescriptorCollection GetFilteredProperties(Attribute[] filter)
        {
            var result = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            PropertyDescriptorCollection properties = base.GetFilteredProperties(filter);
            foreach (PropertyDescriptor pd in properties)
            {
                // Any property marked unique is left out, so it is not offered when several
                // objects are shown together.
                if (pd.Attributes[typeof (UniqueMemberAttribute)] == null)
                {
                    result.Add(pd);
                }
            }

            return result;
        }
    }
}
