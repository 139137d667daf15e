namespace Ralvatix.Clients.OPCClient
{
	/// <summary>
	/// Result code of an OPC server operation (<see cref="IResult"/>, <see cref="ResultIDException"/>).
	/// </summary>
	public enum ResultID
	{
		/// <summary>
		/// The operation succeeded.
		/// </summary>
		S_OK = 0,

		/// <summary>
		/// Unspecified failure.
		/// </summary>
		E_FAIL = unchecked((int)0x80004005)
	}
}
