/*
 * A dialog that hosts one NameTemplateControl. Its OK button makes the control persist all
 * templates and closes the dialog with DialogResult.OK, while Cancel closes without that save
 * call. Template exposes the control's working copy, and the help button opens the NameTemplate
 * topic.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.NameTemplates
{
    public partial class NameTemplatesForm : Form
    {
        private const string HelpTopicId = "NameTemplate";


        public NameTemplatesForm()
        {
            InitializeComponent();
        }

        private void NameTemplatesForm_Load(object sender, EventArgs e)
        {
        }

        private void _btnOk_Click(object sender, EventArgs e)
        {
            nameTemplateControl1.SaveTemplates();
        }

        public Template Template
        {
            get
            {
                return nameTemplateControl1.Template;
            }
        }

        private void _helpBtn_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }
    }
}
