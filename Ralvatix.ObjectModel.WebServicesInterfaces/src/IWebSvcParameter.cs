namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using Ralvatix.Tools;
    using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service parameter interface
    /// </summary>
    public interface IWebSvcParameter:
        INamed,
        INativeNamed
    {
        #region Properties

        /// <summary>
        /// Type
        /// </summary>
        TypeCode CodeType
        {
            // This is the Ralvatix.Tools.AttributeValue TypeCode, not System.TypeCode, because of
            // the using directive.
            get;
        }

        /// <summary>
        /// Full type (namespace)
        /// </summary>
        string FullNameType
        {
            get;
        }

        /// <summary>
        /// Direction
        /// </summary>
        WebParameterDirection Direction
        {
            // Return is one of the directions, which is why the collection offers a WithoutReturn
            // view.
            get;
        }

        /// <summary>
        /// Position
        /// </summary>
        int Position
        {
            // Position is the parameter's ordinal within the operation signature.
            get;
        }

        #endregion
    }
}
