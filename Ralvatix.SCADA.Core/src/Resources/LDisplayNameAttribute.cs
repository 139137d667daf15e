/*
 * Gives a class, property, field or event a localized display name: on the first read, the key
 * passed in is replaced by its LR text.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace Ralvatix.SCADA.Core.Resources
{
    /// <summary>
    /// Localized DsiplayNameAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayName">Localization key</param>
        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        public override String DisplayName
        {
            get
            {
                // The flag limits the lookup to one pass, so the translated name is never looked
                // up again as a key.
                if (!m_localized)
                {
                    // When LR gives null, the key itself is shown.
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }

                return DisplayNameValue;
            }
        }

        private bool m_localized;
    }
}
