/*
 * Shows a borderless pop-up form that hosts one editor control, built by a factory looked up from
 * the runtime settings and placed at the settings' rectangle. The form closes when it loses
 * activation, or on Escape or Return; Return first commits the editor. For calendar editors, the
 * close-on-deactivate handler is detached while the drop-down is open and reattached when it
 * closes. Closing from Deactivate is deferred through BeginInvoke.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Interfaces;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
    public class InputFieldForm : Form
    {
        IInputFieldEditor _editControl;
        readonly InputFieldRuntimeSettings _inputFieldSettings;
        

        public InputFieldForm()
        {
            InitializeComponent();
            // Losing activation is the normal way the pop-up dismisses itself without committing.
            Deactivate += CloseForm;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so InitializeComponent and the Deactivate
        /// hook are in place before the settings are checked and stored.
        /// </summary>
        public InputFieldForm(InputFieldRuntimeSettings inputFieldSettings)
            : this()
        {
            Constraints.ParameterNotNull(inputFieldSettings, "inputFieldSettings");

            _inputFieldSettings = inputFieldSettings;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            var rectangle = _inputFieldSettings.Rectangle;
            var inputFieldFactory = InputFieldFactoryRegister.GetFactory(_inputFieldSettings);
            var control = inputFieldFactory.CreateControl();
            if (control != null)
            {
                control.Width = rectangle.Width;
                control.Height = rectangle.Height;
                // The cast throws InvalidCastException if the factory's control does not implement
                // IInputFieldEditor.
                _editControl = (IInputFieldEditor)control;

                ICalendarInputFieldEditor calendareditControl = _editControl as ICalendarInputFieldEditor;
                if (calendareditControl != null)
                {
                    // Detached while the drop-down is open, so activation moving away does not
                    // close the form.
                    calendareditControl.DropDown += (p, g) => {
                        Deactivate -= CloseForm;                        
                    };

                    calendareditControl.CloseUp += (r, g) => {
                        Deactivate += CloseForm;
                        // After reattaching the handler, the form takes activation back so that a
                        // later loss of focus closes it again.
                        Activate();                        
                    };
                }
                
                SetBounds(rectangle.X, rectangle.Y, control.Width, control.Height);
                Controls.Add(control);
            }
        }

        private void CloseForm(object sender, EventArgs e)
        {
            // Queued rather than run at once, so the form is not closed and disposed while it is
            // still raising Deactivate.
            BeginInvoke((Action)(()=> {
                this.Close();
                this.Dispose();
            }));
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                // Detached before committing so that the close that follows does not also run
                // CloseForm.
                Deactivate -= CloseForm;
                if (_editControl != null)
                    _editControl.Commit();
            }
            // Escape closes the same way as Return but skips the commit.
            if ((keyData == Keys.Return) || (keyData == Keys.Escape))
            {
                Close();
                Dispose();
            }
                
            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private Container components;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputFieldForm));
            this.SuspendLayout();
            // 
            // Form
            // 
            resources.ApplyResources(this, "$this");
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "InputFieldForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += this.Form_Load;

            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #endregion
    }
}
