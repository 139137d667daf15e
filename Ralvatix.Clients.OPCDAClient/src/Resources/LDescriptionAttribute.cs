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
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Ensures the lookup happens only once, on the first read.
        /// </summary>
        private Boolean m_localized;

        /// <summary>
        /// Инициализация экземпляра данным описанием. 
        /// В текущей реализации производится попытка загрузить значение строкового ресурса,
        /// псевдоним которого равен переданному методу. 
        /// Само значение переданного описания при этом игнорируется.
        /// </summary>
        /// <param name="description">Псвдоним ресурса.</param>
        public LDescriptionAttribute(String description): base(description)
        {
        }

        /// <exclude/>
        public override String Description
        {
            get
            {
                // The stored key is replaced by the looked-up text, so a missing resource keeps
                // the given text.
                if (!m_localized)
                {
                    // Not synchronized; two threads reading at the same time may both look it up.
                    this.DescriptionValue = LR.GetString(this.DescriptionValue) ?? this.DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }
}
