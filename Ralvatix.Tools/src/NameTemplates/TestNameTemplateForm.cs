using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.NameTemplates
{
    /// <summary>
    /// Shows the first names a template generates, to try it out.
    /// </summary>
    public class TestNameTemplateForm : Form
    {
        private const int SampleCount = 20;

        public TestNameTemplateForm(Template template)
        {
            var list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            list.Items.AddRange(((Template)template.DeepClone()).Generate(SampleCount, new string[0]));

            var close = new Button { Text = Strings.ButtonOk, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(close);

            Text = template.Name;
            ClientSize = new Size(250, 300);
            AcceptButton = close;
            CancelButton = close;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
