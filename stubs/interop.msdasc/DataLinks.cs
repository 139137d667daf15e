// Stand-in for the OLE DB Data Links dialog (COM component MSDASC, "Data Link Properties"), which is not on
// these machines. PromptNew asks for a connection string in a small modal form and hands back an ADO
// connection (a DataLinkConnection) holding it, or null when the user cancels; PromptEdit shows the
// connection string of the ADO connection it is given, writes the edited string back into it and answers
// true, or leaves it and answers false on cancel. Only the members the callers use are here.
using System.Drawing;
using System.Windows.Forms;

namespace interop.msdasc
{
    public interface DataLinks
    {
        object PromptNew();

        bool PromptEdit(ref object pADOConnection);
    }

    public class DataLinksClass : DataLinks
    {
        public virtual object PromptNew()
        {
            string connectionString = Prompt(string.Empty);
            return connectionString == null ? null : new DataLinkConnection { ConnectionString = connectionString };
        }

        public virtual bool PromptEdit(ref object pADOConnection)
        {
            var connection = (interop.adodb._Connection)pADOConnection;
            string connectionString = Prompt(connection.ConnectionString);
            if (connectionString == null)
            {
                return false;
            }
            connection.ConnectionString = connectionString;
            return true;
        }

        // Shows the dialog filled with the given string; the string as the user left it on OK, null on cancel.
        private static string Prompt(string connectionString)
        {
            using (var form = new Form())
            {
                var label = new Label { Text = "Connection string:", AutoSize = true, Location = new Point(12, 12) };
                var text = new TextBox { Text = connectionString, Location = new Point(12, 32), Width = 456 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(312, 64) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(393, 64) };
                form.Text = "Data Link Properties";
                form.ClientSize = new Size(480, 100);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.Controls.AddRange(new Control[] { label, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? text.Text : null;
            }
        }
    }
}
