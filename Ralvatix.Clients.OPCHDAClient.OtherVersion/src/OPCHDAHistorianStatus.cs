using System;

namespace Ralvatix.Clients.OPCHDAClient
{
	/// <summary>
	/// All return values from the historian server.
	/// </summary>
	public class OPCHDAHistorianStatus
	{
		/// <summary>
		/// Fields are set only by the constructor and exposed read-only. An instance is therefore a
		/// fixed snapshot of one status reply, and a later server state needs a new instance.
		/// </summary>
		private OPCHDAServerStatus status;
		private DateTime currentTime;
		private DateTime startTime;
		private short majorVersion;
		private short minorVersion;
		private short buildNumber;
		private Int32 maxReturnValues;
		private string statusDescription;
		private string vendorInfo;

		#region public properties
		/// Contains Status of the server
		public OPCHDAServerStatus Status{get{return status;}}
		
		/// Contains Current Time of the server
		public DateTime CurrentTime{get{return currentTime;}}
		
		/// Contains Start Time of the server
		public DateTime StartTime{get{return startTime;}}
		
		/// Contains MajorVersion of the server
		public short MajorVersion{get{return majorVersion;}}
		
		/// Contains MinorVersion of the server
		public short MinorVersion{get{return minorVersion;}}
		
		/// Contains BuildNumber of the server
		public short BuildNumber{get{return buildNumber;}}
		
		/// Contains maximum server return value of the server
		public Int32 MaxReturnValues{get{return maxReturnValues;}}
		
		/// Contains Status Description of the server
		public string StatusDescription{get{return statusDescription;}}
		
		/// Contains Vendar Info of the server
		public string VendorInfo{get{return vendorInfo;}}

		#endregion public properties


		/// <summary>
		/// Creates an object of the OPCHDAHistorianStatus type with given properties.
		/// </summary>
		public OPCHDAHistorianStatus(
			OPCHDAServerStatus status, 
			DateTime currentTime, 
			DateTime startTime, 
			short majorVersion, 
			short minorVersion, 
			short buildNumber, 
			Int32 maxReturnValues, 
			string statusDescription, 
			string vendorInfo)
		{
			// Values are stored exactly as passed, with no checks. The strings may be null, and
			// the DateTime kind and the version and limit numbers are whatever the caller
			// supplied.
			this.status = status;
			this.currentTime = currentTime;
			this.startTime = startTime;
			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;
			this.buildNumber = buildNumber;
			this.maxReturnValues = maxReturnValues;
			this.statusDescription = statusDescription;
			this.vendorInfo = vendorInfo;
		}
	}
}
