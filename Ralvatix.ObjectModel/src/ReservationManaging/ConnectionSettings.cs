/*
 * Holds the address, port, timeout and exchange period of a connection as a value type. The
 * constructor sends the address to a null check and the port, timeout and exchange period to
 * bounds checks with lower limits 0, 10 and 1 seconds. After construction, address and port can
 * still be changed through their setters, while timeout and exchange period stay fixed.
 */
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    public struct ConnectionSettings
    {
        public const int DefaultTimeout = 30; //in sec
        public const int MinTimeout = 10; //in sec
        public const int MinExchangePeriod = 1; // in sec
        public const int DefaultExchangePeriod = MinExchangePeriod; // in sec
        public const int DefaultPort = 4314;

        private string address;
        private int port;
        private readonly int timeout;
        private readonly int exchangePeriod;

        public static ConnectionSettings Default
        {
            get
            {
                // Uses an empty address and port 0, not DefaultPort, with a 30-second timeout and
                // a 1-second exchange period, so both values meet the constructor's lower bounds.
                return new ConnectionSettings(string.Empty, 0, ConnectionSettings.DefaultTimeout, MinExchangePeriod);
            }
        }

        public ConnectionSettings(string address, int port, int timeout, int exchangePeriod)
        {
            Constraints.ParameterNotNull(address, "address");
            Constraints.CheckBounds(port, 0, int.MaxValue, "port");
            Constraints.CheckBounds(timeout, MinTimeout, int.MaxValue, "timeout");
            Constraints.CheckBounds(exchangePeriod, MinExchangePeriod, int.MaxValue, "exchangePeriod");

            this.address = address;
            this.port = port;
            this.timeout = timeout;
            this.exchangePeriod = exchangePeriod;
        }

        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }
        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }
        public int Timeout
        {
            get { return this.timeout; }
        }
        public int ExchangePeriod
        {
            get { return this.exchangePeriod; }
        }
    };
}
