/*
 * Remotable facade whose five IServer methods pass straight to one IServer held in a static field.
 * The constructor that takes an IServer stores it for all instances; both constructors make the
 * new object the shared instance. Calls fail with NullReferenceException until the IServer
 * constructor has run. InitializeLifetimeService returns null, so under .NET Remoting the object's
 * lease never expires.
 */
using System;
using System.IO;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.TDS.Tools
{
    public class Server : MarshalByRefObject, IServer
    {
        private static IServer m_iServer;
        private static Server m_cInstance;

        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public static IServer ServerImplement
        {
            get { return m_iServer; }
        }

        /// <summary>
        /// Created lazily with the parameterless constructor, which leaves m_iServer as it was.
        /// </summary>
        protected static Server Instance
        {
            get 
            {
                if (null == m_cInstance)
                {
                    m_cInstance = new Server();
                }
                return m_cInstance; 
            }
        }

        public Server(IServer iServer)
        {
            m_iServer = iServer;
            m_cInstance = this;
        }

        public Server()
        {
            m_cInstance = this;
        }

        // IServer Members
        public Stream RequestData(Stream inData, Guid vSessionID)
        {
            return m_iServer.RequestData(inData, vSessionID);
        }

        public String RequestData(String inData, Guid vSessionID)
        {
            return m_iServer.RequestData(inData, vSessionID);
        }

        public void PokeData(Stream inData, Guid vSessionID)
        {
            m_iServer.PokeData(inData, vSessionID);
        }

        public void PokeData(String inData, Guid vSessionID)
        {
            m_iServer.PokeData(inData, vSessionID);
        }

        public bool Ping()
        {
            return m_iServer.Ping();
        }
    }
}
