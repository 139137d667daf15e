using System;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    /// Starea curentă a serverului HDA conectat.
    /// </summary>
    public class OPCHDAHistorianStatus
    {
        /// <summary>
        /// Immutable snapshot: fields are set only by the constructor and exposed through getters.
        /// Newer server state needs a new instance.
        /// </summary>
        private OPCHDAServerStatus status;
        private DateTime currentTime;
        private DateTime startTime;
        /// <summary>
        /// The version is held as three separate shorts, each limited to the range -32768 to 32767.
        /// </summary>
        private short majorVersion;
        private short minorVersion;
        private short buildNumber;
        /// <summary>
        /// Stored as the server reported it, with no range check, so zero or negative values pass
        /// through.
        /// </summary>
        private int maxReturnValues;
        /// <summary>
        /// statusDescription and vendorInfo are stored as given and may be null.
        /// </summary>
        private string statusDescription;
        private string vendorInfo;

        /// <summary>
        /// Retournează starea serverului
        /// </summary>
        public OPCHDAServerStatus Status
        {
            get
            {
                return status;
            }
        }
        /// <summary>
        /// Retournează timpul curent al serverului
        /// </summary>
        public DateTime CurrentTime
        {
            get
            {
                return currentTime;
            }
        }
        /// <summary>
        /// Retournează timpul de pornire al serverului
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
        }

        /// <summary>
        /// Retournează partea principală (major) a versiunii serverului
        /// </summary>
        public short MajorVersion
        {
            get
            {
                return majorVersion;
            }
        }
        /// <summary>
        /// Retournează partea secundară (minor) a versiunii serverului
        /// </summary>
        public short MinorVersion
        {
            get
            {
                return minorVersion;
            }
        }
        /// <summary>
        /// Build number of server.
        /// </summary>
        public short BuildNumber
        {
            get
            {
                return buildNumber;
            }
        }
        /// <summary>
        /// Retournează numărul de intrări maxim care pot fi retournate într-o interogare
        /// </summary>
        public int MaxReturnValues
        {
            get
            {
                return maxReturnValues;
            }
        }
        /// <summary>
        /// Retournează un text descriptiv al serverului
        /// </summary>
        public string StatusDescription
        {
            get
            {
                return statusDescription;
            }
        }
        /// <summary>
        /// Retournează informații despre furnizorul serverului
        /// </summary>
        public string VendorInfo
        {
            get
            {
                return vendorInfo;
            }
        }

        /// <summary>
        /// Creează o instanță a clasei cu informațiile furnizate
        /// </summary>
        /// <param name="status">Starea serverului</param>
        /// <param name="currentTime">Timpul curent al serverului</param>
        /// <param name="startTime">Timpul de pornire al serverului</param>
        /// <param name="majorVersion">Partea principală (major) a versiunii serverului</param>
        /// <param name="minorVersion">Partea secundară (minor) a versiunii serverului</param>
        /// <param name="buildNumber">Build number server</param>
        /// <param name="maxReturnValues">Numărul de intrări maxim care pot fi retournate într-o interogare</param>
        /// <param name="statusDescription">Un text descriptiv al serverului</param>
        /// <param name="vendorInfo">Informații despre furnizorul serverului</param>
        public OPCHDAHistorianStatus(OPCHDAServerStatus status, DateTime currentTime, DateTime startTime, short majorVersion, short minorVersion, short buildNumber, int maxReturnValues, string statusDescription, string vendorInfo)
        {
            // Values are stored as passed, with no validation. currentTime and startTime keep the
            // DateTimeKind of the caller's values.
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
