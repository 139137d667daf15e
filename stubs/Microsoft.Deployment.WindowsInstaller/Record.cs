// Stand-in for Record of the WiX DTF installer library (Microsoft.Deployment.WindowsInstaller): a row of
// fields numbered from 1 (field 0 is the installer's spare field).
namespace Microsoft.Deployment.WindowsInstaller
{
    public class Record
    {
        private readonly object[] fields;

        public Record(int fieldCount)
        {
            this.fields = new object[fieldCount + 1];
        }

        public object this[int field]
        {
            get { return this.fields[field]; }
            set { this.fields[field] = value; }
        }
    }
}
