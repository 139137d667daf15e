/*
 * Maps between OPC item type codes, attribute value type codes and display names held in
 * resources. Converting to attribute codes widens unsigned types to a larger signed code. The
 * reverse mapping returns only signed or plain types, so a round trip does not always give back
 * the starting type. Names from GetNames turn into types through GetTypeId, and types turn back
 * into names through GetDisplayName.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Helper class for OPCItemType.
    /// </summary>
    public static class OPCItemTypeHelper
    {
        #region Methods

        /// <summary>
        /// Gets the attribute value type id.
        /// </summary>
        /// <param name="typeId">The type id.</param>
        /// <returns>Attribute type code</returns>
        public static Ralvatix.Tools.AttributeValue.TypeCode GetAttributeValueTypeId(OPCItemType typeId)
        {
            // Each unsigned type maps to the next wider signed code so that its whole range fits:
            // UByte to Int16, UInt16 to Int32, UInt32 to Int64. Any value not listed, including
            // Empty, gives Undefined.
            switch (typeId)
            {
                case OPCItemType.Int16:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int16;
                case OPCItemType.Int32:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int32;
                case OPCItemType.Single:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Single;
                case OPCItemType.Double:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Double;
                case OPCItemType.Date:
                    return Ralvatix.Tools.AttributeValue.TypeCode.DateTime;
                case OPCItemType.String:
                    return Ralvatix.Tools.AttributeValue.TypeCode.String;
                case OPCItemType.Bool:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Boolean;
                case OPCItemType.Byte:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Byte;
                case OPCItemType.UByte:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int16;
                case OPCItemType.UInt16:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int32;
                case OPCItemType.UInt32:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int64;
                case OPCItemType.Int64:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int64;
                case OPCItemType.UInt64:
                    // UInt64 has no wider code in this switch, so it shares Int64 with UInt32 and
                    // Int64.
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int64;
                default:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Undefined;
            }
        }

        /// <summary>
        /// Gets the type id from attribute value type id.
        /// </summary>
        /// <param name="typeId">The type id.</param>
        /// <returns>OPC item type</returns>
        public static OPCItemType GetTypeIdFromAttributeValueTypeId(Ralvatix.Tools.AttributeValue.TypeCode typeId)
        {
            // Only signed or plain types come back: UInt32, converted above to Int64, returns here
            // as Int64, and UByte returns as Int16. Codes not listed, including Undefined, yield
            // Empty.
            switch (typeId)
            {
                case Ralvatix.Tools.AttributeValue.TypeCode.Int16:
                    return OPCItemType.Int16;
                case Ralvatix.Tools.AttributeValue.TypeCode.Int32:
                    return OPCItemType.Int32;
                case Ralvatix.Tools.AttributeValue.TypeCode.Single:
                    return OPCItemType.Single;
                case Ralvatix.Tools.AttributeValue.TypeCode.Double:
                    return OPCItemType.Double;
                case Ralvatix.Tools.AttributeValue.TypeCode.DateTime:
                    return OPCItemType.Date;
                case Ralvatix.Tools.AttributeValue.TypeCode.String:
                    return OPCItemType.String;
                case Ralvatix.Tools.AttributeValue.TypeCode.Boolean:
                    return OPCItemType.Bool;
                case Ralvatix.Tools.AttributeValue.TypeCode.Byte:
                    return OPCItemType.Byte;
                case Ralvatix.Tools.AttributeValue.TypeCode.Int64:
                    return OPCItemType.Int64;
                default:
                    return OPCItemType.Empty;
            }
        }

        /// <summary>
        /// Gets type id by the specified string.
        /// </summary>
        /// <param name="type">Type name.</param>
        /// <returns>Type id.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "To much if-es")]
        public static OPCItemType GetTypeId(string type)
        {
            // A null name is rejected by Constraints.CheckNotNull before any comparison takes
            // place.
            Constraints.CheckNotNull(type, "type");

            // Each check uses string.Equals, an ordinal, case-sensitive comparison against the
            // resource text. The first match in this order wins, and the resource named Float maps
            // to Single.
            if (type.Equals(Resources.Strings.Int16)) return OPCItemType.Int16;
            if (type.Equals(Resources.Strings.Int32)) return OPCItemType.Int32;
            if (type.Equals(Resources.Strings.Float)) return OPCItemType.Single;
            if (type.Equals(Resources.Strings.Double)) return OPCItemType.Double;
            if (type.Equals(Resources.Strings.Date)) return OPCItemType.Date;
            if (type.Equals(Resources.Strings.String)) return OPCItemType.String;
            if (type.Equals(Resources.Strings.Bool)) return OPCItemType.Bool;
            if (type.Equals(Resources.Strings.Byte)) return OPCItemType.Byte;
            if (type.Equals(Resources.Strings.UByte)) return OPCItemType.UByte;
            if (type.Equals(Resources.Strings.UInt16)) return OPCItemType.UInt16;
            if (type.Equals(Resources.Strings.UInt32)) return OPCItemType.UInt32;
            if (type.Equals(Resources.Strings.Int64)) return OPCItemType.Int64;
            if (type.Equals(Resources.Strings.UInt64)) return OPCItemType.UInt64;

            // Unknown names return Empty, and so does the Canonical name that GetNames lists
            // first.
            return OPCItemType.Empty;
        }

        #endregion

        #region

        /// <summary>
        /// Получить имена типов.
        /// Get type names.
        /// </summary>
        /// <returns>Массив строк со значениями типов.
        /// Array of strings.</returns>
        public static string[] GetNames()
        {
            // Canonical comes first, followed by the type names. GetTypeId matches every name in
            // this array except Canonical.
            return new string[] { 
                Resources.Strings.Canonical, Resources.Strings.Byte, Resources.Strings.UByte, 
                Resources.Strings.UInt16, Resources.Strings.Int16, Resources.Strings.Int32, Resources.Strings.UInt32, 
                Resources.Strings.Int64, Resources.Strings.UInt64, Resources.Strings.Float, Resources.Strings.Double, 
                Resources.Strings.Bool, Resources.Strings.Date, 
                Resources.Strings.String };
        }

        /// <summary>
        /// Получить отображаемое имя для данного типа.
        /// Get display name for specified type.
        /// </summary>
        /// <param name="typeId">Type id.</param>
        /// <returns>Значение, которое идет в списки.
        /// Value for lists.</returns>
        public static object GetDisplayName(OPCItemType typeId)
        {
            // Returned as object, although every branch gives a string. Types without a name of
            // their own, such as Empty, fall back to the Canonical name, which GetTypeId turns
            // back into Empty.
            switch (typeId)
            {
                case OPCItemType.Int16:
                    return Resources.Strings.Int16;
                case OPCItemType.Int32:
                    return Resources.Strings.Int32;
                case OPCItemType.Single:
                    return Resources.Strings.Float;
                case OPCItemType.Double:
                    return Resources.Strings.Double;
                case OPCItemType.Date:
                    return Resources.Strings.Date;
                case OPCItemType.String:
                    return Resources.Strings.String;
                case OPCItemType.Bool:
                    return Resources.Strings.Bool;
                case OPCItemType.Byte:
                    return Resources.Strings.Byte;
                case OPCItemType.UByte:
                    return Resources.Strings.UByte;
                case OPCItemType.UInt16:
                    return Resources.Strings.UInt16;
                case OPCItemType.UInt32:
                    return Resources.Strings.UInt32;
                case OPCItemType.Int64:
                    return Resources.Strings.Int64;
                case OPCItemType.UInt64:
                    return Resources.Strings.UInt64;
                default:
                    return Resources.Strings.Canonical;
            }
        }
        #endregion
    }
}
