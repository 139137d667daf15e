/*
 * Static, process-wide map from a service type to one helper object. The first registration for a
 * type wins, and lookups return null when none exists.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel
{
    public class HistoricalServicesRegistrator
    {
        private static readonly IDictionary<Type, object> m_helpers =
            new Dictionary<Type, object>();

        public static void Register(Type serviceType, object service)
        {
            // Later registrations for the same type are silently ignored.
            if (!m_helpers.ContainsKey(serviceType))
                m_helpers[serviceType] = service;
        }

        public static object GetHistoricalServiceHelper(Type serviceType)
        {
            object val;
            m_helpers.TryGetValue(serviceType, out val);
            return val;
        }
    }
}
