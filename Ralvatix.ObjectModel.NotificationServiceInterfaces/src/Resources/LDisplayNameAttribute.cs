/*
 * Display-name attribute that treats its constructor text as a resource key and translates it
 * lazily through LR.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Resources
{
    [Serializable, AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_localized;

        public LDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                // On the first read the value is swapped for its translation, falling back to the
                // key when none exists; m_localized stops later reads from looking it up again.
                if (!m_localized)
                {
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }
                return DisplayNameValue;
            }
        }
    }
}
