/*
 * Shows one non-modal window that collects published I/O errors and closes itself once they stop
 * arriving. Initialize stores the main-form delegate and, when the host UI is enabled, subscribes
 * a static handler. That handler moves onto the main form's thread and opens a window only if none
 * is open. Each open window subscribes its own handler, keeps up to 500 messages with the newest
 * first, and lets the user copy, inspect or send them. The static m_openedForm is set on open and
 * cleared on close, so OpenForm opens a new window only after the previous one has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Форма сообщений об ошибках ввода\вывода.
    /// </summary>
    public sealed class IOErrorsForm : Form
    {
        /// <summary>
        /// The newest message is at index 0, and the initial capacity matches the 500-entry cap
        /// kept by AddMessage.
        /// </summary>
        private readonly List<ErrorMessage> m_messages = new List<ErrorMessage>(500);
        /// <summary>
        /// Time of the latest added message; the close timer measures quiet time from this value.
        /// </summary>
        private DateTime m_lastErrorTime = DateTime.Now;
        /// <summary>
        /// Window opened by OpenForm, or null when none is open; OpenForm checks it and OnClosed
        /// clears it.
        /// </summary>
        private static IOErrorsForm m_openedForm;
        private static GetMainFormAction m_getMainWindowAction;
        private IContainer components;
        private PictureBox m_pictureBox;
        private Label m_errorLabel;
        private ImageList m_toolbarImageList;
        private ToolBar m_commandsToolBar;
        private ToolBarButton m_copyToolBarButton;
        private ToolBarButton m_infoToolBarButton;
        private ToolBarButton m_sendToolBarButton;
        private System.Windows.Forms.Timer m_waitFoCloseTimer;

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="IOErrorsForm"/>.
        /// </summary>
        public IOErrorsForm(Exception initialError)
        {
            InitializeComponent();
            IOErrorPublisher.ErrorRaised += OnErrorRaised;
            m_waitFoCloseTimer.Enabled = true;
            // The initial error is added directly because Publish invokes the delegate copy it
            // took before this handler subscribed, so this handler does not receive that same
            // raise.
            OnErrorRaised(this, new IOErrorEventArgs(initialError));
        }

        /// <summary>
        /// Инициализация обработчика отображение сообщений об ошибках.
        /// </summary>
        /// <param name="getFormAction">Делегат получения главной формы.</param>
        public static void Initialize(GetMainFormAction getFormAction)
        {
            Constraints.ParameterNotNull(getFormAction, "getFormAction");

            m_getMainWindowAction = getFormAction;

            // With the UI disabled, no static handler is attached and published errors never open
            // the window.
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                IOErrorPublisher.ErrorRaised += OnErrorRaisedStatic;
            }
        }

        private void OnErrorRaised(object sender, IOErrorEventArgs e)
        {
            // Publishers may raise the event on any thread, so BeginInvoke queues the add to run
            // on the form's thread.
            if (InvokeRequired)
            {
                BeginInvoke(new SimpleAction(
                            delegate
                            {
                                AddMessage(new ErrorMessage(e.Error));
                            }));
            }
            else
            {
                AddMessage(new ErrorMessage(e.Error));
            }
        }

        private void AddMessage(ErrorMessage message)
        {
            m_messages.Insert(0, message);

            // Example: with 500 entries, inserting a 501st at the front makes the count 501, and
            // the oldest entry at the end is removed, leaving 500.
            if (m_messages.Count > 500)
            {
                m_messages.RemoveAt(m_messages.Count - 1);
            }

            m_lastErrorTime = DateTime.Now;
        }

        /// <summary>
        /// Synchronized locks on the type, so concurrent raises run this handler one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void OnErrorRaisedStatic(object sender, IOErrorEventArgs e)
        {
            var mainForm = m_getMainWindowAction.Invoke();
            Constraints.ParameterNotNull(mainForm, "mainForm");

            // BeginInvoke needs a created handle, so errors raised before that are only traced by
            // the publisher and are not shown.
            if (!mainForm.IsHandleCreated)
            {
                return;
            }

            if (mainForm.InvokeRequired)
            {
                mainForm.BeginInvoke(
                    new SimpleAction(
                            delegate
                            {
                                OpenForm(mainForm, e);
                            }));
            }
            else
            {
                OpenForm(mainForm, e);
            }
        }

        private static void OpenForm(IWin32Window mainForm, IOErrorEventArgs e)
        {
            // While a window is open, later errors reach it through its own instance handler, so
            // nothing is created here.
            if (m_openedForm == null)
            {
                m_openedForm = new IOErrorsForm(e.Error);
                m_openedForm.Show(mainForm);
            }
        }

        private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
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

        private void OnWaitFoCloseTimer(object sender, EventArgs e)
        {
            // Uses the Seconds component of the elapsed time, checked on each 5000 ms tick. For
            // example, if the last error came 7 s ago, 7 > 5 and the form closes; a new error
            // resets m_lastErrorTime instead.
            if ((DateTime.Now - m_lastErrorTime).Seconds > 5)
            {
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Clearing the static field lets the next published error open a new window.
            m_openedForm = null;
        }

        private void CopyToClipboard()
        {
            var buffer = new StringBuilder();

            foreach (ErrorMessage message in m_messages)
            {
                // Each entry is the short date, short time, exception text and then a blank line,
                // in newest-first order.
                buffer.Append(message.DateTime.ToShortDateString() + " " + message.DateTime.ToShortTimeString());
                buffer.Append(" ");
                buffer.AppendLine(message.Error.ToString());
                buffer.AppendLine();
            }

            try
            {
                Clipboard.SetText(buffer.ToString());
            }
            catch (Exception error)
            {
                // Clipboard failures are logged to the system trace and are not rethrown.
                Log.TraceError(Log.System, error, null, false);
            }
        }

        private void ShowErrorInformation()
        {
            // An array copy is passed, so messages added later do not change the details window.
            IOErrorDetailsForm form = new IOErrorDetailsForm(m_messages.ToArray());
            form.Show();
        }

        private void SendErrorsInformation()
        {
            Exception[] exceptions = new Exception[m_messages.Count];

            for (int i = 0; i < exceptions.Length; i += 1)
            {
                exceptions[i] = m_messages[i].Error;
            }

            TechnicalSupportUtilities.SendExceptions(exceptions, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The static event holds a reference to this form; without this line, a disposed
                // form would keep receiving errors.
                IOErrorPublisher.ErrorRaised -= OnErrorRaised;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IOErrorsForm));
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
            this.m_copyToolBarButton.Name = "m_copyToolBarButton";
            // 
            // m_infoToolBarButton
            // 
            resources.ApplyResources(this.m_infoToolBarButton, "m_infoToolBarButton");
            this.m_infoToolBarButton.Name = "m_infoToolBarButton";
            // 
            // m_sendToolBarButton
            // 
            resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
            this.m_sendToolBarButton.Name = "m_sendToolBarButton";
            // 
            // m_waitFoCloseTimer
            // 
            this.m_waitFoCloseTimer.Interval = 5000;
            this.m_waitFoCloseTimer.Tick += new System.EventHandler(this.OnWaitFoCloseTimer);
            // 
            // IOErrorsForm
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
            this.Name = "IOErrorsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    internal class ErrorMessage
    {
        public readonly DateTime DateTime;
        public readonly Exception Error;

        public ErrorMessage(Exception error)
        {
            // For queued adds, the time is taken when the UI thread runs them, not when the error
            // was published.
            DateTime = DateTime.Now;
            Error = error;
        }
    }
}
