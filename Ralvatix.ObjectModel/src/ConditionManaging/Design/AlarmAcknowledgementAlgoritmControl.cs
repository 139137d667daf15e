/*
 * Binds an acknowledgement algorithm to a combo box of areas and three check boxes. The area list
 * comes from the algorithm's GetAreas. Afterwards, each handler copies its control's current value
 * onto the algorithm at once, so there is no separate apply step. Every handler does nothing while
 * m_algorithm is still null.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    /// <summary>
    /// Tuning control of <see cref="AlarmAcknowledgementAlgorithm"/>: the acknowledgement area and the
    /// comment, server and inactive-alarm flags. Each change is written straight to the algorithm,
    /// as <see cref="ActiveAlarmTurningControl"/> does.
    /// </summary>
    public class AlarmAcknowledgementAlgoritmControl : UserControl
    {
        private readonly AlarmAcknowledgementAlgorithm m_algorithm;

        public AlarmAcknowledgementAlgoritmControl(AlarmAcknowledgementAlgorithm algorithm)
        {
            InitializeComponent();
            // The handlers are already wired: the algorithm is set after the values, so that
            // showing them writes nothing back.
            m_area.DisplayMember = "DisplayName";
            m_area.DataSource = AlarmAcknowledgementAlgorithm.GetAreas(algorithm);
            // DataSource must be an IList of IAcknowledgementArea, or this cast throws. The
            // current area is matched by ID rather than by reference. If no area has that ID,
            // FirstOrDefault gives null, and null is assigned as the selection.
            m_area.SelectedItem = ((System.Collections.Generic.IList<IAcknowledgementArea>)m_area.DataSource)
                .FirstOrDefault(area => area.ID == algorithm.AcknowledgementArea.ID);
            m_needComment.Checked = algorithm.NeedComment;
            m_isServerAcknowledgement.Checked = algorithm.IsServerAcknowledgement;
            m_needAckUnactiveAlarms.Checked = algorithm.NeedAckUnactiveAlarms;
            m_algorithm = algorithm;
        }

        private void m_area_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the selection is cleared, the algorithm keeps its previous area instead of
            // getting null.
            if (m_algorithm != null && m_area.SelectedItem != null)
                m_algorithm.AcknowledgementArea = (IAcknowledgementArea)m_area.SelectedItem;
        }

        private void m_needComment_CheckedChanged(object sender, EventArgs e)
        {
            // Each change of the box is written at once, so unchecking and rechecking leaves the
            // algorithm as it was.
            if (m_algorithm != null)
                m_algorithm.NeedComment = m_needComment.Checked;
        }

        private void m_isServerAcknowledgement_CheckedChanged(object sender, EventArgs e)
        {
            if (m_algorithm != null)
                m_algorithm.IsServerAcknowledgement = m_isServerAcknowledgement.Checked;
        }

        private void m_needAckUnactiveAlarms_CheckedChanged(object sender, EventArgs e)
        {
            if (m_algorithm != null)
                m_algorithm.NeedAckUnactiveAlarms = m_needAckUnactiveAlarms.Checked;
        }

        private void InitializeComponent()
        {
            this.m_areaLabel = new System.Windows.Forms.Label();
            this.m_area = new System.Windows.Forms.ComboBox();
            this.m_needComment = new System.Windows.Forms.CheckBox();
            this.m_isServerAcknowledgement = new System.Windows.Forms.CheckBox();
            this.m_needAckUnactiveAlarms = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_areaLabel
            // 
            this.m_areaLabel.AutoSize = true;
            this.m_areaLabel.Location = new System.Drawing.Point(3, 6);
            this.m_areaLabel.Name = "m_areaLabel";
            this.m_areaLabel.Text = "Acknowledgement area:";
            // 
            // m_area
            // 
            this.m_area.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_area.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_area.Location = new System.Drawing.Point(3, 24);
            this.m_area.Name = "m_area";
            this.m_area.Size = new System.Drawing.Size(244, 21);
            this.m_area.SelectedIndexChanged += new System.EventHandler(this.m_area_SelectedIndexChanged);
            // 
            // m_needComment
            // 
            this.m_needComment.AutoSize = true;
            this.m_needComment.Location = new System.Drawing.Point(3, 54);
            this.m_needComment.Name = "m_needComment";
            this.m_needComment.Text = "Ask for a comment";
            this.m_needComment.CheckedChanged += new System.EventHandler(this.m_needComment_CheckedChanged);
            // 
            // m_isServerAcknowledgement
            // 
            this.m_isServerAcknowledgement.AutoSize = true;
            this.m_isServerAcknowledgement.Location = new System.Drawing.Point(3, 77);
            this.m_isServerAcknowledgement.Name = "m_isServerAcknowledgement";
            this.m_isServerAcknowledgement.Text = "Acknowledge on the server";
            this.m_isServerAcknowledgement.CheckedChanged += new System.EventHandler(this.m_isServerAcknowledgement_CheckedChanged);
            // 
            // m_needAckUnactiveAlarms
            // 
            this.m_needAckUnactiveAlarms.AutoSize = true;
            this.m_needAckUnactiveAlarms.Location = new System.Drawing.Point(3, 100);
            this.m_needAckUnactiveAlarms.Name = "m_needAckUnactiveAlarms";
            this.m_needAckUnactiveAlarms.Text = "Acknowledge inactive alarms too";
            this.m_needAckUnactiveAlarms.CheckedChanged += new System.EventHandler(this.m_needAckUnactiveAlarms_CheckedChanged);
            // 
            // AlarmAcknowledgementAlgoritmControl
            // 
            this.Controls.Add(this.m_areaLabel);
            this.Controls.Add(this.m_area);
            this.Controls.Add(this.m_needComment);
            this.Controls.Add(this.m_isServerAcknowledgement);
            this.Controls.Add(this.m_needAckUnactiveAlarms);
            this.Name = "AlarmAcknowledgementAlgoritmControl";
            this.Size = new System.Drawing.Size(250, 125);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_areaLabel;
        private System.Windows.Forms.ComboBox m_area;
        private System.Windows.Forms.CheckBox m_needComment;
        private System.Windows.Forms.CheckBox m_isServerAcknowledgement;
        private System.Windows.Forms.CheckBox m_needAckUnactiveAlarms;
    }
}
