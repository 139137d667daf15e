using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;

namespace Ralvatix.Clients.OPCDAClient.Resources
{
    /// <summary>
    /// Может использоваться для локализации текста, отображаемого в атрибутах (например, свойства).
    /// </summary>
    [Serializable]
    [AttributeUsage(
           AttributeTargets.Class
           | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Set after the first lookup so the key is not looked up again.
        /// </summary>
        private bool m_localized;

        /// <summary>
        /// Инициализация экземпляра данным отображаемым имененем. 
        /// В текущей реализации производится попытка загрузить значение строкового ресурса,
        /// псевдоним которого равен переданному методу. 
        /// Само значение переданного названия при этом игнорируется.
        /// </summary>
        /// <param name="displayName">Псвдоним ресурса.</param>
        public LDisplayNameAttribute(String displayName): base(displayName)
        {
        }

        /// <exclude/>
        public override string DisplayName
        {
            get
            {
                if (!m_localized)
                {
                    // The key is replaced by the resource text; a missing resource keeps the
                    // given text.
                    this.DisplayNameValue = LR.GetString(this.DisplayNameValue) ?? this.DisplayNameValue;
                    m_localized = true;
                }
                return this.DisplayNameValue;
            }
        }
    }
}
