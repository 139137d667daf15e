/*
 * Modal dialog for editing a primitive's text: the caller sets PrimitiveText, shows the form, and
 * reads the edited text back.
 */
using System.Windows.Forms;


namespace Ralvatix.GraphicEngine.Primitives
{
    public partial class RtfTextEditorForm : Form
    {
        public RtfTextEditorForm()
        {
            InitializeComponent();
        }


        public string PrimitiveText
        {
            get
            {
                return textBox.Text;
            }
            set
            {
                textBox.Text = value;
            }
        }

        private void textBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Ctrl+Enter clicks OK, and that button's DialogResult closes the dialog as accepted.
            if (e.Control && e.KeyCode == Keys.Return)
                button_ok.PerformClick();
        }
    }
}
