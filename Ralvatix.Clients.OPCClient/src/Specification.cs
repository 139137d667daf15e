namespace Ralvatix.Clients.OPCClient
{
	/// <summary>
	/// An OPC specification a server is registered under, identified by its component category id.
	/// </summary>
	public sealed class Specification
	{
		/// <summary>
		/// OPC Alarms and Events 1.0 servers.
		/// </summary>
		public static readonly Specification COM_AE_10 = new Specification("58E13251-AC87-11d1-84D5-00608CB8A7E9");

		private Specification(string id)
		{
			ID = id;
		}

		/// <summary>
		/// The category id as a string, as the server dialogs take it.
		/// </summary>
		public string ID { get; }
	}
}
