/*
 * Value type holding the address, port, timeout and exchange period used to reach a remote project
 * server. The constructor checks that the address is not null, the port is at least 0, the timeout
 * is at least MinTimeout and the exchange period is at least MinExchangePeriod.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Process
{
    //-------------------------------------------
    /// <summary>
    /// Структура описывающая параметры подключения к удаленному серверу проекта
    /// </summary>
    struct ConnectionSettings
    {
        public const int DefaultTimeout = 30;
        public const int MinTimeout = 10;
        public const int MinExchangePeriod = 1;
        public const int DefaultExchangePeriod = 1;
        public const int DefaultPort = 4314;

        /// <summary>
        /// Returns an empty address, port 0 (not DefaultPort), timeout 30 and exchange period 1,
        /// all of which pass the constructor checks.
        /// </summary>
        public static ConnectionSettings Default
        {
            get
            {
                return new ConnectionSettings(String.Empty, 0, DefaultTimeout, DefaultExchangePeriod);
            }
        }

        #region Constructors

        /// <summary>
        /// The parameterless default of the struct skips these checks, which gives a null address
        /// and a zero timeout and exchange period.
        /// </summary>
        public ConnectionSettings(string address, int port, int timeout, int exchangePeriod)
        {
            Constraints.ParameterNotNull(address, "address");
            Constraints.CheckBounds(port, 0, Int32.MaxValue, "port");
            Constraints.CheckBounds(timeout, MinTimeout, Int32.MaxValue, "timeout");
            Constraints.CheckBounds(exchangePeriod, MinExchangePeriod, Int32.MaxValue, "exchangePeriod");

            _address = address;
            _port = port;
            _timeout = timeout;
            _exchangePeriod = exchangePeriod;
        }

        #endregion

        /// <summary>
        /// Address and Port can change after construction, while Timeout and ExchangePeriod are
        /// fixed. Because this is a struct, a setter changes only the copy it is called on.
        /// </summary>
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public int Timeout
        {
            get { return _timeout; }
        }

        public int ExchangePeriod
        {
            get { return _exchangePeriod; }
        }

        #region Fields

        private string _address;
        private int _port;
        private readonly int _timeout;
        readonly private int _exchangePeriod;
        #endregion
    }
    //-------------------------------------------

   
}
