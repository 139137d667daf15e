/*
 * Builds a fixed-size modal About dialog in its constructor. The window title and a label show the
 * host's full group name, and the label adds the version of the program that was started. A single
 * button closes the dialog with OK.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.Core
{
    /// <summary>
    /// "About" box of the SCADA programs: the product name and the version of the running program.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 110);
            Text = HostConfiguration.Instance.GroupNameFull;
            // GetEntryAssembly can return null when no managed executable started the process, so
            // the version then comes from this assembly instead.
            Assembly program = Assembly.GetEntryAssembly() ?? typeof(AboutForm).Assembly;
            Label product = new Label();
            product.SetBounds(12, 12, 336, 40);
            product.Text = HostConfiguration.Instance.GroupNameFull + "\n" + program.GetName().Version;
            Button ok = new Button();
            ok.SetBounds(273, 75, 75, 23);
            ok.Text = Strings.OK;
            ok.DialogResult = DialogResult.OK;
            // The same button answers both Enter and Esc, and its OK result closes the dialog when
            // it is shown modally.
            AcceptButton = CancelButton = ok;
            Controls.AddRange(new Control[] { product, ok });
        }
    }
}
