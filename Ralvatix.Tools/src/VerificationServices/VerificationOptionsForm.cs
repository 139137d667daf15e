/*
 * Dialog that shows one editor per property of an IPropertiesContainer and writes the edited
 * values back when OK is clicked. The constructor lays out the fixed controls, then fills an inner
 * panel with generated controls. It keeps each generated control in a map keyed by the property's
 * Guid. Only Boolean properties get an editor, a CheckBox, and only they are written back. Cancel
 * writes nothing back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.VerificationServices
{
    internal class VerificationOptionsForm : Form
    {
        /// <summary>
        /// Filled in the same order as the container's properties; the OK handler depends on that
        /// order.
        /// </summary>
        private readonly Dictionary<Guid, Control> _dynamicControlsMap = new Dictionary<Guid, Control>();

        private readonly IPropertiesContainer _propertiesContainer;
        private readonly string _caption;
        private const string HelpTopicId = "";

        private readonly IContainer components = null;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel2;
        private Panel panel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label label1;
        private HelpProvider helpProvider1;

        public VerificationOptionsForm(string caption, IPropertiesContainer propertiesContainer)
        {
            // Must run before CreateDynamicControls, which adds controls to the panel created
            // here.
            InitializeComponent();
            _propertiesContainer = propertiesContainer;
            _caption = caption;
            CreateDynamicControls();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Walks from the last control down so that removing one does not shift the indexes
                // still to be visited.
                for (int n = flowLayoutPanel2.Controls.Count; n > 0; n--)
                {
                    var control = flowLayoutPanel2.Controls[n - 1];
                    flowLayoutPanel2.Controls.Remove(control);
                    control.Dispose();
                }
                _dynamicControlsMap.Clear();
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        private void CreateDynamicControls()
        {
            foreach (var entry in _propertiesContainer.Properties)
            {
                Control control = null;
                switch (entry.Value.Type)
                {
                    case PropertyType.Boolean:
                        control = CreateCheckBox(entry);
                        break;
                }
                // A non-Boolean property maps to null, which keeps one map entry per property.
                _dynamicControlsMap[entry.Key] = control;
                flowLayoutPanel2.Controls.Add(control);
            }
        }

        private CheckBox CreateCheckBox(KeyValuePair<Guid,PropertyDescriptor> entry)
        {
            CheckBox control = new CheckBox();
            control.AutoSize = true;
            control.Text =entry.Value.Name;
            // Starts from the property's current value, so an unchanged box writes the same value
            // back.
            control.Checked = entry.Value.GetBooleanValue();
            return control;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // Caption and button texts are applied on load, the button texts coming from the
            // localized Strings resources.
            Text = _caption;
            buttonOK.Text = Strings.Ok;
            buttonCancel.Text = Strings.Cancel;
        }

        private void OnOkButtonClicked(object sender, EventArgs e)
        {
            // Steps through the map alongside the properties and pairs them by position rather
            // than by key, so both must enumerate in the same order.
            var dynamicControlsMapEnumerator = _dynamicControlsMap.GetEnumerator();
            foreach (var descriptor in _propertiesContainer.Properties)
            {
                dynamicControlsMapEnumerator.MoveNext();
                var controlsPair = dynamicControlsMapEnumerator.Current;
                switch (descriptor.Value.Type)
                {
                    case PropertyType.Boolean:
                        {
                            var checkBox = controlsPair.Value as CheckBox;
                            if (checkBox != null)
                            {
                                descriptor.Value.SetValue(checkBox.Checked);
                            }
                        }
                        break;
                }   
            }
        }

        /// <summary>
        /// Builds the fixed layout inside an outer flow panel: the dynamic panel, a bordered label
        /// and the OK/Cancel panel. Sizes and texts are taken from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VerificationOptionsForm));
            flowLayoutPanel1 = new FlowLayoutPanel();
            flowLayoutPanel2 = new FlowLayoutPanel();
            label1 = new Label();
            panel1 = new Panel();
            buttonCancel = new Button();
            buttonOK = new Button();
            helpProvider1 = new HelpProvider();
            flowLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Controls.Add(flowLayoutPanel2);
            flowLayoutPanel1.Controls.Add(label1);
            flowLayoutPanel1.Controls.Add(panel1);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            helpProvider1.SetShowHelp(flowLayoutPanel1, (bool)resources.GetObject("flowLayoutPanel1.ShowHelp"));
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(flowLayoutPanel2, "flowLayoutPanel2");
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            helpProvider1.SetShowHelp(flowLayoutPanel2, (bool)resources.GetObject("flowLayoutPanel2.ShowHelp"));
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.BorderStyle = BorderStyle.Fixed3D;
            label1.Name = "label1";
            helpProvider1.SetShowHelp(label1, (bool)resources.GetObject("label1.ShowHelp"));
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Controls.Add(buttonCancel);
            panel1.Controls.Add(buttonOK);
            panel1.Name = "panel1";
            helpProvider1.SetShowHelp(panel1, (bool)resources.GetObject("panel1.ShowHelp"));
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.Name = "buttonCancel";
            helpProvider1.SetShowHelp(buttonCancel, (bool)resources.GetObject("buttonCancel.ShowHelp"));
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Name = "buttonOK";
            helpProvider1.SetShowHelp(buttonOK, (bool)resources.GetObject("buttonOK.ShowHelp"));
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new EventHandler(OnOkButtonClicked);
            // 
            // VerificationOptionsForm
            // 
            AcceptButton = buttonOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(flowLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VerificationOptionsForm";
            helpProvider1.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
            ShowInTaskbar = false;
            Load += new EventHandler(OnLoad);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
