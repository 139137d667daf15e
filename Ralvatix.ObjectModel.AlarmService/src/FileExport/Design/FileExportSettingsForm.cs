/*
 * Runs a dialog that edits a copy of one event-protocol file-export options object: its name,
 * description, columns, export folder, file-name template, output format, coloring and header
 * flags. The constructor clones the options and fills the controls. Load then fills the format
 * list and selects the stored format, which draws the first file-name preview and sets which
 * checkboxes are shown. After that, edits to the folder, the template or the name rebuild the
 * preview through UpdateFileNameTemplate, which also enables OK from the path check and the
 * optional name validator. OK copies the controls into the clone, which callers read from
 * FileExportOptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Printing.Design;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Design
{
    public class FileExportSettingsForm : Form
    {
        /// <summary>
        /// Returns null when the name is acceptable, otherwise the message shown next to the name
        /// box.
        /// </summary>
        public delegate string UniqueNameValidator( string name, EventsProtocolFileExportOptions options );

        /// <summary>
        /// The copy being edited. Several handlers write into it as soon as a control changes, not
        /// only when OK is clicked.
        /// </summary>
        private readonly EventsProtocolFileExportOptions _fileExportOptions;
        /// <summary>
        /// The object the caller passed in. It is never written here and is only handed to the name
        /// validator.
        /// </summary>
        private readonly EventsProtocolFileExportOptions _sourceOptions;
        /// <summary>
        /// May be null, in which case every name is accepted.
        /// </summary>
        private readonly UniqueNameValidator _nameValidator;
        /// <summary>
        /// Starts true, matching the DefaultValue on IsDesignMode. Because the setter does nothing
        /// on an unchanged value, all controls start enabled.
        /// </summary>
        private bool _isDesignMode = true;

        /// <summary>
        /// One topic serves both the F1 help provider and the Help button.
        /// </summary>
        private const string HelpTopic = "ExportSettingsWindow";

        /// <summary>
        /// Holds the error provider, so Dispose releases it through this container.
        /// </summary>
        private IContainer components;
        private TextBox textBox1;
        private Label label1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewNumericUpDownColumn dataGridViewNumericUpDownColumn1;
        private DataGridComboBoxColumn dataGridComboBoxColumn1;
        private GroupBox m_GeneralSettingsGroupBox;
        private CheckBox isPrintHeader;
        private Button ok_button;
        private Button cancel_button;
        private Label label2;
        private TextBox settingsName;
        private ErrorProvider m_errorProvider;
        private Button _helpButton;
        private HelpProvider helpProvider1;
        private ColumnsSettingsEditorControl columnSettingsEditorControl1;
        private Button m_nameTemplateButton;
        private Button m_folderButton;
        private Label m_folderLabel;
        private Label m_nameTemplateLabel;
        private TextBox m_folderEdit;
        private TextBox m_nameTemplateEdit;
        private Label m_nameTemplateSample;
        private TextBox m_nameTemplateSampleEdit;
        private CheckBox m_coloringEventsCheckBox;
        private ContextMenu m_contextMenu;
        private ComboBox m_cbOutputFormat;
        private Label label3;

        /// <summary>
        /// Edits a new options object and skips name validation.
        /// </summary>
        public FileExportSettingsForm()
            : this( new EventsProtocolFileExportOptions(), null )
        {
        }

        /// <summary>
        /// Uses no name validator, so OK is never disabled because of the name.
        /// </summary>
        public FileExportSettingsForm( EventsProtocolFileExportOptions eventsProtocolFileExportOptions )
            : this( eventsProtocolFileExportOptions, null )
        {
        }

        /// <summary>
        /// Field initializers run once, before this constructor's body, so every preview made by
        /// this form uses the same sample time.
        /// </summary>
        private readonly DateTime m_sampleDate = DateTime.Now;

        /// <summary>
        /// options must not be null, because Clone is called on it directly.
        /// </summary>
        public FileExportSettingsForm( EventsProtocolFileExportOptions options, UniqueNameValidator nameValidator )
        {
            // Must come first, because every control used below is created there.
            InitializeComponent();

            // Edits go to a clone, so the caller's object is untouched. Callers read the result
            // through FileExportOptions, which returns this clone, not the object passed in.
            _fileExportOptions = (EventsProtocolFileExportOptions)options.Clone();
            _sourceOptions = options;

            // Each menu item's text is a part's description. OnNameTemplateMenu maps the clicked
            // text back to the template part itself.
            foreach ( string s in FileExportUtilities.FileExportNameTemplateParts )
            {
                m_contextMenu.MenuItems.Add( s, OnNameTemplateMenu );
            }

            _nameValidator = nameValidator;

            settingsName.Text = _fileExportOptions.Name;
            // Attached after the initial text is set, so construction does not run this handler.
            // The validator gets the caller's options, so the edited entry does not clash with
            // its own name.
            settingsName.TextChanged += OnSettingsNameChanged;

            // Setting Checked raises the CheckedChanged handlers wired in InitializeComponent,
            // which write the same value back into the clone.
            isPrintHeader.Checked = _fileExportOptions.PrintHeaderOnPages;
            textBox1.Text = _fileExportOptions.Description;

            // The editor starts from the clone's column settings. The edited columns are read back
            // only in OnOkButtonClick.
            columnSettingsEditorControl1.Initialize
            (
                _fileExportOptions.ColumnsSettings,
                new ColumnSettingsEditorControlContext
                {
                    CreationMode = CreationModes.Exporting
                }
            );

            m_folderEdit.Text = _fileExportOptions.ExportFolder;
            m_nameTemplateEdit.Text = _fileExportOptions.FileNameTemplate;
            // Draws the initial preview and path error state. The preview stays blank until Load
            // selects a format.
            m_folderEdit_TextChanged( this, null );
            m_coloringEventsCheckBox.Checked = _fileExportOptions.IsColoringEvents;

            // helpProvider1 is passed by ref, so the helper can replace the instance this form
            // holds.
            Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider( ref helpProvider1, this, HelpTopic );
        }

        private void OnNameTemplateMenu( object sender, EventArgs e )
        {
            Constraints.CheckNotNull( sender, "sender" );

            // Makes sure Insert below runs on a real string.
            if ( String.IsNullOrEmpty( m_nameTemplateEdit.Text ) )
            {
                m_nameTemplateEdit.Text = String.Empty;
            }

            var mi = (MenuItem)sender;

            // A negative Index would mean the item is not in a menu.
            if ( mi != null && mi.Index >= 0 )
            {
                string text = mi.Text;

                if ( !String.IsNullOrEmpty( text ) )
                {
                    // The part is inserted at the caret without replacing any selection. With text
                    // "ab" and the caret at 1, the result is "a" + part + "b".
                    int start = m_nameTemplateEdit.SelectionStart;
                    string nameTemplatePart = FileExportUtilities.GetNameTemplatePartFormDescription( text );

                    if ( !String.IsNullOrEmpty( nameTemplatePart ) && start >= 0 )
                    {
                        string name = m_nameTemplateEdit.Text.Insert( start, nameTemplatePart );
                        // Assigning Text raises TextChanged, so the preview is rebuilt with the
                        // new part.
                        m_nameTemplateEdit.Text = name;
                    }
                }
            }
        }

        /// <summary>
        /// Copies every control into the clone. The button's DialogResult then closes the form.
        /// </summary>
        private void OnOkButtonClick( object sender, EventArgs e )
        {
            _fileExportOptions.PrintHeaderOnPages = isPrintHeader.Checked;
            // This is the only place where the column editor's changes reach the options.
            _fileExportOptions.ColumnsSettings = columnSettingsEditorControl1.GetColumnSettings();
            _fileExportOptions.Description = textBox1.Text;
            _fileExportOptions.Name = settingsName.Text;
            _fileExportOptions.ExportFolder = m_folderEdit.Text;
            _fileExportOptions.FileNameTemplate = m_nameTemplateEdit.Text;
            _fileExportOptions.IsColoringEvents = m_coloringEventsCheckBox.Checked;
            // Needs a selected format. If none is selected, the cast yields null and reading
            // Format throws.
            ExportFileFormats format = ( (ExportFormatComboBoxItem) m_cbOutputFormat.SelectedItem ).Format;
            _fileExportOptions.OutputFormat = format;
        }

        private void OnSettingsNameChanged( object sender, EventArgs e )
        {
            // The validator's answer is applied to OK even when the folder path is invalid.
            bool isValid = ValidateData();
            ok_button.Enabled = isValid;
        }

        private bool ValidateData()
        {
            // With no validator the name always counts as valid.
            if ( _nameValidator != null )
            {
                string validationResult = _nameValidator( settingsName.Text, _sourceOptions );
                m_errorProvider.SetError( settingsName, validationResult );
                // Only null counts as valid. An empty string disables OK but shows no error icon.
                return validationResult == null;
            }

            return true;
        }

        /// <summary>
        /// Runs only through the IsDesignMode setter, and only when the value actually changes.
        /// </summary>
        private void OnDesignModeChanged()
        {
            // Only direct children are toggled. Controls inside the group box follow their
            // parent's Enabled state. Help and Cancel stay usable so a locked dialog can still be
            // closed.
            foreach ( Control control in this.Controls )
            {
                if ( control != _helpButton && control != cancel_button )
                    control.Enabled = _isDesignMode;
            }
        }

        private void OnHelpButtonClick( object sender, EventArgs e )
        {
            Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic( this, HelpTopic ); 
        }

        /// <summary>
        /// Holds the clone, not the caller's object. After Cancel it still carries the edits that
        /// handlers write at once: the name, the checkbox values and a folder picked through the
        /// browse dialog.
        /// </summary>
        public EventsProtocolFileExportOptions FileExportOptions
        {
            get { return _fileExportOptions; }
        }

        [DefaultValue( true )]
        public bool IsDesignMode
        {
            get { return _isDesignMode; }
            set
            {
                // An unchanged value returns early so the controls are not walked again.
                if ( _isDesignMode == value )
                {
                    return;
                }

                _isDesignMode = value;
                OnDesignModeChanged();
            }
        }

        /// <summary>
        /// Opens the folder picker, starting at the stored folder when there is one.
        /// </summary>
        private void m_folderButton_Click( object sender, EventArgs e )
        {
            var folderBrowserDialog = new FolderBrowserDialog
                                          {
                                              ShowNewFolderButton = true,
                                              SelectedPath =
                                                  string.IsNullOrEmpty( _fileExportOptions.ExportFolder )
                                                      ? string.Empty
                                                      : _fileExportOptions.ExportFolder,
                                              Description = Strings.SelectFolderToFileExport
                                          };

            // The using block disposes the dialog after it closes.
            using ( folderBrowserDialog )
            {
                if ( folderBrowserDialog.ShowDialog( this ) == DialogResult.OK )
                {
                    // The chosen path is stored in the options at once. Setting the box text then
                    // refreshes the preview.
                    _fileExportOptions.ExportFolder = folderBrowserDialog.SelectedPath;
                    // Assigning the box text raises TextChanged, which checks the path and
                    // rebuilds the preview.
                    m_folderEdit.Text = _fileExportOptions.ExportFolder;
                }
            }
        }

        /// <summary>
        /// Runs when the folder box loses focus. It sets the same error icon, on the browse button,
        /// that UpdateFileNameTemplate uses.
        /// </summary>
        private void m_folderEdit_Validating( object sender, CancelEventArgs e )
        {
            if ( !PathUtilities.IsValidPath( m_folderEdit.Text ) )
            {
                // Cancelling marks the path invalid; the form allows focus to move so Cancel and
                // close still work.
                e.Cancel = true;
                m_errorProvider.SetError( m_folderButton, Strings.InvalidPath );
            }
            else
            {
                // Passing null clears the error.
                m_errorProvider.SetError( m_folderButton, null );
            }
        }

        private void m_folderEdit_TextChanged( object sender, EventArgs e )
        {
            UpdateFileNameTemplate();
        }

        /// <summary>
        /// Rebuilds the preview from the folder text, the template and the clone's name, and
        /// decides whether OK is enabled. It is reached from the constructor, from the folder,
        /// template and name handlers, and from the format change.
        /// </summary>
        private void UpdateFileNameTemplate()
        {
            // Used only when the folder text is relative. A relative folder "out" is previewed as
            // this resource text followed by "out", while a rooted "C:\out" replaces it.
            string folderName = Strings.EmptyFolderName;
            if ( !PathUtilities.IsValidPath( m_folderEdit.Text ) )
            {
                m_errorProvider.SetError( m_folderButton, Strings.InvalidPath );
                m_errorProvider.SetIconAlignment( m_folderButton, ErrorIconAlignment.MiddleRight );
                // Both this path check and the name validator set ok_button.Enabled. A valid path
                // below still defers to the name validator.
                ok_button.Enabled = false;
                return;
            }
            // An empty message removes the error icon.
            m_errorProvider.SetError( m_folderButton, String.Empty );
            // Reached only when the path is valid, so OK here depends on the name alone.
            ok_button.Enabled = ValidateData();

            // A rooted folder is shown as typed. A relative one is shown after the EmptyFolderName
            // text, which affects only the preview.
            if ( Path.IsPathRooted( m_folderEdit.Text ) )
            {
                folderName = m_folderEdit.Text;
            }
            else
            {
                folderName += m_folderEdit.Text;
            }

            // The clone's name is kept current by settingsName_TextChanged, so the preview follows
            // the name box as the user types.
            string exportName = _fileExportOptions.Name;
            // Uses the date fixed at construction, so the preview does not change between
            // keystrokes.
            string fileName = FileExportUtilities.GenerateNameFromTemplate( m_nameTemplateEdit.Text, exportName, m_sampleDate );
            try
            {
                // The combo box stays empty until Load fills it, so calls made before then leave
                // the preview blank.
                if ( m_cbOutputFormat.SelectedItem != null )
                {
                    // The extension uses the enum display name. The combo box item text comes from
                    // the enum description set in Load, which can be different text.
                    string format = TypeUtilities.GetEnumValueDisplayName( ((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format, typeof(ExportFileFormats) );
                    
                    // The extension is the format's display name, so template output "x" gives
                    // "x." plus that name.
                    m_nameTemplateSampleEdit.Text = Path.Combine( folderName, fileName + "." + format );
                }

            }
            catch ( Exception ex )
            {
                // Path.Combine throws on invalid characters. The error is logged at Verbose and
                // the preview keeps its previous text.
                Log.TraceData( "AlarmService", TraceEventType.Verbose, 0, ex );
            }
        }

        private void UpdateCheckBoxesVisibility()
        {
            // Reads the selected item without a null check, so this must run only after a format
            // is selected.
            ExportFileFormats format = ((ExportFormatComboBoxItem) m_cbOutputFormat.SelectedItem).Format;
            // Both are hidden first, so any format not listed below shows neither checkbox.
            m_coloringEventsCheckBox.Visible = false;
            isPrintHeader.Visible = false;
            switch ( format )
            {
                case ExportFileFormats.Xml:
                case ExportFileFormats.Csv:
                    m_coloringEventsCheckBox.Visible = false;
                    // A hidden checkbox keeps its value, and OK still copies that value into the
                    // options.
                    isPrintHeader.Visible = true;
                    break;
                case ExportFileFormats.Xls:
                    m_coloringEventsCheckBox.Visible = true;
                    isPrintHeader.Visible = true;
                    break;
            }
        }

        private void m_nameTemplateButton_Click( object sender, EventArgs e )
        {
            // Point (0, Height) is the button's bottom-left corner in its own coordinates, so the
            // menu drops just below the button.
            var point = new System.Drawing.Point( 0, m_nameTemplateButton.Height );
            m_contextMenu.Show( m_nameTemplateButton, point );
        }

        /// <summary>
        /// Wired in InitializeComponent, before OnSettingsNameChanged is attached, so for each edit
        /// this runs first and OnSettingsNameChanged then sets OK.
        /// </summary>
        private void settingsName_TextChanged( object sender, EventArgs e )
        {
            // The name is written into the options at once so the preview can use it. The preview
            // is redrawn only when the template contains the export-name part.
            _fileExportOptions.Name = settingsName.Text;

            // Turns the export-name description into its template part, so a template that uses
            // the name can be found by a plain text search.
            string fileExportNamePart =
                FileExportUtilities.GetNameTemplatePartFormDescription( Strings.PartFileExportName );

            if ( m_nameTemplateEdit.Text.Contains( fileExportNamePart ) )
            {
                m_folderEdit_TextChanged( this, null );
            }
        }

        private void m_nameTemplateEdit_TextChanged( object sender, EventArgs e )
        {
            // Any template edit rebuilds the preview, including edits made through the parts menu.
            m_folderEdit_TextChanged( this, null );
        }

        /// <summary>
        /// Runs on every Checked change, including the one made when the constructor sets the box.
        /// </summary>
        private void m_coloringEventsCheckBox_CheckedChanged( object sender, EventArgs e )
        {
            // Written at once. OK writes the same value again.
            _fileExportOptions.IsColoringEvents = m_coloringEventsCheckBox.Checked;
        }

        private void isPrintHeader_CheckedChanged( object sender, EventArgs e )
        {
            _fileExportOptions.PrintHeaderOnPages = isPrintHeader.Checked;
        }

        /// <summary>
        /// Redraws the preview first, then shows or hides the checkboxes for the new format.
        /// </summary>
        private void comboBox1_SelectedIndexChanged( object sender, EventArgs e )
        {
            UpdateFileNameTemplate();
            UpdateCheckBoxesVisibility();
        }

        private void FileExportSettingsForm_Load( object sender, EventArgs e )
        {
            // The combo box lists the formats in the order this list gives them.
            List<ExportFileFormats> supportedFormats = EventsExportService.GetSupportedFormats();

            foreach ( ExportFileFormats exportFileFormats in supportedFormats )
            {
                string description = TypeUtilities.GetEnumValueDescription( exportFileFormats, typeof(ExportFileFormats) );
                m_cbOutputFormat.Items.Add( new ExportFormatComboBoxItem( exportFileFormats, description ) );
            }

            // If the stored format is not among the supported ones, FirstOrDefault returns the
            // enum's zero value, and that item is selected only if it is listed.
            ExportFileFormats selected = supportedFormats.FirstOrDefault( item => item == _fileExportOptions.OutputFormat );

            // With no supported formats nothing is selected, so no preview is drawn and no
            // checkbox visibility is set.
            if ( m_cbOutputFormat.Items.Count > 0 )
            {
                // Setting SelectedItem raises SelectedIndexChanged, which builds the first real
                // preview and sets checkbox visibility.
                foreach ( ExportFormatComboBoxItem item in
                    m_cbOutputFormat.Items.OfType<ExportFormatComboBoxItem>()
                        .Where( item => item.Format == selected ) )
                {
                    m_cbOutputFormat.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Controls on the form are released by base.Dispose. components holds only the non-control
        /// parts, such as the error provider.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Creates the controls, takes their text and layout from the form's resources, and wires
        /// the handlers. Handlers attached here also run for property changes made later in the
        /// constructor. Cancel has CausesValidation set to false, so it still closes the form while
        /// the folder box is invalid. OK's DialogResult closes the form after its Click handler has
        /// run.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager( typeof(FileExportSettingsForm) );
            textBox1 = new TextBox();
            label1 = new Label();
            m_GeneralSettingsGroupBox = new GroupBox();
            columnSettingsEditorControl1 = new ColumnsSettingsEditorControl();
            isPrintHeader = new CheckBox();
            ok_button = new Button();
            cancel_button = new Button();
            label2 = new Label();
            settingsName = new TextBox();
            m_errorProvider = new ErrorProvider( components );
            _helpButton = new Button();
            m_nameTemplateButton = new Button();
            m_folderButton = new Button();
            m_folderLabel = new Label();
            m_nameTemplateLabel = new Label();
            m_folderEdit = new TextBox();
            m_nameTemplateEdit = new TextBox();
            m_nameTemplateSample = new Label();
            m_nameTemplateSampleEdit = new TextBox();
            m_coloringEventsCheckBox = new CheckBox();
            m_cbOutputFormat = new ComboBox();
            label3 = new Label();
            helpProvider1 = new HelpProvider();
            m_contextMenu = new ContextMenu();
            dataGridViewNumericUpDownColumn1 = new DataGridViewNumericUpDownColumn();
            dataGridComboBoxColumn1 = new DataGridComboBoxColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            m_GeneralSettingsGroupBox.SuspendLayout();
            ( (ISupportInitialize)m_errorProvider ).BeginInit();
            SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources( textBox1, "textBox1" );
            textBox1.Name = "textBox1";
            helpProvider1.SetShowHelp( textBox1, (bool)resources.GetObject( "textBox1.ShowHelp" ) );
            // 
            // label1
            // 
            resources.ApplyResources( label1, "label1" );
            label1.Name = "label1";
            helpProvider1.SetShowHelp( label1, (bool)resources.GetObject( "label1.ShowHelp" ) );
            // 
            // m_GeneralSettingsGroupBox
            // 
            resources.ApplyResources( m_GeneralSettingsGroupBox, "m_GeneralSettingsGroupBox" );
            m_GeneralSettingsGroupBox.Controls.Add( columnSettingsEditorControl1 );
            m_GeneralSettingsGroupBox.Name = "m_GeneralSettingsGroupBox";
            helpProvider1.SetShowHelp( m_GeneralSettingsGroupBox, (bool)resources.GetObject( "m_GeneralSettingsGroupBox.ShowHelp" ) );
            m_GeneralSettingsGroupBox.TabStop = false;
            // 
            // columnSettingsEditorControl1
            // 
            resources.ApplyResources( columnSettingsEditorControl1, "columnSettingsEditorControl1" );
            columnSettingsEditorControl1.Name = "columnSettingsEditorControl1";
            helpProvider1.SetShowHelp( columnSettingsEditorControl1, (bool)resources.GetObject( "columnSettingsEditorControl1.ShowHelp" ) );
            // 
            // isPrintHeader
            // 
            resources.ApplyResources( isPrintHeader, "isPrintHeader" );
            isPrintHeader.Name = "isPrintHeader";
            helpProvider1.SetShowHelp( isPrintHeader, (bool)resources.GetObject( "isPrintHeader.ShowHelp" ) );
            isPrintHeader.UseVisualStyleBackColor = true;
            isPrintHeader.CheckedChanged += isPrintHeader_CheckedChanged;
            // 
            // ok_button
            // 
            resources.ApplyResources( ok_button, "ok_button" );
            ok_button.DialogResult = DialogResult.OK;
            ok_button.Name = "ok_button";
            helpProvider1.SetShowHelp( ok_button, (bool)resources.GetObject( "ok_button.ShowHelp" ) );
            ok_button.UseVisualStyleBackColor = true;
            ok_button.Click += OnOkButtonClick;
            // 
            // cancel_button
            // 
            resources.ApplyResources( cancel_button, "cancel_button" );
            cancel_button.CausesValidation = false;
            cancel_button.DialogResult = DialogResult.Cancel;
            cancel_button.Name = "cancel_button";
            helpProvider1.SetShowHelp( cancel_button, (bool)resources.GetObject( "cancel_button.ShowHelp" ) );
            cancel_button.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources( label2, "label2" );
            label2.Name = "label2";
            helpProvider1.SetShowHelp( label2, (bool)resources.GetObject( "label2.ShowHelp" ) );
            // 
            // settingsName
            // 
            resources.ApplyResources( settingsName, "settingsName" );
            m_errorProvider.SetIconAlignment( settingsName, (ErrorIconAlignment)resources.GetObject( "settingsName.IconAlignment" ) );
            settingsName.Name = "settingsName";
            helpProvider1.SetShowHelp( settingsName, (bool)resources.GetObject( "settingsName.ShowHelp" ) );
            settingsName.TextChanged += settingsName_TextChanged;
            // 
            // m_errorProvider
            // 
            m_errorProvider.ContainerControl = this;
            // 
            // _helpButton
            // 
            resources.ApplyResources( _helpButton, "_helpButton" );
            _helpButton.Name = "_helpButton";
            helpProvider1.SetShowHelp( _helpButton, (bool)resources.GetObject( "_helpButton.ShowHelp" ) );
            _helpButton.UseVisualStyleBackColor = true;
            _helpButton.Click += OnHelpButtonClick;
            // 
            // m_nameTemplateButton
            // 
            resources.ApplyResources( m_nameTemplateButton, "m_nameTemplateButton" );
            m_nameTemplateButton.Name = "m_nameTemplateButton";
            helpProvider1.SetShowHelp( m_nameTemplateButton, (bool)resources.GetObject( "m_nameTemplateButton.ShowHelp" ) );
            m_nameTemplateButton.UseVisualStyleBackColor = true;
            m_nameTemplateButton.Click += m_nameTemplateButton_Click;
            // 
            // m_folderButton
            // 
            resources.ApplyResources( m_folderButton, "m_folderButton" );
            m_folderButton.Name = "m_folderButton";
            helpProvider1.SetShowHelp( m_folderButton, (bool)resources.GetObject( "m_folderButton.ShowHelp" ) );
            m_folderButton.UseVisualStyleBackColor = true;
            m_folderButton.Click += m_folderButton_Click;
            // 
            // m_folderLabel
            // 
            resources.ApplyResources( m_folderLabel, "m_folderLabel" );
            m_folderLabel.Name = "m_folderLabel";
            helpProvider1.SetShowHelp( m_folderLabel, (bool)resources.GetObject( "m_folderLabel.ShowHelp" ) );
            // 
            // m_nameTemplateLabel
            // 
            resources.ApplyResources( m_nameTemplateLabel, "m_nameTemplateLabel" );
            m_nameTemplateLabel.Name = "m_nameTemplateLabel";
            helpProvider1.SetShowHelp( m_nameTemplateLabel, (bool)resources.GetObject( "m_nameTemplateLabel.ShowHelp" ) );
            // 
            // m_folderEdit
            // 
            resources.ApplyResources( m_folderEdit, "m_folderEdit" );
            m_folderEdit.Name = "m_folderEdit";
            helpProvider1.SetShowHelp( m_folderEdit, (bool)resources.GetObject( "m_folderEdit.ShowHelp" ) );
            m_folderEdit.TextChanged += m_folderEdit_TextChanged;
            m_folderEdit.Validating += m_folderEdit_Validating;
            // 
            // m_nameTemplateEdit
            // 
            resources.ApplyResources( m_nameTemplateEdit, "m_nameTemplateEdit" );
            m_nameTemplateEdit.Name = "m_nameTemplateEdit";
            helpProvider1.SetShowHelp( m_nameTemplateEdit, (bool)resources.GetObject( "m_nameTemplateEdit.ShowHelp" ) );
            m_nameTemplateEdit.TextChanged += m_nameTemplateEdit_TextChanged;
            // 
            // m_nameTemplateSample
            // 
            resources.ApplyResources( m_nameTemplateSample, "m_nameTemplateSample" );
            m_nameTemplateSample.Name = "m_nameTemplateSample";
            helpProvider1.SetShowHelp( m_nameTemplateSample, (bool)resources.GetObject( "m_nameTemplateSample.ShowHelp" ) );
            // 
            // m_nameTemplateSampleEdit
            // 
            resources.ApplyResources( m_nameTemplateSampleEdit, "m_nameTemplateSampleEdit" );
            m_nameTemplateSampleEdit.MinimumSize = new Size( 4, 50 );
            m_nameTemplateSampleEdit.Name = "m_nameTemplateSampleEdit";
            m_nameTemplateSampleEdit.ReadOnly = true;
            helpProvider1.SetShowHelp( m_nameTemplateSampleEdit, (bool)resources.GetObject( "m_nameTemplateSampleEdit.ShowHelp" ) );
            // 
            // m_coloringEventsCheckBox
            // 
            resources.ApplyResources( m_coloringEventsCheckBox, "m_coloringEventsCheckBox" );
            m_coloringEventsCheckBox.Name = "m_coloringEventsCheckBox";
            helpProvider1.SetShowHelp( m_coloringEventsCheckBox, (bool)resources.GetObject( "m_coloringEventsCheckBox.ShowHelp" ) );
            m_coloringEventsCheckBox.UseVisualStyleBackColor = true;
            m_coloringEventsCheckBox.CheckedChanged += m_coloringEventsCheckBox_CheckedChanged;
            // 
            // m_cbOutputFormat
            // 
            resources.ApplyResources( m_cbOutputFormat, "m_cbOutputFormat" );
            m_cbOutputFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbOutputFormat.FormattingEnabled = true;
            m_cbOutputFormat.Name = "m_cbOutputFormat";
            helpProvider1.SetShowHelp( m_cbOutputFormat, (bool)resources.GetObject( "m_cbOutputFormat.ShowHelp" ) );
            m_cbOutputFormat.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            // 
            // label3
            // 
            resources.ApplyResources( label3, "label3" );
            label3.Name = "label3";
            helpProvider1.SetShowHelp( label3, (bool)resources.GetObject( "label3.ShowHelp" ) );
            // 
            // dataGridViewNumericUpDownColumn1
            // 
            dataGridViewNumericUpDownColumn1.Frozen = true;
            resources.ApplyResources( dataGridViewNumericUpDownColumn1, "dataGridViewNumericUpDownColumn1" );
            dataGridViewNumericUpDownColumn1.Name = "dataGridViewNumericUpDownColumn1";
            dataGridViewNumericUpDownColumn1.ReadOnly = true;
            // 
            // dataGridComboBoxColumn1
            // 
            dataGridComboBoxColumn1.DropDownStyle = ComboBoxStyle.Simple;
            dataGridComboBoxColumn1.Frozen = true;
            resources.ApplyResources( dataGridComboBoxColumn1, "dataGridComboBoxColumn1" );
            dataGridComboBoxColumn1.Items = (List<object>)resources.GetObject( "dataGridComboBoxColumn1.Items" );
            dataGridComboBoxColumn1.Name = "dataGridComboBoxColumn1";
            dataGridComboBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.Frozen = true;
            resources.ApplyResources( dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1" );
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // FileExportSettingsForm
            // 
            AcceptButton = ok_button;
            AutoValidate = AutoValidate.EnableAllowFocusChange;
            resources.ApplyResources( this, "$this" );
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancel_button;
            Controls.Add( label3 );
            Controls.Add( m_cbOutputFormat );
            Controls.Add( m_coloringEventsCheckBox );
            Controls.Add( m_nameTemplateSample );
            Controls.Add( m_nameTemplateSampleEdit );
            Controls.Add( m_nameTemplateButton );
            Controls.Add( m_folderButton );
            Controls.Add( m_folderLabel );
            Controls.Add( m_nameTemplateLabel );
            Controls.Add( m_folderEdit );
            Controls.Add( m_nameTemplateEdit );
            Controls.Add( isPrintHeader );
            Controls.Add( _helpButton );
            Controls.Add( settingsName );
            Controls.Add( label2 );
            Controls.Add( cancel_button );
            Controls.Add( ok_button );
            Controls.Add( m_GeneralSettingsGroupBox );
            Controls.Add( label1 );
            Controls.Add( textBox1 );
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FileExportSettingsForm";
            helpProvider1.SetShowHelp( this, (bool)resources.GetObject( "$this.ShowHelp" ) );
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Load += FileExportSettingsForm_Load;
            m_GeneralSettingsGroupBox.ResumeLayout( false );
            ( (ISupportInitialize)m_errorProvider ).EndInit();
            ResumeLayout( false );
            PerformLayout();
        }
    }
}
