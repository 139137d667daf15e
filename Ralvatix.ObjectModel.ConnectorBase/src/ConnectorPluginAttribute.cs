/*
 * Assembly-level marker naming the IConnectorFactory type a plugin provides; AssemblyInitializer
 * creates one factory per attribute, and an assembly may carry several.
 */
using System;

namespace Ralvatix.ObjectModel.ConnectorBase
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
    public class ConnectorPluginAttribute : Attribute
    {
        public ConnectorPluginAttribute(String factoryType)
        {
            m_factoryType = factoryType;
        }

        public String FactoryType
        {
            get { return m_factoryType; }
        }

        #region fields

        private readonly String m_factoryType;

        #endregion
    }
}
