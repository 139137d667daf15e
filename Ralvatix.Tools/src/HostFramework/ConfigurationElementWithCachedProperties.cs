/*
 * Caches the Properties collection from the base ConfigurationElement on first access. A
 * double-checked lock ensures all later reads return that same collection object.
 */
using System.Configuration;

namespace Ralvatix.Tools.HostFramework
{
    public abstract class ConfigurationElementWithCachedProperties : ConfigurationElement
    {
        private readonly object m_sync = new object();
        private ConfigurationPropertyCollection m_cachedProperties;

        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                if (m_cachedProperties == null)
                {
                    lock (m_sync)
                    {
                        if (m_cachedProperties == null)
                        {
                            m_cachedProperties = base.Properties;
                        }
                    }
                }

                return m_cachedProperties;
            }
        }
    }
}
