namespace Ralvatix.Clients.WebServiceClient.Metadata.CodeGeneration
{
    /// <summary>
    /// Abstract base class for generating a WSDL document.
    /// </summary>
    public abstract class WsdlDocumentBaseCodeGenerator
    {
        #region Constructor

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected WsdlDocumentBaseCodeGenerator()
            : this(string.Empty) { }

        /// <summary>
        /// Initializes this instance with the given document text.
        /// </summary>
        /// <param name="text">The document text.</param>
        protected WsdlDocumentBaseCodeGenerator(string text)
        {
            // Stores the text as given; a null argument leaves DocumText null and ToString then
            // returns null.
            DocumText = text;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a wsdl document text.
        /// </summary>
        public string DocumText { get; protected set; }

        #endregion

        /// <inheritdoc/>
        public override string ToString()
        {
            return DocumText;
        }
    }
}
