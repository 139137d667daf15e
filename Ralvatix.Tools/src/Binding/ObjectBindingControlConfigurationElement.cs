/*
 * Holds the saved layout of an object-editing control as a configuration element: a Guid
 * identifying the control and two splitter positions. Each is read and written through the base
 * indexer under the same name its ConfigurationProperty attribute declares, so the attribute name
 * and the indexer key must stay equal.
 */
using System;
using System.Configuration;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Описывает элемент конфигурации с сохраненным
    /// состоянием контрола для редактирования свойств объектов.
    /// </summary>
    public class ObjectBindingControlConfigurationElement : ConfigurationElementWithCachedProperties
    {
        /// <summary>
        /// Идентификатор контрола.
        /// </summary>
        [ConfigurationProperty("controlID")]
        public Guid ControlId
        {
            get
            {
                // The indexer returns object, and the cast unboxes it, so it only succeeds when
                // the stored value is a Guid.
                return (Guid)this["controlID"];
            }
            set
            {
                this["controlID"] = value;
            }
        }

        /// <summary>
        /// Положение разделителя главного разделителя.
        /// </summary>
        [ConfigurationProperty("mainSplitterDistance")]
        public int MainSplitterDistance
        {
            get
            {
                // The key here and in the setter must match the attribute name above, or get and
                // set address a different property.
                return (int)this["mainSplitterDistance"];
            }
            set
            {
                this["mainSplitterDistance"] = value;
            }
        }

        /// <summary>
        /// Положение вторичного разделителя.
        /// </summary>
        [ConfigurationProperty("secondarySplitterDistance")]
        public int SecondarySplitterDistance
        {
            get
            {
                return (int)this["secondarySplitterDistance"];
            }
            set
            {
                this["secondarySplitterDistance"] = value;
            }
        }
    }
}
