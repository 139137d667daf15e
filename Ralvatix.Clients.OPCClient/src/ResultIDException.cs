using System;


namespace Ralvatix.Clients.OPCClient
{
	#region Exception OPC

	/// <summary>
	/// Class for storing of ResultID exceptions
	/// </summary>
	[Serializable]
	public class ResultIDException : ApplicationException 
	{
		/// <summary>
		/// Value ResultID.
		/// </summary>
		public ResultID Result
		{
			// The serialization constructor reads the result back from the serialization info.
			get { return m_result; }
		}

		/// <summary>
		/// Private member for Result property. Contains error result.
		/// </summary>
		private readonly ResultID m_result = ResultID.E_FAIL;

		#region Constructors
		/// <summary>
		/// Initialize ResultIDException with ResultID information.
		/// </summary>
		/// <param name="result">Error Result information</param>
		public ResultIDException(ResultID result)
			: base(result.ToString())
		{ 
			// The message is the result's ToString text, so the exception text and Result always
			// describe the same code.
			m_result = result;
		}

		/// <summary>
		/// Initialize ResultIDException with error string which give additional information.
		/// </summary>
		/// <param name="result">Error Result information</param>
		/// <param name="message">Error message</param>
		public ResultIDException(ResultID result, string message)
			: base(result + "\r\n" + message) 
		{
			// The message is the result, a CRLF line break and then the caller's text, so the code
			// always comes first in logs.
			m_result = result;
		}
		
		/// <summary>
		/// Initialize ResultIDException with ResultID information and Exception.
		/// </summary>
		/// <param name="result">Error information</param>
		/// <param name="message">Error message</param>
		/// <param name="e">Exception</param>
        public ResultIDException(ResultID result, string message, Exception e)
			: base(result + "\r\n" +  message, e )
		{
			m_result = result;
		}

		#endregion // Constructors

		#region Serialization Constructors
		/// <summary>
		/// Constructor for serialization.
		/// </summary>
		/// <param name="info">Serialization info.</param> 
		/// <param name="context">Serialization context.</param>
		protected ResultIDException(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) :
			base (info, context)
		{
			m_result = (ResultID)info.GetValue("Result", typeof(ResultID));
		}

		/// <summary>
		/// Writes the result to the serialization info.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Serialization context.</param>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Result", m_result, typeof(ResultID));
		}

		#endregion //Serialization Constructors

	}

	#endregion // Class ResultIDException


}
