/*
 * Defines designer attributes whose category, description or display name is a resource key,
 * translated to display text through LR.GetString.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources
{
    [AttributeUsage(AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Property)]
    [Serializable]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category) : base(category)
        {
        }

        /// <summary>
        /// The base CategoryAttribute calls this with the category key and uses the text it
        /// returns.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }

    [AttributeUsage(AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Property)]
    [Serializable]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        private bool m_localized;

        public override string Description
        {
            get
            {
                // The lookup runs only once. If the key has no resource, the key itself stays as
                // the description, and the flag stops any further lookups.
                if (!this.m_localized)
                {
                    base.DescriptionValue = LR.GetString(base.DescriptionValue) ?? base.DescriptionValue;
                    this.m_localized = true;
                }
                return base.Description;
            }
        }

        public LDescriptionAttribute(string description) : base(description)
        {
        }
    }


    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Property | AttributeTargets.Class)]
    [Serializable]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_localized;

        public override string DisplayName
        {
            get
            {
                // Uses the same one-time lookup as LDescriptionAttribute: the key is replaced by
                // its resource text, or kept when no resource exists.
                if (!m_localized)
                {
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }
                return DisplayNameValue;
            }
        }

        public LDisplayNameAttribute(string displayName) : base(displayName)
        {
        }
    }
}
