/*
 * Description attribute whose constructor text is a resource key, translated through LR the first
 * time it is read.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Resources
{
    [Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        private bool m_localized;

        public LDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description
        {
            get
            {
                // Runs once per instance: the key is replaced by its translation, or kept when the
                // lookup returns null. Later reads return the stored value.
                if (!m_localized)
                {
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }
}
