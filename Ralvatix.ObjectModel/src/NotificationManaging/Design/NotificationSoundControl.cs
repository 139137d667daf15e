/*
 * A WinForms editor for one sound notification's play time, dictionary flag and sound file. Open
 * attaches an owner, fills the controls through OnPropertyChanged and then wires the control
 * events, whose handlers write each edit straight into the model. Each handler detaches
 * OnPropertyChanged from the model while it writes, so the model's change event does not refill
 * the control being typed in. File names inside the sound library directory are shown short and
 * stored as absolute paths. Dispose detaches the model events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.NotificationManaging.Design
{
    /// <summary>Form управления настройками оповещения звуком.</summary>
    public class NotificationSoundControl : UserControl, IEditor, IShellComponent, INotificationControl
    {
        /// <summary>
        /// Expanded from the macro on every read; it is the base for relative file names and the
        /// dialog's start folder.
        /// </summary>
        private static string SoundLibraryPath
        {
            get
            {
                return PathMacroses.ProcessPathMacroses("%SoundLibrary%");
            }
        }

        /// <summary>
        /// Owns the error provider, so disposing it in Dispose also disposes the provider.
        /// </summary>
        IContainer components;

        /// <summary>Конструктор.</summary>
        public NotificationSoundControl()
        {
            InitializeComponent();
        }

        /// <summary>Ссылка на настраиваемое оповещение.</summary>
        public INotificationSound Owner { get; private set; }

        /// <summary>Задание указанного экземпляра MdiChild.</summary>
        public void Initialize(IWnd window)
        {
        }

        /// <summary>Задание настраиваемого оповещения.</summary>
        public void Open(INotificationSound notificationSound)
        {
            // Open replaces Owner and moves the handlers from the previous alert to the new one.
            Constraints.CheckNotNull(notificationSound, "notification");

            // Model events are only wired for the concrete NotificationSound type, so only that
            // type is detached here.
            var previousSound = Owner as NotificationSound.NotificationSound;
            if (previousSound != null)
            {
                previousSound.PropertyChanged -= OnPropertyChanged;
                previousSound.IsReadOnlyChanged -= OnPropertyChanged;
            }

            // Removed before the new owner is loaded so the fill at the call below does not fire
            // write-back handlers, and so repeated Open calls never subscribe twice. If the new
            // owner is not a NotificationSound, the controls are not filled and stay unwired.
            textBoxPlayTime.TextChanged -= PlayTimeTextChanged;
            checkBoxUseDictionary.CheckedChanged -= UseDictionaryCheckedChanged;
            m_fileSelectControl.FileNameTextBox.TextChanged -= FileNameTextChanged;
            m_fileSelectControl.FileSelect.Click -= SelectFile;

            Owner = notificationSound;

            var noSound = Owner as NotificationSound.NotificationSound;
            if (noSound != null)
            {
                // OnPropertyChanged ignores its arguments and always refreshes every control.
                OnPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));

                textBoxPlayTime.TextChanged += PlayTimeTextChanged;
                checkBoxUseDictionary.CheckedChanged += UseDictionaryCheckedChanged;
                m_fileSelectControl.FileNameTextBox.TextChanged += FileNameTextChanged;
                m_fileSelectControl.FileSelect.Click += SelectFile;

                noSound.PropertyChanged += OnPropertyChanged;
                noSound.IsReadOnlyChanged += OnPropertyChanged;
            }
        }

        /// <summary>
        /// Parses the NumericUpDown's text and stores it as PlayTime. Text such as "abc" or ""
        /// makes Convert.ToInt32 throw FormatException. That error, or one thrown by the setter, is
        /// traced as a warning and shown on the error provider, and the model keeps its old value.
        /// The handler is reattached after the catch, so a failed parse still leaves the control
        /// listening.
        /// </summary>
        void PlayTimeTextChanged(object sender, EventArgs e)
        {
            var noSound = Owner as NotificationSound.NotificationSound;
            if (noSound != null && !noSound.IsReadOnly)
            {
                noSound.PropertyChanged -= OnPropertyChanged;

                try
                {
                    noSound.PlayTime = Convert.ToInt32(textBoxPlayTime.Text);
                    m_errorProvider.SetError(textBoxPlayTime, null);
                }
                catch (Exception ex)
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, ex);

                    m_errorProvider.SetIconPadding(textBoxPlayTime, -28);
                    m_errorProvider.SetError(textBoxPlayTime, ex.Message);
                }
                noSound.PropertyChanged += OnPropertyChanged;
            }
        }

        /// <summary>
        /// Stores the flag, and disables the file selector while the severity dictionary supplies
        /// the sound.
        /// </summary>
        void UseDictionaryCheckedChanged(object sender, EventArgs e)
        {
            var noSound = Owner as NotificationSound.NotificationSound;
            if (noSound != null && !noSound.IsReadOnly)
            {
                noSound.PropertyChanged -= OnPropertyChanged;
                noSound.FromSeverityDictionary = checkBoxUseDictionary.Checked;
                m_fileSelectControl.Enabled = !checkBoxUseDictionary.Checked;
                noSound.PropertyChanged += OnPropertyChanged;
            }
        }

        /// <summary>
        /// A name with invalid path characters only shows an error and returns, leaving the model
        /// unchanged. A valid relative name such as "beep.wav" becomes SoundLibraryPath combined
        /// with "beep.wav". An empty or rooted name is kept as is. FileNameAbsolute is updated even
        /// when the owner is read-only.
        /// </summary>
        void FileNameTextChanged(object sender, EventArgs e)
        {
            string filename = m_fileSelectControl.FileName;

            // В имени файла не должно быть недопустимых символов
            if (filename.IndexOfAny(Path.GetInvalidPathChars()) > -1)
            {
                m_errorProvider.SetIconPadding(m_fileSelectControl.FileNameTextBox, -24);
                m_errorProvider.SetError(m_fileSelectControl.FileNameTextBox, Strings.Invalid_filename);
                return;
            }
            m_errorProvider.SetError(m_fileSelectControl.FileNameTextBox, null);

            if (!string.IsNullOrEmpty(filename) && !Path.IsPathRooted(filename))
            {
                filename = Path.Combine(SoundLibraryPath, filename);
            }

            var noSound = Owner as NotificationSound.NotificationSound;
            if (noSound != null && !noSound.IsReadOnly)
            {
                noSound.PropertyChanged -= OnPropertyChanged;
                noSound.FileNameSound = filename;
                noSound.PropertyChanged += OnPropertyChanged;
            }
            m_fileSelectControl.FileNameAbsolute = filename;
        }

        /// <summary>
        /// Rebuilds every control from Owner. These assignments fire the control handlers, which
        /// write the same values back; because those handlers detach this method before writing,
        /// there is no recursion.
        /// </summary>
        void OnPropertyChanged(object sender, EventArgs e)
        {
            if (Owner == null)
            {
                return;
            }

            textBoxPlayTime.Text = Owner.PlayTime.ToString(CultureInfo.CurrentCulture);
            checkBoxUseDictionary.Checked = Owner.FromSeverityDictionary;
            string fileNameSound = Owner.FileNameSound;
            m_fileSelectControl.FileNameAbsolute = fileNameSound;
            // The reverse of FileNameTextChanged: a file directly in the library directory is
            // shown by its name alone. This is a plain string comparison, so a different case or a
            // trailing separator keeps the full path.
            if (!string.IsNullOrEmpty(fileNameSound) && SoundLibraryPath == Path.GetDirectoryName(fileNameSound))
            {
                fileNameSound = Path.GetFileName(fileNameSound);
            }
            m_fileSelectControl.FileName = fileNameSound;

            // Read-only disables everything; otherwise the file selector is enabled only while the
            // dictionary box is unchecked.
            var enabled = !Owner.IsReadOnly;
            m_fileSelectControl.Enabled = enabled;
            textBoxPlayTime.Enabled = enabled;
            checkBoxUseDictionary.Enabled = enabled;
            if (enabled)
            {
                m_fileSelectControl.Enabled = !checkBoxUseDictionary.Checked;
            }
        }

        void SelectFile(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.FileName = m_fileSelectControl.FileNameAbsolute;
                openFileDialog.CheckFileExists = false;
                openFileDialog.Multiselect = false;
                openFileDialog.ValidateNames = true;
                openFileDialog.AddExtension = true;
                openFileDialog.CheckPathExists = true;
                openFileDialog.RestoreDirectory = false;
                openFileDialog.InitialDirectory = SoundLibraryPath;
                openFileDialog.Filter = Strings.FilterSoundExtension;
                // Takes the four characters after the filter's first '*', so "*.wav" yields
                // ".wav". Without a '*', IndexOf gives -1 and the first four characters are taken.
                // Fewer than four characters after the '*' makes Substring throw.
                openFileDialog.DefaultExt = openFileDialog.Filter.Substring(openFileDialog.Filter.IndexOf('*') + 1, 4);

                // On OK the path is stored directly on Owner; the model's change event then
                // refreshes the text box through OnPropertyChanged. Cancel changes nothing.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Owner.FileNameSound = openFileDialog.FileName;
                }
            }
        }

        public INotification OpenedNotification
        {
            get { return Owner; }
        }

        public void OpenNotification(INotification openingNotification)
        {
            // Notifications that are not sound notifications are ignored, and the current owner
            // stays open.
            var openingNotificationSound = openingNotification as INotificationSound;
            if (openingNotificationSound != null)
            {
                Open(openingNotificationSound);
                this.Focus();
            }
        }

        /// <summary>
        /// A null argument is ignored rather than passed to Open, which would reject it.
        /// </summary>
        public void OpenNotification(INotificationSound openingNotification)
        {
            if (openingNotification != null)
            {
                Open(openingNotification);
                this.Focus();
            }
        }


        /// <summary>Событие, возникающее перед изменением выбранного элемента.</summary>
        public event EventHandler SelectedItemChanging;

        /// <summary>Событие, возникающее после изменения выбранного элемента.</summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// The context is ignored; the selection is always the edited notification.
        /// </summary>
        public object GetSelectedItem(object context)
        {
            return Owner;
        }

        /// <summary>
        /// Returns one ComplexObject wrapping a one-element array that holds Owner, which is null
        /// before the first Open.
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context)
        {
            var list = new List<ComplexObject>();
            list.Add(new ComplexObject(new INotificationSound[] { Owner }));
            return list.ToArray();
        }

        public UndoPolicy SpecialUndoPolicy
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Edits are written into Owner as they happen, so there is nothing to flush here.
        /// </summary>
        public void Save()
        {
            // Ничего не делаем
        }

        public void OnLoad()
        {
            // Ничего не делаем
        }

        public void OnDisplayProperty(object o)
        {
            // Ничего не делаем
        }

        public void OnWndActivated(IWnd wnd)
        {
            // Ничего не делаем
        }

        public void OnWndClosed(IWnd wnd)
        {
            // Ничего не делаем
        }

        /// <summary>Освобождение используемых ресурсов. </summary>
        /// <param name="disposing">Значение true, если управляемые ресурсы должны быть удалены; иначе — false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is created in InitializeComponent, so after construction
            // this branch runs whenever disposing is true.
            if (disposing && components != null)
            {
                var noSound = Owner as NotificationSound.NotificationSound;
                if (noSound != null)
                {
                    noSound.PropertyChanged -= OnPropertyChanged;
                    noSound.IsReadOnlyChanged -= OnPropertyChanged;
                }

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Limits the play time to 1 through 60*60*24 = 86400, and places the error provider in the
        /// components container.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationSoundControl));
            this.labelPlay = new System.Windows.Forms.Label();
            this.textBoxPlayTime = new System.Windows.Forms.NumericUpDown();
            this.labelSeconds = new System.Windows.Forms.Label();
            this.checkBoxUseDictionary = new System.Windows.Forms.CheckBox();
            this.m_fileSelectControl = new Ralvatix.Tools.UIBlocks.FileSelectControl();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.SuspendLayout();
            // 
            // labelPlay
            // 
            resources.ApplyResources(this.labelPlay, "labelPlay");
            this.labelPlay.Name = "labelPlay";
            // 
            // textBoxPlayTime
            // 
            resources.ApplyResources(this.textBoxPlayTime, "textBoxPlayTime");
            this.textBoxPlayTime.Name = "textBoxPlayTime";
            this.textBoxPlayTime.Minimum = 1;
            this.textBoxPlayTime.Maximum = 60 * 60 * 24;
            // 
            // labelSeconds
            // 
            resources.ApplyResources(this.labelSeconds, "labelSeconds");
            this.labelSeconds.Name = "labelSeconds";
            // 
            // checkBoxUseDictionary
            // 
            resources.ApplyResources(this.checkBoxUseDictionary, "checkBoxUseDictionary");
            this.checkBoxUseDictionary.Name = "checkBoxUseDictionary";
            this.checkBoxUseDictionary.UseVisualStyleBackColor = true;
            // 
            // m_fileSelectControl
            // 
            resources.ApplyResources(this.m_fileSelectControl, "m_fileSelectControl");
            this.m_fileSelectControl.Name = "m_fileSelectControl";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // NotificationSoundControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_fileSelectControl);
            this.Controls.Add(this.checkBoxUseDictionary);
            this.Controls.Add(this.labelSeconds);
            this.Controls.Add(this.textBoxPlayTime);
            this.Controls.Add(this.labelPlay);
            this.Name = "NotificationSoundControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Component Designer generated code

        Label labelPlay;
        /// <summary>
        /// A NumericUpDown despite its name; PlayTimeTextChanged parses its Text.
        /// </summary>
        NumericUpDown textBoxPlayTime;
        Label labelSeconds;
        CheckBox checkBoxUseDictionary;
        FileSelectControl m_fileSelectControl;
        ErrorProvider m_errorProvider;
    }
}
