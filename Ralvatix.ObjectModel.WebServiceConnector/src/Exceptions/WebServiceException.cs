using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.WebServiceConnector.Exceptions
{
	/// <summary>
	/// Greska u radu sa web servisom
	/// </summary>
	[Serializable]
	public class WebServiceException : Exception
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public WebServiceException() : base() { }

		/// <summary>
		/// Konstruktor
		/// </summary>
        public WebServiceException( string message ) : base( message ) { }

		/// <summary>
		/// Konstruktor
		/// </summary>
        public WebServiceException( string message, Exception innerException ) : base( message, innerException ) { }

		/// <summary>
		/// Konstruktor
		/// </summary>
        protected WebServiceException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
	}
}
