/*
 * Defines two parameter styles for data providers: Named (0) and Positioned (1).
 */
using System.Data.OracleClient;

namespace Ralvatix.ObjectModel.SQLConnector.DataAccess
{
    /// <exclude/>
    public enum ProviderParametersType
    {
        Named = 0,
        Positioned = 1
    }
}
