/*
 * Edits a private copy of an events-protocol print options object in a dialog. The constructor
 * clones the given options and their printer and page settings, then loads them into the controls.
 * The printer and page buttons open dialogs on those cloned settings. OK writes every control
 * value back into the clone, which callers read through PrintOptions, so the caller's own object
 * is never touched. Typing a name runs the optional validator, and IsDesignMode switches the form
 * between editable and read-only.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

namespace Ralvatix.ObjectModel.AlarmService.Printing.Design
{
    public partial class PrintSettingsForm : Form
    {
        private readonly EventsProtocolPrintOptions _printOptions;
        
        /// <summary>
        /// Returns an error message for the proposed name, or null when the name is acceptable.
        /// </summary>
        public delegate string UniqueNameValidator(string name,  EventsProtocolPrintOptions options);
        private readonly UniqueNameValidator _nameValidator;
        
        private const string HelpTopic = "PrintSettingsWindow";
        
        public PrintSettingsForm() : this(new EventsProtocolPrintOptions(), null) { }

        public PrintSettingsForm(EventsProtocolPrintOptions eventsProtocolPrintOptions) : this(eventsProtocolPrintOptions,null) { }

        private System.Drawing.Printing.PrinterSettings _printerSettings = new System.Drawing.Printing.PrinterSettings();

        private System.Drawing.Printing.PageSettings _pageSettings = PrintHelper.CreatePageSettings();

        private bool _isDesignMode = true;

        public PrintSettingsForm(EventsProtocolPrintOptions options, UniqueNameValidator nameValidator)
        {
            InitializeComponent();
            _nameValidator = nameValidator;
            // Cloning means Cancel leaves the caller's options as they were; options must not be
            // null here.
            _printOptions = (EventsProtocolPrintOptions)options.Clone();

            settingsName.Text = options.Name;
            // The handler is attached after the text is set, so the first name is not validated
            // and OK starts enabled.
            settingsName.TextChanged += OnSettingsNameChanged;

            isPrintPageNumber.Checked = options.PrintPageNumbers;
            isPrintHeader.Checked = options.PrintHeaderOnPages;
            _grayScaleColored.Checked = options.PrintInGrayScale;
            textBox1.Text = options.Description;
            _printerSettings = (System.Drawing.Printing.PrinterSettings)options.PrinterSettings.Clone();
            _pageSettings = (System.Drawing.Printing.PageSettings)options.PageSettings.Clone(); 

            columnSettingsEditorControl1.Initialize(options.ColumnsSettings);

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopic);
        }

        private void OnPrinterSettingsClick(object sender, EventArgs e)
        {
            // The document holds the form's own settings object, so any change made to it through
            // the document is what OK stores.
            PrintHelper.ShowPrinterSettingsDialog(new PrintDocument { PrinterSettings = _printerSettings });           
        }

        private void OnPageSettingsClick(object sender, EventArgs e)
        {
            PrintHelper.ShowPageSetupDialog(new PrintDocument { DefaultPageSettings = _pageSettings });
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // These are the same objects the dialogs worked on, or whatever the public setters put
            // in their place.
            _printOptions.PrinterSettings = _printerSettings;
            _printOptions.PageSettings = _pageSettings;
            _printOptions.PrintPageNumbers = isPrintPageNumber.Checked;
            _printOptions.PrintHeaderOnPages = isPrintHeader.Checked;
            _printOptions.PrintInGrayScale = _grayScaleColored.Checked;            
            _printOptions.ColumnsSettings = columnSettingsEditorControl1.GetColumnSettings();
            _printOptions.Description = textBox1.Text;
            _printOptions.Name = settingsName.Text;
        }

        private void OnSettingsNameChanged(object sender, EventArgs e)
        {
            // For example, if the validator returns "Name exists", the icon shows next to the name
            // box and OK is disabled. A null result clears the icon and enables OK again.
            var isValid = ValidateData();
            ok_button.Enabled = isValid;
        }

        private bool ValidateData()
        {
            if (_nameValidator != null)
            {
                var message = _nameValidator(settingsName.Text, _printOptions);
                errorProvider1.SetError(settingsName, message);
                // With no validator, any name, including an empty one, counts as valid.
                return message == null;
            }
            return true;
        }

        private void OnDesignModeChanged()
        {
            // Only top-level controls are switched; the column editor follows its group box. Help
            // and Cancel stay usable, so a read-only form can still be closed.
            foreach (Control c in Controls)
            {
                if (c == _helpButton || c == cancel_button) continue;
                c.Enabled = _isDesignMode;
            }
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopic);
        }

        public PrinterSettings PrinterSettings
        {
            get { return _printerSettings; }
            set { _printerSettings = value; }
        }

        public PageSettings PageSettings
        {
            get { return _pageSettings; }
            set { _pageSettings = value; }
        }

        public EventsProtocolPrintOptions PrintOptions
        {
            get { return _printOptions; }
        }

        [DefaultValue(true)]
        public bool IsDesignMode
        {
            get { return _isDesignMode; }
            set
            {
                // Skipping equal values avoids walking the controls again.
                if (_isDesignMode == value) return;
                _isDesignMode = value;
                OnDesignModeChanged();
            }
        }
    }
}
