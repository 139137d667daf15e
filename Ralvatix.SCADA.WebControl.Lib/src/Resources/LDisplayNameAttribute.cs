using System;
using System.ComponentModel;

namespace Ralvatix.SCADA.WebControl.Lib.Resources
{
    /// <summary>
    /// Display name of an enum member, read from <see cref="Strings"/> by its key on first use.
    /// </summary>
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
                if (!m_localized)
                {
                    DisplayNameValue = Strings.ResourceManager.GetString(DisplayNameValue, Strings.Culture) ?? DisplayNameValue;
                    m_localized = true;
                }
                return DisplayNameValue;
            }
        }
    }
}
