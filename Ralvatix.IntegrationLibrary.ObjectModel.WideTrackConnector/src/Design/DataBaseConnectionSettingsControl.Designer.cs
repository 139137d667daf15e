using System;
using System.Windows.Forms;
using DataBase.Tools;
using DataBase.Tools.Forms;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Wizards;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design
{
    /// <summary>
    /// Страница свойств строки соединения с базой данных.
    /// </summary>
    internal class DataBaseConnectionSettingsControl : UserControl, IPropertySheet
    {
        private readonly WideTrackConnectorObject m_connector;
        private string m_storageId;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="connector">Объект коннектора.</param>
        public DataBaseConnectionSettingsControl(WideTrackConnectorObject connector)
        {
            Constraints.CheckNotNull(connector, "connector");

            // Collect necessary information.
            // Create components.
            m_connector = connector;
            InitializeComponent();

            // Initialize controls.
            Dock = DockStyle.Fill;
            StorageId = connector.StorageId;
            this.ConnectionString = this.m_connector.ConnectionString;
            this.IsDirty = false;
            // ... depending on current user profile.
            if (m_connector.IsReadOnly)
            {
                m_editButton.Enabled = false;
                m_connectionStringEdit.ReadOnly = true;
            }
        }

        /// <summary>
        /// Строка соединения с базой данных.
        /// </summary>
        public string ConnectionString
        {
            get { return m_connectionStringEdit.Text; }
            set
            {
                m_connectionStringEdit.Text = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Идентификатор подключаемого СУБД.
        /// </summary>
        public string StorageId
        {
            get { return m_storageId; }
            private set
            {
                m_storageId = value;
                IsDirty = true;
            }
        }


        #region IPropertySheet Members

        /// <summary>
        /// Признак "грязности" данных на странице свойств.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Признак наличия подсказки.
        /// </summary>
        public bool IsHelpAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Покажет подсказку.
        /// </summary>
        public void ShowHelp()
        {
            Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic(this, "WTTune");
        }

        /// <summary>
        /// Проверит валидность введенных данных.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <returns></returns>
        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Применит изменения, сделанные на форме.
        /// </summary>
        public void ApplyChanges()
        {
            m_connector.StorageId = StorageId;
            m_connector.ConnectionString = ConnectionString;
        }
        #endregion

        /// <summary>
        /// Обработка нажатия на кнопку "Edit".
        /// </summary>
        private void OnEditButton(object sender, EventArgs e)
        {
            // Initialize wizard.
            ConnectionStringWizard wizard= new ConnectionStringWizard(StorageId,
              ConnectionString, NewWideTrackConnectorWizard.SupportedDB);

            // Show wizard and get the results.
            if (wizard.Show() != DialogResult.OK)
            {
                return;
            }
            StorageId = wizard.DMSName;
            ConnectionString = wizard.ConnectionString;
        }

        /// <summary>
        /// Обработка нажатия на кнопку "Test".
        /// </summary>
        private void OnTestConnectionButton(object sender, EventArgs e)
        {
            using (ConnectionTest test = new ConnectionTest(ConnectionString, StorageId))
            {
                DialogResult result = test.StartTestConnection();
                if (result == DialogResult.No)
                {
                    MessageBox.Show(Strings.ConnectionError, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                MessageBox.Show(Strings.ConnectionSuccess, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Обработка изменения строки соединения.
        /// </summary>
        private void OnConnectionStringEditTextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        #region Dispose

        /// <summary>
        /// Освободит занимаемые ресурсы.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                components?.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Designer generated code

        /// <summary>
        /// Initializes form's components.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataBaseConnectionSettingsControl));
            this.m_editButton = new System.Windows.Forms.Button();
            this.m_connectionStringEdit = new System.Windows.Forms.TextBox();
            this.m_testConnectionButton = new System.Windows.Forms.Button();
            this.m_connectionStringGroupBox = new System.Windows.Forms.GroupBox();
            this.m_connectionStringGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_editButton
            // 
            resources.ApplyResources(this.m_editButton, "m_editButton");
            this.m_editButton.Name = "m_editButton";
            this.m_editButton.UseVisualStyleBackColor = true;
            this.m_editButton.Click += new System.EventHandler(this.OnEditButton);
            // 
            // m_connectionStringEdit
            // 
            resources.ApplyResources(this.m_connectionStringEdit, "m_connectionStringEdit");
            this.m_connectionStringEdit.Name = "m_connectionStringEdit";
            this.m_connectionStringEdit.TextChanged += new System.EventHandler(this.OnConnectionStringEditTextChanged);
            // 
            // m_testConnectionButton
            // 
            resources.ApplyResources(this.m_testConnectionButton, "m_testConnectionButton");
            this.m_testConnectionButton.Name = "m_testConnectionButton";
            this.m_testConnectionButton.UseVisualStyleBackColor = true;
            this.m_testConnectionButton.Click += new System.EventHandler(this.OnTestConnectionButton);
            // 
            // m_connectionStringGroupBox
            // 
            resources.ApplyResources(this.m_connectionStringGroupBox, "m_connectionStringGroupBox");
            this.m_connectionStringGroupBox.Controls.Add(this.m_connectionStringEdit);
            this.m_connectionStringGroupBox.Controls.Add(this.m_testConnectionButton);
            this.m_connectionStringGroupBox.Controls.Add(this.m_editButton);
            this.m_connectionStringGroupBox.Name = "m_connectionStringGroupBox";
            this.m_connectionStringGroupBox.TabStop = false;
            // 
            // DataBaseConnectionSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_connectionStringGroupBox);
            this.Name = "DataBaseConnectionSettingsControl";
            this.m_connectionStringGroupBox.ResumeLayout(false);
            this.m_connectionStringGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_editButton;
        private System.Windows.Forms.TextBox m_connectionStringEdit;
        private System.Windows.Forms.Button m_testConnectionButton;
        private System.Windows.Forms.GroupBox m_connectionStringGroupBox;
    }
}
