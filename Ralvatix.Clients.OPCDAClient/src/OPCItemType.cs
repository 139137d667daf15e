namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    /// Defines the variant types that can be used in an OPC item value.
    /// </summary>
    public enum OPCItemType
    {		
        /// <summary>
        /// Requests that the value be sent using native format.
        /// </summary>
        Empty = 0,

        /// <summary>
        /// A variant of type System.Int16.
        /// </summary>
        Int16 = 2,

        /// <summary>
        /// A variant of type System.Int32.
        /// </summary>
        Int32 = 3,

        /// <summary>
        /// A variant of type System.Single.
        /// </summary>
        Single = 4,

        /// <summary>
        /// A variant of type System.Double.
        /// </summary>
        Double = 5,	
		
        /// <summary>
        /// A variant of type System.DateTime.
        /// </summary>
        Date = 7,	
		
        /// <summary>
        /// A variant of type System.String.
        /// </summary>
        String = 8,	
		
        /// <summary>
        /// A variant of type System.Boolean.
        /// </summary>
        Bool = 11,	

        /// <summary>
        /// A variant of type System.SByte.
        /// </summary>
        Byte = 16,
		
        /// <summary>
        /// A variant of type System.Byte.
        /// </summary>
        UByte = 17,

        /// <summary>
        /// A variant of type System.UInt16.
        /// </summary>
        UInt16 = 18,

        /// <summary>
        /// A variant of type System.UInt32.
        /// </summary>
        UInt32 = 19,

        /// <summary>
        /// A variant of type System.Int64.
        /// </summary>
        Int64 = 20,

        /// <summary>
        /// A variant of type System.UInt64.
        /// </summary>
        UInt64 = 21		
    };	
}
