/*
 * Gives a property, field or event a localized description: on the first read, the key passed in
 * is replaced by its LR text.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace Ralvatix.SCADA.Core.Resources
{
    /// <summary>
    /// Localized DescriptionAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    sealed class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="description">Localization key</param>
        public LDescriptionAttribute(string description)
            : base(description)
        {
        }

        public override String Description
        {
            get
            {
                // The flag limits the lookup to one pass; a second pass would use the translated
                // text as a key.
                if (!m_localized)
                {
                    // When LR gives null, the key stays as the description.
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }

                return base.Description;
            }
        }

        private bool m_localized;
    }
}
