/*
 * Attributes for properties, fields, events and, for display names, classes, whose stored text is
 * used as a key into LR.GetString. Each swaps the key for the looked-up text the first time the
 * framework reads the value, and keeps that result for later reads. A null lookup leaves the key
 * itself as the shown text.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.SCADA.RuntimeClient.Resources
{
    [Serializable()]
    [AttributeUsage(AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event)]
    sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category) : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this on the first read of Category and caches the result;
        /// returning null makes it keep the key as the category.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }

    [Serializable()]
    [AttributeUsage(AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event)]
    sealed class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Set after the first lookup, so later reads don't feed the already translated text back
        /// in as a key.
        /// </summary>
        private bool m_localized;

        public LDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description
        {
            get
            {
                if (!m_localized)
                {
                    this.DescriptionValue = LR.GetString(this.DescriptionValue) ?? this.DescriptionValue;
                    m_localized = true;
                }

                return base.Description;
            }
        }
    }

    [Serializable()]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event)]
    sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_localized;

        public LDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                if (!m_localized)
                {
                    // Same once-only swap as the description, with the key kept when the lookup
                    // returns null.
                    this.DisplayNameValue = LR.GetString(this.DisplayNameValue) ?? this.DisplayNameValue;
                    m_localized = true;
                }

                return this.DisplayNameValue;
            }
        }
    }
}
