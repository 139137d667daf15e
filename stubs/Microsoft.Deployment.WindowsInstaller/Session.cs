// Stand-in for Session of the WiX DTF installer library (Microsoft.Deployment.WindowsInstaller): the
// installer session handed to a custom action, with its string properties, its log and its database.
// As in Windows Installer, a property that is not set reads as "" and setting it to null or "" removes it.
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Deployment.WindowsInstaller
{
    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        private readonly TextWriter log;

        public Session(Database database, TextWriter log)
        {
            this.Database = database;
            this.log = log;
        }

        public Database Database { get; private set; }

        public string this[string property]
        {
            get
            {
                string value;
                return this.properties.TryGetValue(property, out value) ? value : string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.properties.Remove(property);
                }
                else
                {
                    this.properties[property] = value;
                }
            }
        }

        public void Log(string msg)
        {
            this.log.WriteLine(msg);
        }
    }
}
