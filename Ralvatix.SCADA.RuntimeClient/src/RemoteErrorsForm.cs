/*
 * Shows one self-closing window that collects errors from RemoteErrorPublisher. Initialize
 * subscribes a static handler when the UI is enabled. The first error, handled on the main frame's
 * thread, creates and shows the form. The form then subscribes its own handler and keeps up to 500
 * errors, newest first. A timer closes the form once no error has arrived for more than 5 seconds,
 * and OnClosed clears the static reference so that the next error opens a fresh form. Toolbar
 * buttons copy, show details of, or send the collected errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.RuntimeClient
{
  /// <summary>
  /// A form which contains a list of available errors from the project.
  /// </summary>
  class RemoteErrorsForm : Form
  {
    #region Constructors

    /// <summary>
    /// Creates an instance of the form.
    /// </summary>
    /// <param name="initialError">A first remote error.</param>
    public RemoteErrorsForm(Exception initialError)
    {
      this.InitializeComponent();

      // This instance subscription is removed again in Dispose.
      RemoteErrorPublisher.ErrorRaised += OnErrorRaised;

      // The timer ticks every 5000 ms, so the form closes roughly 5 to 10 seconds after the last
      // error, depending on where that error falls between ticks.
      m_waitFoCloseTimer.Enabled = true;

      // because this constructor is called within OnErrorRaised method: error event
      OnErrorRaised(this, new RemoteErrorEventArgs(initialError));
    }

    #endregion

    #region Events handlers

    /// <summary>
    /// The clicked button is identified by comparing references with the three toolbar buttons.
    /// </summary>
    void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
    {
      if (e.Button == m_copyToolBarButton)
      {
        CopyToClipboard();
      }
      else if (e.Button == m_infoToolBarButton)
      {
        ShowErrorInformation();
      }
      else if (e.Button == m_sendToolBarButton)
      {
        SendErrorsInformation();
      }
    }

    void OnErrorRaised(object sender, RemoteErrorEventArgs e)
    {
      // Working in shell thread because of showing errors rom Shell events.
      Shell.Instance.MainFrame.BeginInvoke(new SimpleAction(() =>
      {
        // Newest errors go to index 0, so trimming the last index drops the oldest. At 501
        // entries, index 500 is removed.
        m_messages.Insert(0, new ErrorMessage(e.Error));

        if (m_messages.Count > MaxErrorsToStore)
        {
          m_messages.RemoveAt(m_messages.Count - 1);
        }

        m_lastErrorTime = DateTime.UtcNow;
      }));
    }

    static void OnErrorRaisedStatic(object sender, RemoteErrorEventArgs e)
    {
      // Working in shell thread because of showing errors from Shell events.
      Ralvatix.InterfaceProvider.Shell.Instance.MainFrame.BeginInvoke(new SimpleAction(() =>
      {
        // While a form is open, this handler does nothing; the open form's own subscription
        // receives later errors.
        if (m_openedForm == null)
        {
          m_openedForm = new RemoteErrorsForm(e.Error);

          m_openedForm.Show(Ralvatix.InterfaceProvider.Shell.Instance.MainFrame);
        }
      }));
    }

    void OnWaitFoCloseTimer(object sender, EventArgs e)
    {
      // Math.Abs makes a clock that has moved backwards also count as elapsed time.
      if (Math.Abs((DateTime.UtcNow - m_lastErrorTime).TotalSeconds) > CloseFormAfterSeconds)
      {
        Close();
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);

      // Clearing the reference lets the static handler create a new form for the next error.
      m_openedForm = null;
    }

    #endregion

    #region Methods

    void CopyToClipboard()
    {
      StringBuilder builder = new StringBuilder();

      // Each entry is written as short date, short time, the error text and a blank line, newest
      // first.
      foreach (ErrorMessage message in m_messages)
      {
        builder.Append(message.DateTime.ToShortDateString() + " " + message.DateTime.ToShortTimeString());
        builder.Append(" ");
        builder.AppendLine(message.Error.ToString());
        builder.AppendLine();
      }

      // A clipboard failure is logged as a warning and not rethrown.
      try
      {
        Clipboard.SetText(builder.ToString());
      }
      catch (Exception e)
      {
        Log.TraceWarning(ObjectModelLog.Trace, e, this);
      }
    }

    void ShowErrorInformation()
    {
      // ToArray passes a copy, so errors that arrive later do not change the details form.
      new RemoteErrorDetailsForm(m_messages.ToArray()).Show(Shell.Instance.MainFrame);
    }

    void SendErrorsInformation()
    {
      // The array keeps the list's newest-first order.
      Exception[] errors = new Exception[m_messages.Count];
      for (int i = 0; i < errors.Length; i++)
      {
        errors[i] = m_messages[i].Error;
      }

      TechnicalSupportUtilities.SendExceptions(errors, false);
    }

    /// <summary>
    /// Creates a static event handler for showing errors if project is running remote.
    /// </summary>
    public static void Initialize()
    {
      // Without a UI the handler is never attached, so this form never appears.
      if (HostConfiguration.Instance.IsUIEnabled)
      {
        RemoteErrorPublisher.ErrorRaised += OnErrorRaisedStatic;
      }
    }

    #endregion

    #region Overrides

    protected override void Dispose( bool disposing )
    {
      if(disposing)
      {
        // Only the instance handler is removed; the static handler stays subscribed for later
        // forms.
        RemoteErrorPublisher.ErrorRaised -= OnErrorRaised;
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #endregion

    #region Private members

    /// <summary>
    /// Maximum number of errors kept in the list.
    /// </summary>
    const int MaxErrorsToStore = 500;
    /// <summary>
    /// Number of seconds without new errors after which the form is closed.
    /// </summary>
    const int CloseFormAfterSeconds = 5;

    /// <summary>
    /// Returns an opened form of remote errors if it exists, otherwise returns null.
    /// </summary>
    static RemoteErrorsForm m_openedForm;

    /// <summary>
    /// List of errors which must be shown to the user.
    /// </summary>
    readonly List<ErrorMessage> m_messages = new List<ErrorMessage>(MaxErrorsToStore);
    /// <summary>
    /// A time when the last error has been received.
    /// </summary>
    DateTime m_lastErrorTime = DateTime.UtcNow;

    #region Designer generated code

    private System.ComponentModel.IContainer components;

    private PictureBox m_pictureBox;
    private Label m_errorLabel;
    private ImageList m_toolbarImageList;
    private ToolBar m_commandsToolBar;
    private ToolBarButton m_copyToolBarButton;
    private ToolBarButton m_infoToolBarButton;
    private ToolBarButton m_sendToolBarButton;
    /// <summary>
    /// Its 5000 ms interval is set separately from CloseFormAfterSeconds.
    /// </summary>
    private Timer m_waitFoCloseTimer;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteErrorsForm));
      this.m_pictureBox = new System.Windows.Forms.PictureBox();
      this.m_errorLabel = new System.Windows.Forms.Label();
      this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
      this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
      this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
      this.m_infoToolBarButton = new System.Windows.Forms.ToolBarButton();
      this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
      this.m_waitFoCloseTimer = new System.Windows.Forms.Timer(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // m_pictureBox
      // 
      this.m_pictureBox.AccessibleDescription = null;
      this.m_pictureBox.AccessibleName = null;
      resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
      this.m_pictureBox.BackgroundImage = null;
      this.m_pictureBox.Font = null;
      this.m_pictureBox.ImageLocation = null;
      this.m_pictureBox.Name = "m_pictureBox";
      this.m_pictureBox.TabStop = false;
      // 
      // m_errorLabel
      // 
      this.m_errorLabel.AccessibleDescription = null;
      this.m_errorLabel.AccessibleName = null;
      resources.ApplyResources(this.m_errorLabel, "m_errorLabel");
      this.m_errorLabel.Name = "m_errorLabel";
      // 
      // m_toolbarImageList
      // 
      this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
      this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.m_toolbarImageList.Images.SetKeyName(0, "critical.ico");
      this.m_toolbarImageList.Images.SetKeyName(1, "Copy.ico");
      this.m_toolbarImageList.Images.SetKeyName(2, "Properties.ico");
      this.m_toolbarImageList.Images.SetKeyName(3, "Mail.ico");
      // 
      // m_commandsToolBar
      // 
      this.m_commandsToolBar.AccessibleDescription = null;
      this.m_commandsToolBar.AccessibleName = null;
      resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
      this.m_commandsToolBar.BackgroundImage = null;
      this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_copyToolBarButton,
            this.m_infoToolBarButton,
            this.m_sendToolBarButton});
      this.m_commandsToolBar.Divider = false;
      this.m_commandsToolBar.Font = null;
      this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
      this.m_commandsToolBar.Name = "m_commandsToolBar";
      this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBar);
      // 
      // m_copyToolBarButton
      // 
      resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
      // 
      // m_infoToolBarButton
      // 
      resources.ApplyResources(this.m_infoToolBarButton, "m_infoToolBarButton");
      // 
      // m_sendToolBarButton
      // 
      resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
      // 
      // m_waitFoCloseTimer
      // 
      this.m_waitFoCloseTimer.Interval = 5000;
      this.m_waitFoCloseTimer.Tick += new System.EventHandler(this.OnWaitFoCloseTimer);
      // 
      // $this
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.ControlBox = false;
      this.Controls.Add(this.m_commandsToolBar);
      this.Controls.Add(this.m_errorLabel);
      this.Controls.Add(this.m_pictureBox);
      this.Font = null;
      this.Icon = null;
      this.Name = "RemoteErrorsForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #endregion
  }
}
