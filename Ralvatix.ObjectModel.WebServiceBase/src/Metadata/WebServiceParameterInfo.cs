using System.Reflection;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Position, direction and type name of one method parameter, or of the return value when
    /// Position is negative.
    /// </summary>
    public class WebServiceParameterInfo
    {
        #region ==[ Construction ]=========================================
        public WebServiceParameterInfo(ParameterInfo param)
        {
            Constraints.CheckNotNull(param, "param");

            // For a ref or out parameter this yields e.g. "System.Int32&"; the '&' is trimmed at
            // the end of the constructor.
            FullParamType = param.ParameterType.ToString();
            Position = param.Position;
            NativeName = param.Name;

            // Reflection reports the return parameter with Position -1.
            if (param.Position < 0)
            {
                Direction = WebParameterDirection.Return;
            }
            else
            {
                // Unnamed parameters get a name such as "_Param_2" so they still have a unique key
                // in the keyed collection.
                if (string.IsNullOrEmpty(NativeName))
                    NativeName = "_Param_" + Position;

                // Out is tested before IsByRef because out parameters are also by-ref types.
                if (param.IsOut)
                    Direction = WebParameterDirection.Out;
                else if (param.ParameterType.IsByRef)
                    Direction = WebParameterDirection.Ref;
                else
                    Direction = WebParameterDirection.In;
            }

            // remove '&' symbol from type name
            if (!param.ParameterType.IsByRef)
                return;

            // Example: "System.Int32&" becomes "System.Int32".
            if (FullParamType != null && param.ParameterType.HasElementType)
                FullParamType = FullParamType.TrimEnd('&');
        }
        #endregion

        #region ==[ Properties ]===========================================

        /// <summary>
        /// Parameter name.
        /// </summary>
        public string NativeName
        { get; protected set; }

        /// <summary>
        /// Full name of parameter type, without trailing '&amp;' for reference parameters.
        /// </summary>
        public string FullParamType
        { get; protected set; }

        /// <summary>
        /// Parameter direction.
        /// </summary>
        /// <value>
        /// <para><see cref="WebParameterDirection.Input"/> - if parameter is simple input.</para>
        /// <para><see cref="WebParameterDirection.Output"/> - if parameter is simple output.</para>
        /// <para><see cref="WebParameterDirection.ByRef"/> - if parameter is reference.</para>
        /// <para><see cref="WebParameterDirection.Return"/> - is special value representing method return value.</para>
        /// </value>
        public WebParameterDirection Direction
        { get; protected set; }

        /// <summary>
        /// Real position defined by caller of method.
        /// </summary>
        /// <value>Parameter position from 0 to <c>N-1</c>, where <c>N</c> is paramters count, or <c>-1</c> for special <see cref="WebParameterDirection.Return"/>. </value>
        public int Position
        { get; protected set; }

        #endregion

        #region ==[ Type name translation ]================================
        /// <summary>
        /// Converts .Net generic type name into angle bracket notation.
        /// </summary>
        /// <param name="typeName">For example: <c>Ralvatix.ObjectModel.WebServiceBase.Metadata.WebServiceParameterInfo`1[WebService.ViMetadataTest.WebService.Data.SomeStruct]</c></param>
        /// <returns>true if type name was successfully translated.</returns>
        protected bool GetGenericTypeName(ref string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return false;

            // When there is no '`', indexQuote is -1 and the bracket search starts at 0; the check
            // below still rejects the name.
            int indexQuote = typeName.IndexOf('`');
            int indexBracket = typeName.IndexOf('[', indexQuote + 1);
            if (indexQuote == -1 || indexBracket == -1)
                return false;

            char[] charArray = typeName.ToCharArray();
            // Nesting depth of brackets inside the outer argument list, so only the matching
            // closing bracket is replaced.
            int level = 0;
            int idx;
            for (idx = indexBracket + 1; idx < charArray.Length; ++idx)
            {
                if (charArray[idx] == '[')
                    level++;
                else if (charArray[idx] == ']')
                {
                    if (level > 0)
                        level--;
                    else
                    {
                        charArray[indexBracket] = '<';
                        charArray[idx] = '>';
                        break;
                    }
                }
            }

            // Reaching the end without a match means unbalanced brackets; typeName is left
            // unchanged.
            if (idx < charArray.Length)
            {
                // Removes the "`1" arity marker; "List`1[System.Int32]" becomes
                // "List<System.Int32>".
                typeName = new string(charArray).Remove(indexQuote, indexBracket - indexQuote);
                return true;
            }
            else
                return false;
        }
        #endregion
    }
}
