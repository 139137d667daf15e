/*
 * Edits an SQL Server connection string through text boxes and a pair of authentication radio
 * buttons. The ConnectionString setter parses a string into a retained SqlConnectionStringBuilder
 * and spreads its parts into the controls. The getter writes the control values back into that
 * same builder and serializes it, so keywords the form has no field for survive a round trip. Text
 * and radio changes mark the control dirty, and loading a connection string clears the flag.
 * Validate and the test button report problems next to fields through an error provider, and two
 * browse buttons open server and database pickers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.Tools.DataBaseTools.MSSQLServer.Design
{
	public class DataBaseConnectionEditorControl : UserControl, Ralvatix.Tools.DataBaseTools.Design.IDataBaseConnectionEditorControl, IDirtyState
	{
		public DataBaseConnectionEditorControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// True after any edit in the fields or a change of authentication choice; the
		/// ConnectionString setter resets it, and callers may also set it directly.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return m_isDirty;
			}

			set
			{
				m_isDirty = value;
			}
		}

		public string ConnectionString
		{
			get
			{
				// The getter is recomputed on every read and overwrites these keys in the stored
				// builder with the current field values.
				m_stringBuilder.ApplicationName = Strings.SQLClientApplicationName;
				m_stringBuilder.DataSource = ComputerName;
				m_stringBuilder.InitialCatalog = DataBaseName;
				m_stringBuilder.IntegratedSecurity = this.IsUseWindowsAuth;
				// Under Windows authentication the login keys are blanked. The text boxes keep
				// their text, so switching back to SQL login restores the typed values in the next
				// result.
				if (!IsUseWindowsAuth)
				{
					m_stringBuilder.UserID = UserName;
					m_stringBuilder.Password = UserPassword;
				}
				else
				{
					m_stringBuilder.UserID = string.Empty;
					m_stringBuilder.Password = string.Empty;
				}

				return m_stringBuilder.ToString();
			}

			set
			{
				// A null or empty value keeps the current builder, so the fields are reloaded from
				// the last string, or from an empty builder on a fresh control, instead of failing
				// to parse.
				if (!string.IsNullOrEmpty(value))
				{
					m_stringBuilder = new SqlConnectionStringBuilder(value);
				}

				// These assignments raise TextChanged and CheckedChanged, which can set the dirty
				// flag, so m_isDirty is reset only after all of them.
				ComputerName = m_stringBuilder.DataSource;
				IsUseWindowsAuth = m_stringBuilder.IntegratedSecurity;
				UserName = m_stringBuilder.UserID;
				UserPassword = m_stringBuilder.Password;
				DataBaseName = m_stringBuilder.InitialCatalog;
				m_isDirty = false;
			}
		}

		public string ComputerName
		{
			get
			{
				return m_computerNameEdit.Text;
			}

			set
			{
				m_computerNameEdit.Text = value;
			}
		}

		public bool IsUseWindowsAuth
		{
			get
			{
				return m_authWindowsRadio.Checked;
			}

			set
			{
				// Setting Checked to false does not check the other radio, so both are assigned to
				// keep exactly one selected; each change also runs OnAuthRadioChanged.
				m_authWindowsRadio.Checked = value;
				m_authMSSQLServerRadio.Checked = !value;
			}
		}

		public string UserName
		{
			get
			{
				return m_authNameEdit.Text;
			}

			set
			{
				m_authNameEdit.Text = value;
			}
		}

		public string UserPassword
		{
			get
			{
				return m_authPasswordEdit.Text;
			}

			set
			{
				m_authPasswordEdit.Text = value;
			}
		}

		public string DataBaseName
		{
			get
			{
				return m_dataBaseNameEdit.Text;
			}

			set
			{
				m_dataBaseNameEdit.Text = value;
			}
		}

		/// <summary>
		/// Checks the fields without contacting the server and returns false if any check fails. A
		/// too-long value replaces message with its own text, while the two "enter" messages are
		/// appended after a space. For example, a 200-character computer name with SQL login and an
		/// empty user name yields ComputerNameIsTooLong followed by EnterUserName.
		/// </summary>
		public bool Validate(out string message)
		{
			bool result = true;
            message = string.Empty;
			// Removes marks left by an earlier run so only current failures are shown.
			m_errorProvider.Clear();
			if (ComputerName.Length > 128)
			{
				message = Strings.ComputerNameIsTooLong;
				m_errorProvider.SetError(m_computerNameButton, message);
				result = false;
			}

			if (!IsUseWindowsAuth && UserName.Length == 0)
			{
				message = message + " " + Strings.EnterUserName;
				m_errorProvider.SetError(m_authNameEdit, message);
				result = false;
			}

			// This check runs even under Windows authentication, although the getter leaves the
			// user name out of the string then.
			if (UserName.Length > 128)
			{
				message = Strings.UserNameIsTooLong;
				m_errorProvider.SetError(m_authNameEdit, message);
				result = false;
			}

			if (UserPassword.Length > 128)
			{
				message = Strings.UserPasswordIsTooLong;
				m_errorProvider.SetError(m_authPasswordEdit, message);
				result = false;
			}

			if (DataBaseName.Length == 0)
			{
				message = message + " " + Strings.EnterDataBaserName;
				m_errorProvider.SetError(m_dataBaseNameButton, message);
				result = false;
			}

			if (DataBaseName.Length > 128)
			{
				message = Strings.DataBaseNameIsTooLong;
				m_errorProvider.SetError(m_dataBaseNameButton, message);
				result = false;
			}

			return result;
		}
        public KeyValuePair<string, string> SuperUserLoginPsw
        {
            get;
        }

		/// <summary>
		/// Shared by all four text boxes.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs e)
		{
			m_isDirty = true;
		}

		/// <summary>
		/// Wired to both radios, so one switch can run it twice; the login boxes are enabled from
		/// the current selection, which gives the same result on each run.
		/// </summary>
		private void OnAuthRadioChanged(object sender, EventArgs e)
		{
			m_isDirty = true;
			m_authNameEdit.Enabled = !IsUseWindowsAuth;
			m_authPasswordEdit.Enabled = !IsUseWindowsAuth;
		}

		private void OnComputerNameButton(object sender, EventArgs e)
		{
			using (SelectServerDialog dlg = new SelectServerDialog())
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					ComputerName = dlg.SelectedServer;
					// Clear removes every field mark, not just the server one.
					m_errorProvider.Clear();
				}
			}
		}

		private void OnDataBaseNameButton(object sender, EventArgs e)
		{
			if(!string.IsNullOrEmpty(ConnectionString))
			{
				// The picker receives the string built from the current fields, so the server and
				// login entered so far are used.
				using(SelectDataBaseDialog dlg = new SelectDataBaseDialog(ConnectionString))
				{
					if(dlg.ShowDialog() == DialogResult.OK)
					{
						DataBaseName = dlg.SelectedDatabase;
						m_errorProvider.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Repeats only the database-name checks of Validate, then opens a real connection through
		/// the SqlClient factory. A missing computer name is marked on the server button without a
		/// message box. An open failure is logged as a warning with the exception wrapped inside.
		/// Both cases return before the success box.
		/// </summary>
		private void OnTestConnectionButton(object sender, EventArgs e)
		{
			bool result = true;
			string message = string.Empty;
			m_errorProvider.Clear();
			if (DataBaseName.Length == 0)
			{
				message = message + " " + Strings.EnterDataBaserName;
				m_errorProvider.SetError(m_dataBaseNameButton, message);
				result = false;
			}

			if (DataBaseName.Length > 128)
			{
				message = Strings.DataBaseNameIsTooLong;
				m_errorProvider.SetError(m_dataBaseNameButton, message);
				result = false;
			}

			if (!result)
			{
				MessageBox.Show(message, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// The wait cursor covers Open, which blocks the UI thread until the server answers or
			// the attempt fails.
			using (AutoWaitCursor waitCursor = new AutoWaitCursor())
			{
				try
				{
					using (DbConnection conn = SqlClientFactory.Instance.CreateConnection())
					{
						if (!string.IsNullOrEmpty(ComputerName))
						{
							conn.ConnectionString = ConnectionString;
							conn.Open();
						}
						else
						{
							message = Strings.ConnectionStringIsEmpty;
							m_errorProvider.SetError(m_computerNameButton, message);
							return;
						}
					}
				}
				catch (Exception ex)
				{
					Log.TraceWarning(Log.System, new ApplicationException(Strings.ErrorWhenConnectingToDataBase, ex), this);
					return;
				}
			}

			MessageBox.Show(Strings.DBConnectionOK, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(sender));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// The error provider was created with this container, so it is released here too.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataBaseConnectionEditorControl));
			this.m_authWindowsRadio = new System.Windows.Forms.RadioButton();
			this.m_authMSSQLServerRadio = new System.Windows.Forms.RadioButton();
			this.m_authNameLabel = new System.Windows.Forms.Label();
			this.m_authNameEdit = new System.Windows.Forms.TextBox();
			this.m_authPasswordLabel = new System.Windows.Forms.Label();
			this.m_authPasswordEdit = new System.Windows.Forms.TextBox();
			this.m_dataBaseNameLabel = new System.Windows.Forms.Label();
			this.m_dataBaseNameEdit = new System.Windows.Forms.TextBox();
			this.m_testConnectionButton = new System.Windows.Forms.Button();
			this.m_computerNameLabel = new System.Windows.Forms.Label();
			this.m_computerNameEdit = new System.Windows.Forms.TextBox();
			this.m_computerNameButton = new System.Windows.Forms.Button();
			this.m_authGroup = new System.Windows.Forms.GroupBox();
			this.m_dataBaseNameGroup = new System.Windows.Forms.GroupBox();
			this.m_dataBaseNameButton = new System.Windows.Forms.Button();
			this.m_computerNameGroup = new System.Windows.Forms.GroupBox();
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_authGroup.SuspendLayout();
			this.m_dataBaseNameGroup.SuspendLayout();
			this.m_computerNameGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_authWindowsRadio
			// 
			resources.ApplyResources(this.m_authWindowsRadio, "m_authWindowsRadio");
			this.m_authWindowsRadio.Checked = true;
			this.m_authWindowsRadio.Name = "m_authWindowsRadio";
			this.m_authWindowsRadio.TabStop = true;
			this.m_authWindowsRadio.UseVisualStyleBackColor = true;
			this.m_authWindowsRadio.CheckedChanged += new System.EventHandler(this.OnAuthRadioChanged);
			// 
			// m_authMSSQLServerRadio
			// 
			resources.ApplyResources(this.m_authMSSQLServerRadio, "m_authMSSQLServerRadio");
			this.m_authMSSQLServerRadio.Name = "m_authMSSQLServerRadio";
			this.m_authMSSQLServerRadio.UseVisualStyleBackColor = true;
			this.m_authMSSQLServerRadio.CheckedChanged += new System.EventHandler(this.OnAuthRadioChanged);
			// 
			// m_authNameLabel
			// 
			resources.ApplyResources(this.m_authNameLabel, "m_authNameLabel");
			this.m_authNameLabel.Name = "m_authNameLabel";
			// 
			// m_authNameEdit
			// 
			resources.ApplyResources(this.m_authNameEdit, "m_authNameEdit");
			this.m_authNameEdit.Name = "m_authNameEdit";
			this.m_authNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// m_authPasswordLabel
			// 
			resources.ApplyResources(this.m_authPasswordLabel, "m_authPasswordLabel");
			this.m_authPasswordLabel.Name = "m_authPasswordLabel";
			// 
			// m_authPasswordEdit
			// 
			resources.ApplyResources(this.m_authPasswordEdit, "m_authPasswordEdit");
			this.m_authPasswordEdit.Name = "m_authPasswordEdit";
			this.m_authPasswordEdit.UseSystemPasswordChar = true;
			this.m_authPasswordEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// m_dataBaseNameLabel
			// 
			resources.ApplyResources(this.m_dataBaseNameLabel, "m_dataBaseNameLabel");
			this.m_dataBaseNameLabel.Name = "m_dataBaseNameLabel";
			// 
			// m_dataBaseNameEdit
			// 
			resources.ApplyResources(this.m_dataBaseNameEdit, "m_dataBaseNameEdit");
			this.m_dataBaseNameEdit.Name = "m_dataBaseNameEdit";
			this.m_dataBaseNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// m_testConnectionButton
			// 
			resources.ApplyResources(this.m_testConnectionButton, "m_testConnectionButton");
			this.m_testConnectionButton.Name = "m_testConnectionButton";
			this.m_testConnectionButton.UseVisualStyleBackColor = true;
			this.m_testConnectionButton.Click += new System.EventHandler(this.OnTestConnectionButton);
			// 
			// m_computerNameLabel
			// 
			resources.ApplyResources(this.m_computerNameLabel, "m_computerNameLabel");
			this.m_computerNameLabel.Name = "m_computerNameLabel";
			// 
			// m_computerNameEdit
			// 
			resources.ApplyResources(this.m_computerNameEdit, "m_computerNameEdit");
			this.m_computerNameEdit.Name = "m_computerNameEdit";
			this.m_computerNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// m_computerNameButton
			// 
			resources.ApplyResources(this.m_computerNameButton, "m_computerNameButton");
			this.m_computerNameButton.Name = "m_computerNameButton";
			this.m_computerNameButton.UseVisualStyleBackColor = true;
			this.m_computerNameButton.Click += new System.EventHandler(this.OnComputerNameButton);
			// 
			// m_authGroup
			// 
			resources.ApplyResources(this.m_authGroup, "m_authGroup");
			this.m_authGroup.Controls.Add(this.m_authPasswordEdit);
			this.m_authGroup.Controls.Add(this.m_authNameLabel);
			this.m_authGroup.Controls.Add(this.m_authWindowsRadio);
			this.m_authGroup.Controls.Add(this.m_authPasswordLabel);
			this.m_authGroup.Controls.Add(this.m_authMSSQLServerRadio);
			this.m_authGroup.Controls.Add(this.m_authNameEdit);
			this.m_authGroup.Name = "m_authGroup";
			this.m_authGroup.TabStop = false;
			// 
			// m_dataBaseNameGroup
			// 
			resources.ApplyResources(this.m_dataBaseNameGroup, "m_dataBaseNameGroup");
			this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameEdit);
			this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameLabel);
			this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameButton);
			this.m_dataBaseNameGroup.Name = "m_dataBaseNameGroup";
			this.m_dataBaseNameGroup.TabStop = false;
			// 
			// m_dataBaseNameButton
			// 
			resources.ApplyResources(this.m_dataBaseNameButton, "m_dataBaseNameButton");
			this.m_dataBaseNameButton.Name = "m_dataBaseNameButton";
			this.m_dataBaseNameButton.UseVisualStyleBackColor = true;
			this.m_dataBaseNameButton.Click += new System.EventHandler(this.OnDataBaseNameButton);
			// 
			// m_computerNameGroup
			// 
			resources.ApplyResources(this.m_computerNameGroup, "m_computerNameGroup");
			this.m_computerNameGroup.Controls.Add(this.m_computerNameEdit);
			this.m_computerNameGroup.Controls.Add(this.m_computerNameLabel);
			this.m_computerNameGroup.Controls.Add(this.m_computerNameButton);
			this.m_computerNameGroup.Name = "m_computerNameGroup";
			this.m_computerNameGroup.TabStop = false;
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
			// 
			// DataBaseConnectionEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_computerNameGroup);
			this.Controls.Add(this.m_dataBaseNameGroup);
			this.Controls.Add(this.m_authGroup);
			this.Controls.Add(this.m_testConnectionButton);
			this.Name = "DataBaseConnectionEditorControl";
			this.m_authGroup.ResumeLayout(false);
			this.m_authGroup.PerformLayout();
			this.m_dataBaseNameGroup.ResumeLayout(false);
			this.m_dataBaseNameGroup.PerformLayout();
			this.m_computerNameGroup.ResumeLayout(false);
			this.m_computerNameGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private bool m_isDirty;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton m_authWindowsRadio;
		private System.Windows.Forms.RadioButton m_authMSSQLServerRadio;
		private System.Windows.Forms.Label m_authNameLabel;
		private System.Windows.Forms.TextBox m_authNameEdit;
		private System.Windows.Forms.Label m_authPasswordLabel;
		private System.Windows.Forms.TextBox m_authPasswordEdit;
		private System.Windows.Forms.Label m_dataBaseNameLabel;
		private System.Windows.Forms.TextBox m_dataBaseNameEdit;
		private System.Windows.Forms.Button m_testConnectionButton;
		private System.Windows.Forms.Label m_computerNameLabel;
		private System.Windows.Forms.TextBox m_computerNameEdit;
		private System.Windows.Forms.Button m_computerNameButton;
		private System.Windows.Forms.GroupBox m_authGroup;
		private System.Windows.Forms.GroupBox m_dataBaseNameGroup;
		private System.Windows.Forms.GroupBox m_computerNameGroup;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.Button m_dataBaseNameButton;
		/// <summary>
		/// Kept from set to get so unmapped keywords are preserved; a fresh control starts from an
		/// empty builder.
		/// </summary>
		private SqlConnectionStringBuilder m_stringBuilder = new SqlConnectionStringBuilder();
	}
}
