using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Exporters.Resources;

namespace Ralvatix.ObjectModel.Exporters
{
    /// <summary>
    /// Represents the exception that is thrown when there
    /// is not enough free space.
    /// </summary>	
    [Serializable]
    public sealed class NotEnoughSpaceException : ExporterException
    {
        /// <summary>
        /// Constructor.
        /// </summary>		 
        public NotEnoughSpaceException()
            : this(Strings.NotEnoughFreeSpace)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The text of error message</param>
        public NotEnoughSpaceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The text of error message</param>
        /// <param name="innerException">reference to exception, which cause this exception, or null</param>
        public NotEnoughSpaceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

		/// <summary>
		/// Constructor for serialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		private NotEnoughSpaceException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
    }
}
