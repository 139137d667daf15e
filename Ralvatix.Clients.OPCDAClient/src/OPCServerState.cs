namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    /// Describes the current state of the server.
    /// </summary>
    public enum OPCServerState
    {
        /// <summary>
        /// The value of the enumeration is not set.
        /// </summary>
        None = 0,

        /// <summary>
        /// The server is running normally.
        /// </summary>
        Running = 1, 
		
        /// <summary>
        /// The server is in a failed state. The server might not be able to function due to some serious error.
        /// </summary>
        Failed = 2,
				
        /// <summary>
        /// The server is running but has no configuration information loaded and cannot function.
        /// </summary>
        NoConfig = 3,
				
        /// <summary>
        /// The server has been temporarily suspended via some mechanism specific to the server. The server is not able
        /// to function. 
        /// </summary>
        Suspended = 4,

        /// <summary>
        /// The server is in Test Mode. The outputs are disconnected from the underlying device.
        /// </summary>
        Test = 5	
    };
}
