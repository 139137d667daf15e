/*
 * Holds connection parameters for a primary server and an optional reserve server, plus retry
 * values used with reservation. The full constructor checks that address is not null and
 * range-checks only the primary port, timeout and data query period. Reserve and retry values are
 * stored exactly as given. Property setters do no checking, so values set after construction may
 * fall outside the constructor's ranges.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.RuntimeClient
{
    public class ConnectionSettings
    {
        public const Int32 DefaultTimeout = 30;
        /// <summary>
        /// MinTimeout is the lowest timeout the constructor accepts and also the reserve timeout
        /// used by the short constructor; MinExchangePeriod is the lowest accepted dataQueryPeriod.
        /// </summary>
        public const Int32 MinTimeout = 10;
        public const Int32 MinExchangePeriod = 1;
        public const Int32 DefaultExchangePeriod = 1;
        /// <summary>
        /// The short constructor uses SlaveDefaultPort as the reserve port, and Default uses
        /// MasterDefaultPort as the primary port.
        /// </summary>
        public const Int32 MasterDefaultPort = 4314;
        public const Int32 SlaveDefaultPort = 4313;
        /// <summary>
        /// Used by the short constructor as the default checkServersTimeout and countAttempts.
        /// </summary>
        public const Int32 MinTimeoutBetweenAttempt = 10;
        public const Int32 MinCountAttempts = 10;

        private String m_projectName;
        private String m_address;
        private Int32 m_port;
        private Int32 m_timeout;
        private Int32 m_dataQueryPeriod;

        private Boolean m_useReservation;
        private Int32 m_checkServersTimeout;
        private Int32 m_countAttempts;

        private String m_reservedAddress;
        private Int32 m_reservedPort;
        private Int32 m_reservedTimeout;
        private Int32 m_reservedDataQueryPeriod;
                
        /// <summary>
        /// Short form with reservation off: empty reserve address, reserve port 4313, reserve
        /// timeout 10, reserve period 1, checkServersTimeout 10 and 10 attempts.
        /// </summary>
        public ConnectionSettings(String projectName, String address, Int32 port, Int32 timeout, Int32 dataQueryPeriod)
            :this(projectName, address, port, timeout, dataQueryPeriod, false, MinTimeoutBetweenAttempt, MinCountAttempts, String.Empty, SlaveDefaultPort, MinTimeout, DefaultExchangePeriod)
        {
          
        }

        public ConnectionSettings(String projectName, String address, Int32 port, Int32 timeout, Int32 dataQueryPeriod,
            Boolean useReservation, Int32 checkServersTimeout, Int32 countAttempts, 
            String reservedAddress, Int32 reservedPort, Int32 reservedTimeout, Int32 reservedDataQueryPeriod)
        {
            Constraints.ParameterNotNull(address, "projectName");
            Constraints.ParameterNotNull(address, "address");
            // With Int32.MaxValue as the upper bound, each check acts only as a lower bound: port
            // at least 0, timeout at least MinTimeout, dataQueryPeriod at least MinExchangePeriod.
            Constraints.CheckBounds(port, 0, Int32.MaxValue, "port");
            Constraints.CheckBounds(timeout, MinTimeout, Int32.MaxValue, "timeout");
            Constraints.CheckBounds(dataQueryPeriod, MinExchangePeriod, Int32.MaxValue, "dataQueryPeriod");
                        
            this.m_projectName = projectName;
            this.m_address = address;
            this.m_port = port;
            this.m_timeout = timeout;
            this.m_dataQueryPeriod = dataQueryPeriod;
            
            this.m_useReservation = useReservation;
            this.m_checkServersTimeout = checkServersTimeout;
            this.m_countAttempts = countAttempts;

            this.m_reservedAddress = reservedAddress;
            this.m_reservedPort = reservedPort;
            this.m_reservedTimeout = reservedTimeout;
            this.m_reservedDataQueryPeriod = reservedDataQueryPeriod;
        }

        public String ProjectName
        {
            get { return m_projectName; }
            set { m_projectName = value; }
        }

        /// <summary>
        /// Setters store any value without the constructor's null and bounds checks.
        /// </summary>
        public String Address
        {
            get { return m_address; }
            set { m_address = value; }
        }

        public Int32 Port
        {
            get { return m_port; }
            set { m_port = value; }
        }
        
        public Int32 Timeout
        {
            get { return m_timeout; }
            set { m_timeout = value; }
        }

        public Int32 DataQueryPeriod
        {
            get { return m_dataQueryPeriod; }
            set { m_dataQueryPeriod = value; }
        }

        public Boolean UseReservation
        {
            get { return m_useReservation; }
            set { m_useReservation = value; }
        }

        public Int32 CheckServersTimeout
        {
            get { return m_checkServersTimeout; }
            set { m_checkServersTimeout = value; }
        }

        public Int32 CountAttempts
        {
            get { return m_countAttempts; }
            set { m_countAttempts = value; }
        }

        public String ReservedAddress
        {
            get { return m_reservedAddress; }
            set { m_reservedAddress = value; }
        }


        public Int32 ReservedPort
        {
            get { return m_reservedPort; }
            set { m_reservedPort = value; }
        }

      
        public Int32 ReservedTimeout
        {
            get { return m_reservedTimeout; }
            set { m_reservedTimeout = value; }
        }

        public Int32 ReservedDataQueryPeriod
        {
            get { return m_reservedDataQueryPeriod; }
            set { m_reservedDataQueryPeriod = value; }
        }

        /// <summary>
        /// Builds a new instance on every get, so changing one returned object does not affect
        /// later ones; the empty address passes the non-null check.
        /// </summary>
        public static ConnectionSettings Default
        {
            get { return new ConnectionSettings(String.Empty, String.Empty, MasterDefaultPort, MinTimeout, MinExchangePeriod); }
        }
    }
}
