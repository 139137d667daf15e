namespace Ralvatix.ObjectModel.Exporters
{
    #region Using directives

    using System;
    using System.Runtime.Serialization;    
    

    #endregion

    #region ExporterException class

    /// <summary>
    /// Exception which is thrown by Exporter80020 system
    /// </summary>
    [Serializable]
    public class ExporterException : ApplicationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExporterException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public ExporterException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public ExporterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Protected contructor - for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ExporterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    #endregion
}
