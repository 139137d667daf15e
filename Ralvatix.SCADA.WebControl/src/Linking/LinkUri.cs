/*
 * Holds a link address as separate host, port and protocol parts and rebuilds the address string
 * from them. The string constructor and the Uri setter split an address into those parts with
 * System.Uri; the Uri getter joins them again through a format string that subclasses can replace.
 * The object identifier is set only by the four-argument constructor and fills the path segment.
 */
using System;

namespace Ralvatix.SCADA.WebControl.Linking
{
    public class LinkUri
    {
        /// <summary>
        /// Placeholders are {0} scheme, {1} host, {2} port and {3} object identifier.
        /// </summary>
        private const string _defaultUriFormat = "{0}://{1}:{2}/{3}";
        /// <summary>
        /// Readonly and assigned only in the four-argument constructor, so an instance built from a
        /// string keeps it null and its path segment formats as empty.
        /// </summary>
        private readonly string _objectIdentifier;


        private string _serverName;
        private int _portNumber;
        private LinkProtocolType _linkProtocolType;


        /// <summary>
        /// Empty or null input throws here; other input is parsed by the Uri setter.
        /// </summary>
        public LinkUri(string uri)
        {
            if (String.IsNullOrEmpty(uri))
            {
                throw new ArgumentNullException("uri");
            }

            Uri = uri;
        }

        public LinkUri(string serverName, int portNumber, LinkProtocolType linkProtocolType, string objectIdentifier)
        {
            _serverName = serverName;
            _portNumber = portNumber;
            _linkProtocolType = linkProtocolType;
            _objectIdentifier = objectIdentifier;
        }

        protected string BuildUri(string serverName, int portNumber, LinkProtocolType linkProtocolType)
        {
            return BuildUri(serverName, portNumber, linkProtocolType, ObjectIdentifier, UriFormat);
        }

        /// <summary>
        /// Subclasses override this to change the layout of the built address while keeping the
        /// same four placeholders.
        /// </summary>
        protected virtual string UriFormat
        {
            get
            {
                return DefaultUriFormat;
            }
        }

        protected string ObjectIdentifier
        {
            get
            {
                return _objectIdentifier;
            }
        }
        #region Static Methods

        protected static string BuildUri(string serverName, int portNumber, LinkProtocolType linkProtocolType, string objectIdentifier, string uriFormat)
        {
            return String.Format(uriFormat, linkProtocolType.ToString().ToLower(), serverName, portNumber, objectIdentifier);
        }

        /// <summary>
        /// Malformed text throws from the Uri constructor; a scheme with no matching enum member
        /// throws from Enum.Parse.
        /// </summary>
        protected static void ParseUri(string url, out string hostName, out int portNumber, out LinkProtocolType linkProtocolType)
        {
            Uri uri = new Uri(url);

            hostName = uri.Host;
            // With no explicit port, System.Uri gives the scheme's default port, or -1 for a
            // scheme it does not know.
            portNumber = uri.Port;
            
            // The scheme is upper-cased before a case-sensitive Enum.Parse, so it matches only
            // enum members whose names are all upper case.
            linkProtocolType = (LinkProtocolType)Enum.Parse(typeof(LinkProtocolType), uri.Scheme.ToUpper());
        }

        #endregion

        #region Public Properties

        public string HostName
        {
            get
            {
                return _serverName;
            }
            set
            {
                _serverName = value;
            }
        }

        public int PortNumber
        {
            get
            {
                return _portNumber;
            }
            set
            {
                _portNumber = value;
            }
        }

        public LinkProtocolType LinkProtocolType
        {
            get
            {
                return _linkProtocolType;
            }
            set
            {
                _linkProtocolType = value;
            }
        }

        public string Uri
        {
            get
            {
                return BuildUri(_serverName, _portNumber, _linkProtocolType);
            }
            set
            {
                // Overwrites host, port and protocol together and leaves the object identifier
                // untouched.
                ParseUri(value, out _serverName, out _portNumber, out _linkProtocolType);
            }
        }

        public static string DefaultUriFormat
        {
            get
            {
                return _defaultUriFormat;
            }
        }
        #endregion
    }
}
