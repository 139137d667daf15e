using System;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	/// <summary>
	/// Contains the results of a enable operation.
	/// </summary>
	public class EnabledStateResult : IResult
	{
		#region Private Members
	    /// <summary>
	    /// Set only by the constructors; the parameterless one leaves it null.
	    /// </summary>
	    private readonly string m_qualifiedName;
	    /// <summary>
	    /// Defaults to success, so a result built with only a name reports S_OK until ResultID is
	    /// set.
	    /// </summary>
	    private ResultID m_resultID = ResultID.S_OK;
		#endregion
		
		#region Public Properties

		/// <summary>
		/// Gets the qualified name for the object.
		/// </summary>
		/// <value>The qualified name.</value>
	    public string QualifiedName
	    {
	        get { return m_qualifiedName; }
	    }

	    /// <summary>
		/// Gets or sets the enabled state.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled { get; set; }

	    /// <summary>
		/// Gets or sets the effective enabled state.
		/// </summary>
		/// <value><c>true</c> if effectively enabled; otherwise, <c>false</c>.</value>
		public bool EffectivelyEnabled { get; set; }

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

	    #region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="EnabledStateResult"/> class.
		/// </summary>
		public EnabledStateResult()
		{
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="EnabledStateResult"/> class.
		/// </summary>
		/// <param name="qualifiedName">The qualified name.</param>
		public EnabledStateResult(string qualifiedName)
		{
			m_qualifiedName = qualifiedName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EnabledStateResult"/> class.
		/// </summary>
		/// <param name="qualifiedName">The qualified name.</param>
		/// <param name="resultID">The result ID.</param>
		public EnabledStateResult(string qualifiedName, ResultID resultID)
		{
			m_qualifiedName = qualifiedName;
			m_resultID      = resultID;
		}
		#endregion

		#region ICloneable Members

	    /// <summary>
	    /// Makes a copy of the object.
	    /// </summary>
	    /// <returns>A new object with same set of properties.</returns>
	    public virtual object Clone()
	    {
	        // Shallow copy. The name and DiagnosticInfo are strings and both flags are values, so
	        // changing the copy leaves the original alone.
	        return MemberwiseClone();
	    }
	    #endregion
	}
}
