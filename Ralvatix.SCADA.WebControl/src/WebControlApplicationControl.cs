/*
 * Hosts the web-control application server. BeginInit loads the remoting setup from the host
 * config file when that file exists, creates the WebControlApplication instance and publishes it
 * over remoting; any failure in those steps is only traced as a warning. When the UI is enabled it
 * also shows a splash that serves as the progress callback. EndInit builds the server form inside
 * an ApplicationContext and closes the splash, and Run then starts the message loop on that
 * context. The form's Load and Closed handlers keep the main-form reference that the message and
 * key-reminder calls use as owner.
 */
using System.IO;
using System.Windows.Forms;
using Ralvatix.SCADA.Core;
using Ralvatix.SCADA.WebControl.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using System;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Runtime.Remoting;

namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Класс, отвечающий за процесс запуска/выхода приложения Ralvatix.SCADA.WebControl.Design.WebControlApplicationServerForm
	/// </summary>
	public class WebControlApplicationControl : IApplicationControl2, IVerifyApplication
	{
		private SplashForm m_splash;
		private ApplicationContext m_applicationContext;
		private Form m_mainForm;

		public const string WebControlApplicationMutexName = "{2FC64B75-8CE6-4078-AF38-33054F62321E}";

		/// <summary>
		/// Object URI under which BeginInit publishes WebControlApplication.Instance.
		/// </summary>
		public const string ApplicationServerObjectUri = "WebControlApplication.rem";

		public IOperationProgressCallback BeginInit()
		{
			try
			{
				string configFileName = HostConfiguration.Instance.DefaultConfigFullFileName;
				// RemotingConfiguration.Configure runs only when the default config file exists;
				// otherwise this method sets up no channel.
				if(File.Exists(configFileName))
					RemotingConfiguration.Configure(configFileName, false);
				WebControlApplication.Create();
				// The site reaches the application server at this object URI on the channel the config opens.
				RemotingServices.Marshal(WebControlApplication.Instance, ApplicationServerObjectUri);
			}
			catch(Exception ex)
			{
				// An exception from configuring, creating or publishing is traced and swallowed,
				// so startup goes on to the splash either way.
				WebControlLog.Trace.TraceWarning(ex);
			}
			if (HostConfiguration.Instance.IsUIEnabled)
			{
				m_splash = new SplashForm();
				m_splash.Show();
				m_splash.Update();
				// Returned as the init progress callback; null is returned when the UI is
				// disabled.
				return m_splash;
			}
			else
			{
				return null;
			}
		}

		public void Dispose()
		{
			WebControlApplication webControlApplication = WebControlApplication.Instance;
			// Instance can be null here, so it is disposed only when present.
			if(webControlApplication != null)
				webControlApplication.Dispose();
		}

		public void EndInit()
		{
			Form mainForm = new WebControlApplicationServerForm();
			// These handlers set m_mainForm on Load and clear it on Closed, so before the form
			// loads and after it closes, the reminder and message calls receive a null owner.
			mainForm.Load += OnFormLoad;
			mainForm.Closed += OnFormClosed;
			m_applicationContext = new ApplicationContext(mainForm);
			// The splash exists only if BeginInit ran with the UI enabled.
			if(m_splash != null)
			{
				m_splash.Close();
				m_splash.Dispose();
				m_splash = null;
			}
		}

		public void Exit()
		{
			Application.Exit();
		}

		public void Run()
		{
            HostConfiguration.Instance.ApplyLanguageToThread();
            Application.EnableVisualStyles();
			// m_applicationContext is assigned only in EndInit, so Run depends on EndInit having
			// been called first.
			Application.Run(m_applicationContext);
        }

        /// <summary>
        /// Отправляет сообщение
        /// </summary>
        public void SendMessage(string message)
        {
            // The dialog appears only with the UI enabled, but every message is traced at
            // Information level with event id 0.
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                LicenseReminderMessage.ShowMessage(this.m_mainForm, message);
            }
            WebControlLog.Trace.TraceData(TraceEventType.Information, 0, message);
        }

		public string SingleInstanceName
		{
			get
			{
				return WebControlApplicationMutexName;
			}
		}

        public void ShowNoKeyMessage()
        {
            KeyReminderWindow.ShowReminder(this.m_mainForm);
        }

        public void UpdateNoKeyMessage(TimeSpan shutdown)
        {
            KeyReminderWindow.UpdateReminder(this.m_mainForm, shutdown);
        }

        public void HideNoKeyMessage()
        {
            KeyReminderWindow.HideReminder(this.m_mainForm);
        }

		#region Event Handlers

		/// <summary>
		/// Обработчик события <see cref="Form.Load"/> объекта формы.
		/// </summary>
		/// <param name="sender">Объект-источник события.</param>
		/// <param name="e">Параметры события.</param>
		private void OnFormLoad(object sender, EventArgs e)
		{
			m_mainForm = (Form)sender;
		}

		/// <summary>
		/// Обработчик события <see cref="Form.Closed"/> объекта формы.
		/// </summary>
		/// <param name="sender">Объект-источник события.</param>
		/// <param name="e">Параметры события.</param>
		private void OnFormClosed(object sender, EventArgs e)
		{
			m_mainForm = null;
        }

        #endregion

        /// <summary>
        /// Вызывается перед инициализацией, проверяет лицензию
        /// </summary>
        public bool BeforeInit() 
        {
            try
            {
                ApplicationChecker.CheckApplication();
                return true;
            }
            catch (LicenseException ex)
            {
                // Only a LicenseException is turned into a dialog and a false result; other
                // exceptions propagate to the caller.
                using (MessageDialog messageDialog = new MessageDialog(ex)) { messageDialog.ShowDialog(); }
                return false;
            }
        }
    }
}
