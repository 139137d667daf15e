/*
 * Category attribute whose text is treated as a resource key. CategoryAttribute passes it to
 * GetLocalizedString, which returns the LR string lookup, or null when the key is missing.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Resources
{
    [Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category) : base(category)
        {
        }

        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }
}
