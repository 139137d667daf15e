/*
 * Holds one argument of a library function, input or output, and turns its numeric type code into
 * the C# text fragments the wrapper generator writes. Name is the unique identifier used in
 * generated code, Description is the argument's own name from the metadata, and ValueType selects
 * each fragment through a switch. In each switch, a code that is not listed falls back to object,
 * or to null for the default value. A bool argument travels as sbyte: it is converted to sbyte
 * before being packed into a variant and converted back with System.Convert.ToBoolean after the
 * call.
 */
using KLLIBRARIANLib;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.KrugolSupport
{
    internal class KrugolFunctionArgument
    {
        #region Constants

        private const ushort KL_TYPE_I2 = 2;
        private const ushort KL_TYPE_I4 = 3;
        private const ushort KL_TYPE_R4 = 4;
        private const ushort KL_TYPE_R8 = 5;
        private const ushort KL_TYPE_STR = 8;
        private const ushort KL_TYPE_BOOL = 11;
        private const ushort KL_TYPE_UI2 = 16;

        #endregion

        #region Constructors

        /// <summary>
        /// Separate constructors accept input and return metadata, which arrive through different
        /// interfaces; both keep the metadata name as Description and use the given name in code.
        /// </summary>
        public KrugolFunctionArgument(string name, IKLFuncArg info)
        {
            Name = name;
            ValueType = info.Type;
            Description = info.Name;
        }

        public KrugolFunctionArgument(string name, IKLFuncRet info)
        {
            Name = name;
            ValueType = info.Type;
            Description = info.Name;
        }

        #endregion
        
        #region Properties

        public string Name { get; private set; }

        public string Description { get; private set; }

        public ushort ValueType { get; private set; }

        #endregion

        #region System methods

        public override int GetHashCode()
        {
            int result = ValueType.GetHashCode();

            if (Name != null)
                result ^= Name.GetHashCode();

            if (Description != null)
                result ^= Description.GetHashCode();

            return result;
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// Returns a statement that assigns the type's default, for example "count = 0;" for the
        /// int code; unlisted codes assign null.
        /// </summary>
        public string SetDefaultValueString()
        {
            switch (ValueType)
            {
                case KL_TYPE_BOOL:
                    return Name + " = false;";
                case KL_TYPE_I2:
                    return Name + " = 0;";
                case KL_TYPE_R4:
                    return Name + " = 0;";
                case KL_TYPE_STR:
                    return Name + " = string.Empty;";
                case KL_TYPE_UI2:
                    return Name + " = short.MinValue;";
                case KL_TYPE_I4:
                    return Name + " = 0;";
                case KL_TYPE_R8:
                    return Name + " = 0;";
                default:
                    return Name + " = null;";
            }
        }

        /// <summary>
        /// Type used to cast the variant read back after the call; it differs from the parameter
        /// type only for bool, which is read as sbyte.
        /// </summary>
        public string ValueTypeToString()
        {
            switch (ValueType)
            {
                case KL_TYPE_BOOL:
                    return "sbyte";
                case KL_TYPE_I2:
                    return "short";
                case KL_TYPE_R4:
                    return "float";
                case KL_TYPE_STR:
                    return "string";
                case KL_TYPE_UI2:
                    return "short";
                case KL_TYPE_I4:
                    return "int";
                case KL_TYPE_R8:
                    return "double";
                default:
                    return "object";
            }
        }

        public string ValueTypeToStringForParameter()
        {
            switch (ValueType)
            {
                case KL_TYPE_BOOL:
                    return "bool";
                case KL_TYPE_I2:
                    return "short";
                case KL_TYPE_R4:
                    return "float";
                case KL_TYPE_STR:
                    return "string";
                case KL_TYPE_UI2:
                    return "short";
                case KL_TYPE_I4:
                    return "int";
                case KL_TYPE_R8:
                    return "double";
                default:
                    return "object";
            }
        }

        /// <summary>
        /// Expression that supplies the value for the outgoing variant; only bool is converted, to
        /// sbyte.
        /// </summary>
        public string LocalInputValueConverted()
        {
            switch (ValueType)
            {
                case KL_TYPE_BOOL:
                    return "System.Convert.ToSByte(" + Name + ")";
                default:
                    return Name;
            }
        }

        /// <summary>
        /// Method placed before the cast when an output is read back; the empty string for other
        /// types leaves a plain parenthesized cast.
        /// </summary>
        public string ConversionMethod()
        {
            switch (ValueType)
            {
                case KL_TYPE_BOOL:
                    return "System.Convert.ToBoolean";
            }

            return string.Empty;
        }
        #endregion
    }
}
