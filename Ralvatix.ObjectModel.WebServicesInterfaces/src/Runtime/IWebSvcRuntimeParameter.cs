namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    /// <summary>
    /// WSDL runtime parameter interface
    /// </summary>
    public interface IWebSvcRuntimeParameter :
        IWebSvcParameter
    {
        #region Properties

        /// <summary>
        /// Value
        /// </summary>
        object Value
        {
            // Value holds the argument before execution, or the result after it, at run time.
            get; set;
        }    
    
        #endregion
    }
}
