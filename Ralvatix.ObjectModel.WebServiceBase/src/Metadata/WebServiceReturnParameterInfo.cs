/*
 * Describes a method's return value. After the base constructor reads the ParameterInfo, Position
 * is forced to -1 and Direction to Return, whatever the base constructor set.
 */
using System.Reflection;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces;


namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    /// <summary>
    /// Specialized class for destinction return parameter.
    /// </summary>
    public class WebServiceReturnParameterInfo : WebServiceParameterInfo
    {
        #region ==[ Construction ]=========================================

        /// <param name="methodname">Method name</param>
        /// <param name="param">Returned parameter informattion</param>
        public WebServiceReturnParameterInfo(string methodname, ParameterInfo param) : base(param)
        {
            Constraints.CheckNotNullOrEmpty(methodname, "methodname");

            // A reflected return value usually has no name, so one is built from the method name;
            // for example, "Add" gives "_Add_Result".
            if (string.IsNullOrEmpty(NativeName))
                NativeName = "_" + methodname + "_Result";

            Position = -1;
            Direction = WebParameterDirection.Return;
        }
        #endregion
    }
}
