using System;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	/// <summary>
	/// Contains a single event attribute and its state.
	/// </summary>
	[Serializable]
	public class EventAttributeValue : IResult
	{
		
		#region Public Properties
		/// <summary>
		/// Gets or sets the attribute id.
		/// </summary>
		/// <value>The attribute id.</value>
		public int ID { get; set; }

	    /// <summary>
		/// Gets or sets the attribute value.
		/// </summary>
		/// <value>The attribute value.</value>
		public object Value { get; set; }
		#endregion

	    #region IResult Members

	    /// <summary>
	    /// Starts as S_OK, so a value nobody marked as failed reads as success.
	    /// </summary>
	    private ResultID m_resultID = ResultID.S_OK;

	    /// <summary>
	    /// Gets or sets the result ID.
	    /// </summary>
	    /// <value>The result ID.</value>
	    public ResultID ResultID
	    {
	        get { return m_resultID; }
	        set { m_resultID = value; }
	    }

	    /// <summary>
	    /// Gets or sets the diagnostic information.
	    /// </summary>
	    /// <value>The diagnostic information.</value>
	    public string DiagnosticInfo { get; set; }
	    #endregion
	}
}
