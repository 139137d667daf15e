/*
 * Holds a provider type and a connection string as a pair. The two-argument constructor rejects
 * null or empty values through Constraints, while the parameterless one starts both fields as
 * empty strings.
 */
using System;
using Ralvatix.TDS.Tools;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools
{
    public class ConnectionInfo
    {
        private string _providerType;
        private string _connectionString;

        public string ProviderType
        {
            get
            {
                return _providerType;
            }
            set
            {
                // A null or empty value is ignored, so once the property is set it can't be
                // cleared back to empty. An unchanged value is skipped as well.
                if (!string.IsNullOrEmpty(value) && !value.Equals(_providerType))
                {
                    _providerType = value;
                }
            }
        }

        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && !value.Equals(_connectionString))
                {
                    _connectionString = value;
                }
            }
        }

        
        public ConnectionInfo(string providerType, string connectionString)
        {
            Constraints.CheckNotNullOrEmpty(providerType, "providerType");
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");

            _providerType = providerType;
            _connectionString = connectionString;
        }

        /// <summary>
        /// This constructor is the only way to get empty fields. The setters can fill them later
        /// but never reset them.
        /// </summary>
        public ConnectionInfo()
        {
            _providerType = string.Empty;
            _connectionString = string.Empty;
        }
    }
}
