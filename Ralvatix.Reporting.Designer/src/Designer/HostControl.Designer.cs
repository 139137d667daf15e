using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Designer.Designer
{
    partial class HostControl
    {
        private Panel m_panel;
        private RuleControl m_rules;

        private void InitializeComponent()
        {
            m_panel = new Panel();
            m_rules = new RuleControl();
            SuspendLayout();

            m_panel.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            m_panel.Location = new Point(25, 25);
            m_panel.Name = "m_panel";
            m_panel.Size = new Size(785, 475);
            m_panel.TabIndex = 1;

            m_rules.Dock = DockStyle.Fill;
            m_rules.Font = FontHelper.CreateFont("Microsoft Sans Serif", 7f);
            m_rules.Location = new Point(0, 0);
            m_rules.Name = "m_rules";
            m_rules.Size = new Size(813, 500);
            m_rules.TabIndex = 2;
            m_rules.Text = "ruleControl1";

            Controls.Add(m_panel);
            Controls.Add(m_rules);
            Name = "HostControl";
            Size = new Size(813, 500);
            ResumeLayout(false);
        }
    }
}
