/*
 * Collects, as constants, the string keys and integer request codes used when exchanging settings,
 * queries and responses with the RALVATIX2000 connector. Both sides look values up by these exact
 * strings, so their spelling and case must not change, including forms such as
 * VarAttributeChoosen. Because they are const, their values are copied into any assembly that uses
 * them at compile time. Changing a value therefore has no effect on such an assembly until it is
 * rebuilt.
 */
namespace Ralvatix.TDS.Tools
{
    /// <summary>
    /// Key and element names exchanged with the RALVATIX2000 connector; the strings are part of the
    /// protocol and must match the other side exactly.
    /// </summary>
    public class RALVATIX2000Dict
    {
        /// <summary>
        /// Element names for the message envelope, tables, variables and variable attributes.
        /// </summary>
        public const string Settings = "Settings";
        public const string Query = "Query";
        public const string Response = "Response";
        public const string Table = "Table";
        public const string Tables = "Tables";
        public const string RALVATIX2000AllVariables = "RALVATIX2000AllVariables";
        public const string TableID = "TableID";
        public const string TableName = "TableName";
        public const string allAttributeNames = "allAttributeNames";
        public const string attr = "attr";
        public const string SystemNameCheck = "SystemNameCheck";
        public const string Variable = "Variable";
        public const string Variables = "Variables";
        public const string VariableID = "VariableID";
        public const string VariableName = "VariableName";
        public const string VariableUserName = "VariableUserName";
        public const string VarAttribute = "VarAttribute";
        public const string VarAttributeName = "VarAttributeName";
        public const string VarAttributeID = "VarAttributeID";
        public const string VarAttributeValueType = "VarAttributeValueType";
        public const string VarAttributeChoosen = "VarAttributeChoosen";
        /// <summary>
        /// The trailing blank after the semicolon is outside the string; the value is exactly
        /// "Period".
        /// </summary>
        public const string Period = "Period"; 
        public const string VarNameAttributes = "VarNameAttributes";
        public const string VarNameAttribute = "VarNameAttribute";
        public const string VarUNameAttributes = "VarUNameAttributes";
        public const string VarUNameAttribute = "VarUNameAttribute";

        /// <summary>
        /// Keys for connection settings, connection and name-check results, error reports, and name
        /// or user-name parts.
        /// </summary>
        public const string ID = "ID";
        public const string ComputerName = "ComputerName";
        public const string ConnectorName = "ConnectorName";
        public const string SystemName = "SystemName";
        public const string IPaddress = "IPaddress";
        public const string Port = "Port";
        public const string ConnectionString = "ConnectionString";
        public const string isConnectionOK = "isConnectionOK";
        public const string isSystemNameOK = "isSystemNameOK";
        public const string ReconnectingPeriod = "ReconnectingPeriod";
        public const string NumbersOfReconnecting = "NumbersOfReconnecting";
        public const string TryPeriod = "TryPeriod";
        public const string Name = "Name";
        public const string UName = "UName";
        public const string recordID = "recordID";
        public const string DefaultAttributes = "DefaultAttributes";
        public const string DefaultAttribute = "DefaultAttribute";
        public const string Error = "Error";
        public const string Code = "Code";
        public const string NPrefix = "NPrefix";
        public const string NPostfix = "NPostfix";
        public const string UNPrefix = "UNPrefix";
        public const string UNPostfix = "UNPostfix";

        /// <summary>
        /// Request codes from 1 to 4, all distinct, so a receiver can switch on them without
        /// ambiguity.
        /// </summary>
        public const int GetRALVATIX2000AllVariablesList = 1;
        public const int GetRALVATIX2000AllAttributesList = 2;
        public const int GetRALVATIX2000TableVariablesList = 3;
        public const int TestConnection = 4;
    }
}
