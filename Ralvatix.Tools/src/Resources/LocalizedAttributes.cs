/*
 * Three property-grid attributes whose constructor argument is a key into the LR string table
 * rather than the text shown. The category attribute plugs into CategoryAttribute's own
 * localization hook. The description and display-name attributes override their getters instead:
 * on the first read they look the key up, keep the key itself when no string is found, and set a
 * flag so the lookup happens only once per attribute instance.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace Ralvatix.Tools.Resources
{
    /// <summary>
    /// Локализованный CategoryAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
		/// <summary>
		/// Создает экземпляр
		/// </summary>
        public LCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this with the constructor argument; a null result leaves the key
        /// as the category shown.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }

    /// <summary>
    /// Локализованный DescriptionAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
		/// <summary>
		/// Создает экземпляр
		/// </summary>
        public LDescriptionAttribute(string description)
            : base(description)
        {
        }

		private bool m_localized = false;

        public override string Description
        {
            get
            {
                if (!m_localized)
                {
                    // The stored key is overwritten with its translation. Without the flag, a
                    // later read would use the translation itself as a lookup key.
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }

    /// <summary>
    /// Локализованный DisplayNameAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
		/// <summary>
		/// Создает экземпляр
		/// </summary>
        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

		private bool m_localized = false;

        public override string DisplayName
        {
            get
            {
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
