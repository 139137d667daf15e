/*
 * Shows a notice that sending diagnostic files failed, with a support address in a read-only text
 * box, and offers to save the same files into a zip archive instead. The constructor builds a
 * default archive name from the host name, the assembly version and the given name. The save
 * button's handler asks for a target path, packs every file into the archive and closes the dialog
 * with OK if that works. If it fails, the error is logged and the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Zipping;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Диалоговое окно сообщение об ошибке отправки.
    /// </summary>
    internal sealed class ErrorSendFilesDialog : Form
    {
        private readonly string m_fileName;
        private readonly string[] m_files;
        private IContainer components;
        private Button m_OKButton;
        private Button m_saveToFileButton;
        private PictureBox m_warningPictureBox;
        private TextBox m_messageTextBox;
        /// <summary>
        /// Инициализация новой инстанции класса <see cref="ErrorSendFilesDialog"/>.
        /// </summary>
        public ErrorSendFilesDialog(string fileName, params string[] files)
        {
            Constraints.CheckNotNullOrEmpty(fileName, "fileName");
            Constraints.CheckNotNull(files, "files");

            m_fileName = fileName;
            m_files = files;

            string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            version = version.Remove(version.LastIndexOf("."));

            // Replaces the value stored above with a prefixed name. For example, host "App",
            // version "1.2.3" and fileName "log" give "App_1_2_3_log", which becomes the suggested
            // file name in the save dialog.
            m_fileName = HostConfiguration.Instance.Name + "_" + version.Replace('.', '_') + "_" + fileName;

            InitializeComponent();

            m_messageTextBox.Text = StringUtilities.Format(Strings.ErrorSendMail, HostConfiguration.Instance.SupportEmail2);
        }

        private void OnSaveToFileButton(object sender, EventArgs e)
        {
            using (SaveFileDialog fileDialog = new SaveFileDialog())
            {
                fileDialog.AddExtension = true;
                fileDialog.DefaultExt = "zip";
                fileDialog.FileName = m_fileName;
                fileDialog.Filter = Strings.ZipArchiveFilter;
                fileDialog.FilterIndex = 1;
                fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                fileDialog.RestoreDirectory = true;

                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // Makes sure the chosen folder exists before the archive is written into
                        // it.
                        Directory.CreateDirectory(Path.GetDirectoryName(fileDialog.FileName));

                        ZipFile zipFile = new ZipFile(fileDialog.FileName);

                        foreach (string fileName in m_files)
                            zipFile.AddFile(fileName);

                        zipFile.Save();

                        // Setting DialogResult on a modal form closes it, so the dialog closes
                        // only after the archive has been saved.
                        DialogResult = DialogResult.OK;
                    }
                    catch (Exception exception)
                    {
                        // The exception is only logged. The dialog stays open, so the user can try
                        // another path.
                        Log.TraceError(Log.System, exception, this);
                    }
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorSendFilesDialog));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_saveToFileButton = new System.Windows.Forms.Button();
            this.m_warningPictureBox = new System.Windows.Forms.PictureBox();
            this.m_messageTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_saveToFileButton
            // 
            resources.ApplyResources(this.m_saveToFileButton, "m_saveToFileButton");
            this.m_saveToFileButton.Name = "m_saveToFileButton";
            this.m_saveToFileButton.UseVisualStyleBackColor = true;
            this.m_saveToFileButton.Click += new System.EventHandler(this.OnSaveToFileButton);
            // 
            // m_warningPictureBox
            // 
            resources.ApplyResources(this.m_warningPictureBox, "m_warningPictureBox");
            this.m_warningPictureBox.Name = "m_warningPictureBox";
            this.m_warningPictureBox.TabStop = false;
            // 
            // m_messageTextBox
            // 
            resources.ApplyResources(this.m_messageTextBox, "m_messageTextBox");
            this.m_messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_messageTextBox.Name = "m_messageTextBox";
            this.m_messageTextBox.ReadOnly = true;
            // 
            // ErrorSendFilesDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_messageTextBox);
            this.Controls.Add(this.m_warningPictureBox);
            this.Controls.Add(this.m_saveToFileButton);
            this.Controls.Add(this.m_OKButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorSendFilesDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
