using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Clients.OPCDAClient.Design;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using System.Globalization;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.OPCDAConnector.Design
{
  //============================================================
  // sealed class AddOPCGroupDialog

  /// <summary>
  ///   Represents a dialog box, which enables a user to specify the OPCDaGroup object properties
  ///   before creation of the OPCDaGroup object.
  /// </summary>
  internal sealed class AddOPCGroupDialog : System.Windows.Forms.Form
  {
    //------------------------------------------------------------
    // constructor

    /// <summary>
    ///   Initializes a new instance of the AddOPCGroupDialog class with the specified collection of all group names.
    /// </summary>
    /// <param name="parentNames">
    ///   The collection of all group names that is already defined on the server.
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///   The <paramref name="parentNames"/> is a null reference.
    /// </exception>
    public AddOPCGroupDialog(INamedItemCollection parentNames)
    {
      // The collection is checked before it is stored, so uniqueness checks on OK never see null.
      Constraints.CheckNotNull(parentNames, "parentNames");

      m_parentNames = parentNames;
      
      // InitializeComponent creates helpProvider1, so the help setup must come after it. The field
      // is passed by ref and may be reassigned.
      InitializeComponent();

      HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
    } // constructor

    //------------------------------------------------------------
    // properties

    /// <summary>
    ///   Gets the group name.
    /// </summary>
    public string GroupName
    {
      get
      {
        // The raw text is returned, with no trimming, as it was validated on OK.
        return m_nameTextBox.Text;
      } // get
    } // prop GroupName

    /// <summary>
    ///   Gets the group state parameter indicates whether OPC Group refreshing is enabled or disabled.
    /// </summary>
    public bool IsRefreshEnabled
    {
      get
      {
        return m_OPCDAGroupSettingsControl.IsRefreshEnabled;
      }
    } // prop IsRefreshEnabled

    /// <summary>
    ///   Gets the group state parameter indicates whether OPC Group refreshing attributes is enabled or disabled.
    /// </summary>
    public bool IsRefreshAttributesEnabled
    {
      get
      {
        return m_OPCDAGroupSettingsControl.IsRefreshAttributesEnabled;
      }
    } // prop IsRefreshAttributesEnabled

    /// <summary>
    ///   Gets the group state parameter determines update rate of all OPC Tags refreshing (in ms).
    /// </summary>
    public int ReadInterval
    {
      get
      {
        return m_OPCDAGroupSettingsControl.ReadInterval;
      }
    } // prop ReadInterval

    /// <summary>
    ///   Gets the group state parameter determines update rate of all OPC Tags attributes refreshing (in ms).
    /// </summary>
    public int ReadAttributesInterval
    {
      get
      {
        return m_OPCDAGroupSettingsControl.ReadAttributesInterval;
      }
    } // prop ReadAttributesInterval

    //------------------------------------------------------------
    // event handlers

    private void OnOKButton(object sender, EventArgs e)
    {
      // Marks from an earlier attempt are cleared, so only the current failure is flagged.
      m_errorProvider.Clear();

      // Only an empty name is rejected here. The text is then checked for uniqueness exactly as
      // typed.
      if (m_nameTextBox.Text.Length == 0)
      {
        m_errorProvider.SetError(m_nameTextBox, Strings.EnterGroupName);

        MessageBox.Show(
          Strings.EnterGroupName,
          HostConfiguration.Instance.Name,
          MessageBoxButtons.OK,
          MessageBoxIcon.Warning,
          MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(this));

        // The designer gives the OK button DialogResult.OK, which is applied to the form before
        // this handler runs. Resetting the result to None keeps the dialog open so the user can
        // correct the name.
        this.DialogResult = DialogResult.None;
        return;
      }

      // The name must not match any group already in the collection. IndexByName returns -1 when
      // no match is found.
      if (m_parentNames.IndexByName(m_nameTextBox.Text) != -1)
      {
        m_errorProvider.SetError(m_nameTextBox, Strings.EnterUniqueGroupName);

        MessageBox.Show(
          Strings.EnterUniqueGroupName,
          HostConfiguration.Instance.Name,
          MessageBoxButtons.OK,
          MessageBoxIcon.Warning,
          MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(this));

        this.DialogResult = DialogResult.None;
        return;
      }

      string errorMessage;
      // The settings are validated only after the name passes both checks. Their failure is
      // reported by message box alone, with no error provider mark.
      if (!m_OPCDAGroupSettingsControl.Validate(out errorMessage))
      {
        MessageBox.Show(
          errorMessage,
          HostConfiguration.Instance.Name,
          MessageBoxButtons.OK,
          MessageBoxIcon.Warning,
          MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(this));

        this.DialogResult = DialogResult.None;
        return;
      }
    } // OnOKButton

    private void OnHelpButton(object sender, EventArgs e)
    {
      HelpUtilities.ShowTopic(this, HelpTopicId);
    } // OnHelpButton

    //------------------------------------------------------------
    // protected methods

    /// <summary>This member overrides Form.Dispose.</summary>
    protected override void Dispose(bool disposing)
    {
      // The components container owns the error provider and is disposed together with the form.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      } // if

      base.Dispose(disposing);
    } // Dispose

    //------------------------------------------------------------
    // private methods

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddOPCGroupDialog));
      this.m_cancelButton = new System.Windows.Forms.Button();
      this.m_OKButton = new System.Windows.Forms.Button();
      this.m_helpButton = new System.Windows.Forms.Button();
      this.m_bottomLabel = new System.Windows.Forms.Label();
      this.m_mainGroupBox = new System.Windows.Forms.GroupBox();
      this.m_nameLabel = new System.Windows.Forms.Label();
      this.m_nameTextBox = new System.Windows.Forms.TextBox();
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.m_OPCDAGroupSettingsControl = new OPCDAGroupSettingsControl();
      this.m_mainGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(m_errorProvider)).BeginInit();
      this.SuspendLayout();
      resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Name = "m_cancelButton";
      this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
      this.m_cancelButton.UseVisualStyleBackColor = true;
      resources.ApplyResources(this.m_OKButton, "m_OKButton");
      this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_OKButton.Name = "m_OKButton";
      this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
      this.m_OKButton.UseVisualStyleBackColor = true;
      this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
      resources.ApplyResources(this.m_helpButton, "m_helpButton");
      this.m_helpButton.Name = "m_helpButton";
      this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
      this.m_helpButton.UseVisualStyleBackColor = true;
      this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
      resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
      this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_bottomLabel.Name = "m_bottomLabel";
      this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
      resources.ApplyResources(this.m_mainGroupBox, "m_mainGroupBox");
      this.m_mainGroupBox.Controls.Add(this.m_nameLabel);
      this.m_mainGroupBox.Controls.Add(this.m_nameTextBox);
      this.m_mainGroupBox.Name = "m_mainGroupBox";
      this.helpProvider1.SetShowHelp(this.m_mainGroupBox, ((bool)(resources.GetObject("m_mainGroupBox.ShowHelp"))));
      this.m_mainGroupBox.TabStop = false;
      resources.ApplyResources(this.m_nameLabel, "m_nameLabel");
      this.m_nameLabel.Name = "m_nameLabel";
      this.helpProvider1.SetShowHelp(this.m_nameLabel, ((bool)(resources.GetObject("m_nameLabel.ShowHelp"))));
      resources.ApplyResources(this.m_nameTextBox, "m_nameTextBox");
      this.m_nameTextBox.Name = "m_nameTextBox";
      this.helpProvider1.SetShowHelp(this.m_nameTextBox, ((bool)(resources.GetObject("m_nameTextBox.ShowHelp"))));
      this.m_errorProvider.ContainerControl = this;
      resources.ApplyResources(this.m_OPCDAGroupSettingsControl, "m_OPCDAGroupSettingsControl");
      this.m_OPCDAGroupSettingsControl.IsDirty = false;
      this.m_OPCDAGroupSettingsControl.Name = "m_OPCDAGroupSettingsControl";
      this.helpProvider1.SetShowHelp(this.m_OPCDAGroupSettingsControl, ((bool)(resources.GetObject("m_OPCDAGroupSettingsControl.ShowHelp"))));
      this.AcceptButton = this.m_OKButton;
      this.CancelButton = this.m_cancelButton;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.m_OPCDAGroupSettingsControl);
      this.Controls.Add(this.m_mainGroupBox);
      this.Controls.Add(this.m_bottomLabel);
      this.Controls.Add(this.m_helpButton);
      this.Controls.Add(this.m_OKButton);
      this.Controls.Add(this.m_cancelButton);
      this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
      this.MinimizeBox = false;
      this.Name = "AddOPCGroupDialog";
      this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.m_mainGroupBox.ResumeLayout(false);
      this.m_mainGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(m_errorProvider)).EndInit();
      this.ResumeLayout(false);
    } // InitializeComponent

    //------------------------------------------------------------
    // private fields

    private readonly INamedItemCollection m_parentNames;
    private const string HelpTopicId = "opcda_group_create";

    // control enumerator
    private IContainer components = null;

    private System.Windows.Forms.Button m_cancelButton;
    private System.Windows.Forms.Button m_OKButton;
    private System.Windows.Forms.Button m_helpButton;
    private System.Windows.Forms.Label m_bottomLabel;
    private System.Windows.Forms.GroupBox m_mainGroupBox;
    private System.Windows.Forms.Label m_nameLabel;
    private System.Windows.Forms.TextBox m_nameTextBox;
    private OPCDAGroupSettingsControl m_OPCDAGroupSettingsControl;
    private System.Windows.Forms.ErrorProvider m_errorProvider;
    private HelpProvider helpProvider1;
  } // class AddOPCGroupDialog

  //============================================================
  // sealed class AddOPCTagsDialog
  
  /// <summary>
  ///   Represents a dialog box that enables a user to select OPC items.
  /// </summary>
  internal sealed class AddOPCTagsDialog : Form
  {
    //------------------------------------------------------------
    // constructor
    
    /// <overloads>
    ///   Initializes a new instance of the AddTagsDialog class.
    /// </overloads>

    /// <summary>
    ///   Initializes a new instance of the <see cref="AddOPCTagsDialog"/> class
    ///   with the specified information about OPC Server.
    /// </summary>
    /// <param name="serverId">
    ///   The unique identifier that specifies OPC Server.
    /// </param>
    /// <param name="serverName">
    ///   The programmatic identifier that specifies OPC Server.
    /// </param>
    /// <param name="computer">
    ///   The net computer name that specifies OPC Server if OPC Server is remote one.
    /// </param>
    /// <param name="items">
    ///   The array of <see cref="OPCItem"/> objects which represents the OPC Items being selected.
    /// </param>
    public AddOPCTagsDialog(
      Guid serverId,
      string serverName,
      string computer,
      OPCItem[] items,
      bool isReadOnly)
      : this(serverId, serverName, computer, items, CultureInfo.CurrentUICulture.LCID, isReadOnly)
    {
    } // constructor

    /// <summary>
    ///   Initializes a new instance of the <see cref="AddOPCTagsDialog"/> class
    ///   with the specified information about OPC Server.
    /// </summary>
    /// <param name="serverId">
    ///   The unique identifier that specifies OPC Server.
    /// </param>
    /// <param name="serverName">
    ///   The programmatic identifier that specifies OPC Server.
    /// </param>
    /// <param name="computer">
    ///   The net computer name that specifies OPC Server if OPC Server is remote one.
    /// </param>
    /// <param name="items">
    ///   The array of <see cref="OPCItem"/> objects which represents the OPC Items being selected.
    /// </param>
    /// <param name="langId">
    ///   The language identifier used to get item names.
    /// </param>
    public AddOPCTagsDialog(
      Guid serverId,
      string serverName,
      string computer,
      OPCItem[] items,
      int langId,
      bool isReadOnly)
    {
      InitializeComponent();

      // This must follow InitializeComponent for the same reason as in the group dialog.
      HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

      m_selectOPCTagsControl.ServerInfo = new OPCServerInfo(serverId, serverName, string.Empty);
      m_selectOPCTagsControl.ComputerName = computer;
      m_selectOPCTagsControl.SetSelectedOPCItems(items, langId);

      // The loaded count is the baseline for the license check on OK. Because its Length is read
      // here, items must not be null.
      m_loadItemsCount = items.Length;

      // If the initial refresh fails, setting Cancel closes the modal dialog, and callers see it
      // as cancelled.
      m_selectOPCTagsControl.OnInitialRefreshCompletedWithError += delegate(Object sender, EventArgs e)
      {
        this.DialogResult = DialogResult.Cancel;
      };

      // In read-only mode only Cancel and Help stay usable, so the dialog cannot end with OK.
      if (isReadOnly)
      {
        m_OKButton.Enabled = false;
        m_selectOPCTagsControl.Enabled = false;
      }
    } // constructor

    //------------------------------------------------------------
    // public members

    public OPCItem[] GetSelectedOPCItems()
    {
      return m_selectOPCTagsControl.GetSelectedOPCItems();
    } // GetSelectedOPCItems

    //------------------------------------------------------------
    // event handlers
    
    private void m_OKButton_Click(object sender, EventArgs e)
    {
      try
      {
        int selectedTagsCount = m_selectOPCTagsControl.SelectedTagsCount;
        // With nothing selected, no license check is made and the dialog closes with OK.
        if (selectedTagsCount > 0)
        {
          TagsSourcesLicense license = new TagsSourcesLicense();
          // Only items beyond those loaded into the dialog are checked against the license. For
          // example, with 10 loaded and 12 selected, the check covers 2 items.
          license.Check(selectedTagsCount - m_loadItemsCount);
        }
      }
      catch (Ralvatix.Tools.Security.LicenseException ex)
      {
        // The license failure is traced before the user is asked, so it is logged whatever the
        // answer.
        OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, ex);

        // The question is appended to the license message, so the user sees the reason before
        // deciding.
        string question = ex.Message + Strings.AddUnlicensedTagsQuestion;

        if (MessageBox.Show(
          question,
          HostConfiguration.Instance.Name,
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Warning,
          MessageBoxDefaultButton.Button1,
          UIUtilities.CreateMessageBoxOptions(null)) == DialogResult.Yes)
        {
          // Answering Yes accepts the selection even though it exceeds the license. Answering No
          // leaves DialogResult unset, so the dialog stays open, because this OK button has no
          // designer DialogResult.
          this.DialogResult = DialogResult.OK;
        }
        return;
      }

      // This is reached only when the license check passed or was skipped.
      this.DialogResult = DialogResult.OK;
    } // m_OKButton_Click

    private void OnHelpButton(object sender, EventArgs e)
    {
      HelpUtilities.ShowTopic(this, HelpTopicId);
    } // OnHelpButton

    //------------------------------------------------------------
    // protected methods

    /// <summary>This member overrides Form.Dispose.</summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      } // if

      base.Dispose(disposing);
    } // Dispose

    //------------------------------------------------------------
    // private methods

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddOPCTagsDialog));
      this.m_cancelButton = new System.Windows.Forms.Button();
      this.m_OKButton = new System.Windows.Forms.Button();
      this.m_helpButton = new System.Windows.Forms.Button();
      this.m_bottomLabel = new System.Windows.Forms.Label();
      this.m_selectOPCTagsControl = new Ralvatix.Clients.OPCDAClient.Design.SelectOPCTagsControl();
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      this.SuspendLayout();
      resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Name = "m_cancelButton";
      this.m_cancelButton.UseVisualStyleBackColor = true;
      resources.ApplyResources(this.m_OKButton, "m_OKButton");
      this.m_OKButton.Name = "m_OKButton";
      this.m_OKButton.UseVisualStyleBackColor = true;
      this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
      resources.ApplyResources(this.m_helpButton, "m_helpButton");
      this.m_helpButton.Name = "m_helpButton";
      this.m_helpButton.UseVisualStyleBackColor = true;
      this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
      resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
      this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_bottomLabel.Name = "m_bottomLabel";
      resources.ApplyResources(this.m_selectOPCTagsControl, "m_selectOPCTagsControl");
      this.m_selectOPCTagsControl.Name = "m_selectOPCTagsControl";
      this.AcceptButton = this.m_OKButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_cancelButton;
      this.Controls.Add(this.m_selectOPCTagsControl);
      this.Controls.Add(this.m_bottomLabel);
      this.Controls.Add(this.m_helpButton);
      this.Controls.Add(this.m_OKButton);
      this.Controls.Add(this.m_cancelButton);
      this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
      this.MinimizeBox = false;
      this.Name = "AddOPCTagsDialog";
      this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.ResumeLayout(false);

    } // InitializeComponent

    //------------------------------------------------------------
    // private fields
    private const string HelpTopicId = "opcda_select_tags";
    // control enumerator
    private IContainer components = null;

    System.Windows.Forms.Button m_cancelButton;
    System.Windows.Forms.Button m_OKButton;
    System.Windows.Forms.Button m_helpButton;
    System.Windows.Forms.Label m_bottomLabel;
    SelectOPCTagsControl m_selectOPCTagsControl;
    int m_loadItemsCount;
    HelpProvider helpProvider1;
  } // sealed class AddOPCTagsDialog
} // namespace
