/*
 * Provides category, description and display-name attributes for property grids whose constructor
 * text is a resource key, resolved through LR.GetString against the Strings table the first time
 * the text is read. Description and display name keep the key itself when no resource matches it.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.SCADA.Runtime.Resources
{
    [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this once, on the first read of Category, and keeps the given
        /// category text when the result is null, as it is for a missing key.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }

    [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        private bool m_localized;

        public LDescriptionAttribute(string description)
            : base(description)
        {
        }

        public override string Description
        {
            get
            {
                // Runs once per attribute instance: the key is swapped for its resource text, or
                // kept when the lookup returns null, and the flag stops the translated text from
                // later being looked up as a key itself.
                if (!m_localized)
                {
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }

                return base.Description;
            }
        }
    }

    [Serializable, AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_localized;

        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                // Same once-only swap as the description attribute: the key becomes its resource
                // text, or stays as it is when no resource matches.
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
