/*
 * Static registry that maps descriptor types to proxy types and creates proxies by reflection.
 * RegisterProxy stores two links: from descriptor type to descriptor-proxy type, and from
 * descriptor-proxy type to data-source-proxy type. Because of this, GetDataSourceProxy finds a
 * type only when it is given an instance of a registered descriptor-proxy type. Both getters
 * return null for types that are not registered.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.Server
{
    public static class DataSourceProxyRegistrator
    {
        public static DataSourceDescriptor GetDataSourceDescriptorProxy(DataSourceDescriptor dataSourceDescriptor)
        {
            Type proxyType;
            s_dataSourceDescriptorProxy.TryGetValue(dataSourceDescriptor.GetType(), out proxyType);
            
            if (proxyType != null)
            {
                // The proxy type needs a public constructor that takes just the descriptor;
                // otherwise Activator.CreateInstance throws MissingMethodException.
                var proxy = (DataSourceDescriptor) Activator.CreateInstance(proxyType, dataSourceDescriptor );
                return proxy;
            }
            
            return null;
        }

        public static DataSource GetDataSourceProxy(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            Type proxyType;
            s_dataSourceProxy.TryGetValue(dataSourceDescriptor.GetType(), out proxyType);
            
            var paramsTypes = new Object[] { dataSourceDescriptor, dataRuntimeProvider};
            
            if (proxyType != null)
            {
                // Arguments are passed positionally, so the proxy type needs a public constructor
                // taking the descriptor and then the runtime provider.
                var proxy = (DataSource) Activator.CreateInstance(proxyType, paramsTypes);
                return proxy;
            }

            return null;
        }

        public static void RegisterProxy(Type dataSourceDescriptor, Type dataSourceDescriptorProxy, Type dataSourceProxy)
        {
            // Registering the same descriptor type again overwrites the earlier entry.
            s_dataSourceDescriptorProxy[dataSourceDescriptor] = dataSourceDescriptorProxy;
            s_dataSourceProxy[dataSourceDescriptorProxy] = dataSourceProxy;
        }

        private readonly static IDictionary<Type, Type> s_dataSourceProxy = new Dictionary<Type, Type>();
        private readonly static IDictionary<Type, Type> s_dataSourceDescriptorProxy = new Dictionary<Type, Type>();

    }
}
