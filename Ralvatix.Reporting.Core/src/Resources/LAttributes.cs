/*
 * Attributes for property-grid metadata that replace the key given to their constructor with text
 * looked up through LR. Category localizes through the base class hook, while description and
 * display name look up their text on first read and keep the result.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace Ralvatix.Reporting.Core.Resources
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category) : base(category) { }

        /// <summary>
        /// CategoryAttribute calls this on the first read of Category; a null return keeps the
        /// category name that was passed in.
        /// </summary>
        protected override string GetLocalizedString(string name) => LR.GetString(name);
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Set after the first lookup, so the stored text, which is now translated, is not looked
        /// up again as a key.
        /// </summary>
        private bool m_localized;
        public LDescriptionAttribute(string description) : base(description) { }

        public override string Description
        {
            get
            {
                if (!m_localized)
                {
                    // The ?? keeps the key itself when LR returns null.
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Class)]
    [Serializable]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_localized;
        public LDisplayNameAttribute(string displayName) : base(displayName) { }

        public override string DisplayName
        {
            get
            {
                if (!m_localized)
                {
                    // Same lookup-once rule as the description attribute, with the key kept when
                    // LR returns null.
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }

                return DisplayNameValue;
            }
        }
    }
}
