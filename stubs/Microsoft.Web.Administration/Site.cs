// Stand-in for Site, Binding, Application and VirtualDirectory of IIS 7+'s Microsoft.Web.Administration:
// read from the <site> elements of an applicationHost.config-shaped file (see ServerManager).
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Only the name, bindings and applications are read from the element; the library's Site also
    /// exposes the site id, state and its other settings, which this stub leaves out.
    /// </summary>
    public class Site
    {
        internal Site(XElement element)
        {
            this.Name = (string)element.Attribute("name");
            XElement bindings = element.Element("bindings");
            this.Bindings = new BindingCollection(bindings == null ? Enumerable.Empty<Binding>() : bindings.Elements("binding").Select(binding => new Binding(binding)));
            this.Applications = new ApplicationCollection(element.Elements("application").Select(application => new Application(application)));
        }

        public string Name { get; private set; }

        public BindingCollection Bindings { get; private set; }

        public ApplicationCollection Applications { get; private set; }
    }

    public class Binding
    {
        // bindingInformation is "address:port:host header"; the address is "*" for all unassigned ones
        // and an IPv6 address stands in brackets.
        internal Binding(XElement element)
        {
            this.Protocol = (string)element.Attribute("protocol");
            string information = (string)element.Attribute("bindingInformation");
            int hostStart = information.LastIndexOf(':');
            int portStart = information.LastIndexOf(':', hostStart - 1);
            string address = information.Substring(0, portStart).Trim('[', ']');
            int port = int.Parse(information.Substring(portStart + 1, hostStart - portStart - 1));
            this.EndPoint = new IPEndPoint(address == "*" || address.Length == 0 ? IPAddress.Any : IPAddress.Parse(address), port);
            this.Host = information.Substring(hostStart + 1);
        }

        public string Protocol { get; private set; }

        public IPEndPoint EndPoint { get; private set; }

        public string Host { get; private set; }
    }

    public class Application
    {
        internal Application(XElement element)
        {
            this.Path = (string)element.Attribute("path");
            this.VirtualDirectories = new VirtualDirectoryCollection(element.Elements("virtualDirectory").Select(directory => new VirtualDirectory(directory)));
        }

        public string Path { get; private set; }

        public VirtualDirectoryCollection VirtualDirectories { get; private set; }
    }

    public class VirtualDirectory
    {
        internal VirtualDirectory(XElement element)
        {
            this.PhysicalPath = (string)element.Attribute("physicalPath");
        }

        public string PhysicalPath { get; private set; }
    }
}
