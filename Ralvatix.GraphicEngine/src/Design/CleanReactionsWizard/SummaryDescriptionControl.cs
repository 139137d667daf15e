/*
 * Shows a read-only text summary of which primitives will have reactions cleared and which will
 * have transformations cleared. It receives two maps from primitive to the chosen items, keeps
 * them as given, and builds the text only when the control loads. Each map gets a heading line
 * from the resource strings, followed by one tab-indented line for each primitive that has at
 * least one chosen item. The page never blocks wizard navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace Ralvatix.GraphicEngine.Design.CleanReactionsWizard
{
    public class SummaryDescriptionControl : UserControl, IWizardPage
    {
        #region Data members
        /// <summary>
        /// Maps each primitive to the reactions chosen for it; the summary uses only whether an
        /// entry's array is empty, not the items themselves.
        /// </summary>
        private readonly IDictionary<DynamicPrimitive, Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction[]> _reactions;
        private readonly IDictionary<DynamicPrimitive, Transformation[]> _transformations;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox _textBox;
        #endregion
        #region Public Constructor
        public SummaryDescriptionControl(IDictionary<DynamicPrimitive, Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction[]> reactions,
                                         IDictionary<DynamicPrimitive, Transformation[]> transformations)
        {
            Constraints.ParameterNotNull(reactions, "reactions");
            Constraints.ParameterNotNull(transformations, "transformations");

            this.InitializeComponent();

            // Stored after InitializeComponent; this order works because the maps are first read
            // in the Load handler, not during designer setup.
            _reactions = reactions;
            _transformations = transformations;
        }
        #endregion

        #region IWizardPage Members
        public Control Control
        {
            get { return this; }
        }

        public bool Verify(WizardAction action)
        {
            // Always true, so this page accepts every wizard action.
            return true;
        }

        public event SetDirtyDelegate SetDirtyEvent;
        #endregion
        #region Event Handlers
        /// <summary>
        /// The text is composed each time Load fires, so entries added to the maps after loading do
        /// not show until Load runs again.
        /// </summary>
        private void SummaryDescriptionControl_Load(object sender, EventArgs e)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Strings.Reactions_will_be_cleared);
            builder.AppendLine();
            foreach (KeyValuePair<DynamicPrimitive, Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction[]> pair in _reactions)
            {
                // Primitives with nothing chosen are skipped: with reactions {A: two items, B:
                // none}, only a tab followed by A's name is written under the heading.
                if (pair.Value.Length == 0)
                    continue;

                builder.AppendFormat("\t{0}", pair.Key.Name);
                builder.AppendLine();
            }

            // A blank line separates the reaction block from the transformation block; both
            // headings are written even when every primitive is skipped.
            builder.AppendLine();
            builder.AppendLine(Strings.Transformations_will_be_cleared);
            builder.AppendLine();
            foreach (KeyValuePair<DynamicPrimitive, Transformation[]> pair in _transformations)
            {
                if (pair.Value.Length == 0)
                    continue;

                builder.AppendFormat("\t{0}", pair.Key.Name);
                builder.AppendLine();
            }

            // The whole summary replaces the text box content in one assignment.
            _textBox.Text = builder.ToString();
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._textBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _textBox
            // 
            this._textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._textBox.Location = new System.Drawing.Point(0, 0);
            this._textBox.Multiline = true;
            this._textBox.Name = "_textBox";
            this._textBox.ReadOnly = true;
            this._textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._textBox.Size = new System.Drawing.Size(276, 267);
            this._textBox.TabIndex = 0;
            // 
            // SummaryDescriptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._textBox);
            this.Name = "SummaryDescriptionControl";
            this.Size = new System.Drawing.Size(276, 267);
            this.Load += new System.EventHandler(this.SummaryDescriptionControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
}
