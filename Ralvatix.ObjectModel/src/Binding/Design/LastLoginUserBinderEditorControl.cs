/*
 * A WinForms editor where the user picks login and/or logoff events with two check boxes, and that
 * choice becomes a LastLoginUserLocator and then a LastLoginUserBinder. Every check box change
 * rebuilds the locator and assigns HintPath, which raises HintPathChanged. An empty HintPath means
 * no event type is chosen, and BinderIcon then shows the error icon. Assigning Binder restores the
 * boxes from that binder's locator, while CreateBinder builds a new binder from the boxes as they
 * stand.
 */
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Binding.Design
{
    /// <summary>
    /// Контрол редактирования связывателя с последним пользователем,
    /// выполнившим вход или выход из системы.
    /// </summary>
    [EditorSortIndex(7)]
    public sealed class LastLoginUserBinderEditorControl : UserControl, IObjectBinderEditor
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public LastLoginUserBinderEditorControl()
        {
            InitializeComponent();
            // InitializeComponent has already wired CheckedChanged, so this change from the
            // default unchecked state fires the handler and computes a login-only HintPath. The
            // logoff line below changes nothing and fires no event.
            m_chbLogin.Checked = true;
            m_chbLogoff.Checked = false;
            // Marks setup as done so a later Initialize call does not run InitializeComponent
            // again, which would create a second pair of check boxes.
            _isInitialized = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Текст контрола.
        /// </summary>
        public override string Text
        {
            get
            {
                return Strings.LastLoginUser;
                            
            }
        }

        /// <summary>
        /// Идентификатор контрола.
        /// </summary>
        public Guid Id
        {
            // The same fixed Guid is returned on every call, and GetConfigurationElement stores it
            // as ControlId.
            get { return new Guid("{B6412BFB-8099-4f01-B939-652099726D50}"); }
        }

        /// <summary>
        /// Текущий редактируемый путь к привязанным объектам
        /// </summary>
        public string HintPath
        {
            get { return _hintPath; }
            set
            {
                _hintPath = value;
                // The event is raised on every assignment, even when the new value equals the old
                // one.
                OnHintPathChanged();
            }
        }

        public Type ObjectBinderType { get; set; }

        /// <summary>
        /// Тип контекста, в котором используется контрол
        /// </summary>
        public Type ValidLocatorContextType { get { return typeof(object); } }

        /// <summary>
        /// Связыватель, который необходимо отредактировать.
        /// </summary>
        public ObjectBinder Binder
        {
            get {
                return _binder;
            }

            set
            {
                if (value != null)
                {
                    // The cast throws InvalidCastException if a binder of any other type is passed
                    // in.
                    _binder = (LastLoginUserBinder)value;
                    // Setting the check boxes from the binder fires CheckedChanged only when a box
                    // changes, so HintPath is recomputed from the restored event types here too.
                    UpdateUIState();
                    UpdateHintPath();
                }
                else
                {
                    _binder = null;
                    // Clearing raises HintPathChanged with an empty path, which switches
                    // BinderIcon to the error icon. The check boxes keep their current state.
                    HintPath = string.Empty;
                }
            }
        }

        public object Context { get; set; }

        /// <summary>
        /// Значок текущего связывателя
        /// </summary>
        public Bitmap BinderIcon
        {
            get
            {
                // A non-empty path is taken as a valid selection. Each call builds a new Bitmap
                // from the stored icon.
                if (HintPath.Length != 0)
                    return _OKIcon.ToBitmap();
                else
                    return _errorIcon.ToBitmap();
            }
        }

        /// <summary>
        /// Доступен только для чтения.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Контрол редактора.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region Public Methods Implementation

        /// <summary>
        /// With neither box checked this returns Cancel and leaves _binder as it was. Otherwise it
        /// replaces _binder with a new binder built from the current selection.
        /// </summary>
        public DialogResult CreateBinder()
        {
            var locator = GetLocator();
            if (locator == null)
                return DialogResult.Cancel;
            _binder = new LastLoginUserBinder(locator, new ExchangeStrategy());
            return DialogResult.OK;
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        public void Initialize()
        {
            // The constructor already sets the flag, so on an instance built through it this
            // method returns at once.
            if (_isInitialized)
                return;
            InitializeComponent();
            _isInitialized = true;
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Событие об окончании выбора пути связывания
        /// </summary>
        public event PropertyChangedEventHandler HintPathChanged;

        #endregion

        #region IDataExchange Members

        public void SaveState()
        {
            return;
        }

        public ConfigurationElementWithCachedProperties GetConfigurationElement()
        {
            // Only this editor's Id is recorded. LoadConfigurationElement reads nothing back.
            return new ObjectBindingControlConfigurationElement
            {
                ControlId = Id,
                MainSplitterDistance = 0
            };
        }

        public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
        {
        }

        #endregion

        #region Non-public Methods

        private void m_chbLogin_CheckedChanged(object sender, EventArgs e)
        {
            UpdateHintPath();
        }

        private void m_chbLogoff_CheckedChanged(object sender, EventArgs e)
        {
            UpdateHintPath();
        }

        private void UpdateHintPath()
        {
            var locator = GetLocator();
            if (locator != null)
            {
                HintPath = locator.GetHintPath(null);
            } 
            else
            {
                HintPath = string.Empty;
            }
        }

        private LastLoginUserLocator GetLocator()
        {
            // Builds the flag set from the boxes: both checked gives Login|Logoff, login only
            // gives Login, and neither gives None, which returns null so callers treat it as no
            // valid choice.
            var actions = UserAction.None;
            if (m_chbLogin.Checked)
            {
                actions = actions | UserAction.Login;
            }
            if (m_chbLogoff.Checked)
            {
                actions = actions | UserAction.Logoff;
            }
            if (actions == UserAction.None)
                return null;
            // The locator always uses an absolute path type.
            return LastLoginUserLocator.Load(actions, PathType.Absolute);
        }
       
        private void OnHintPathChanged()
        {
            var handler = HintPathChanged;
            if (handler != null)
            {
                // The property name passed to handlers is "HintPath".
                handler(this, new PropertyChangedEventArgs("HintPath"));
            }
        }
        
        /// <summary>
        /// Обновляет состояние контрола в соответствии с текущим состоянием связывателя.
        /// </summary>
        private void UpdateUIState()
        {
            // If the binder's locator is of another type, the check boxes are left unchanged.
            var locator = _binder.Locator as LastLoginUserLocator;
            if (locator == null)
                return;
            // Each assignment that actually changes a box fires CheckedChanged and recomputes
            // HintPath. After this line the path reflects the new login flag combined with the old
            // logoff flag, until the next line corrects it.
            m_chbLogin.Checked = locator.Action.Is(UserAction.Login);
            m_chbLogoff.Checked = locator.Action.Is(UserAction.Logoff);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LastLoginUserBinderEditorControl));
            this.m_chbLogin = new System.Windows.Forms.CheckBox();
            this.m_chbLogoff = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_chbLogin
            // 
            resources.ApplyResources(this.m_chbLogin, "m_chbLogin");
            this.m_chbLogin.Name = "m_chbLogin";
            this.m_chbLogin.UseVisualStyleBackColor = true;
            this.m_chbLogin.CheckedChanged += new System.EventHandler(this.m_chbLogin_CheckedChanged);
            // 
            // m_chbLogoff
            // 
            resources.ApplyResources(this.m_chbLogoff, "m_chbLogoff");
            this.m_chbLogoff.Name = "m_chbLogoff";
            this.m_chbLogoff.UseVisualStyleBackColor = true;
            this.m_chbLogoff.CheckedChanged += new System.EventHandler(this.m_chbLogoff_CheckedChanged);
            // 
            // LastLoginUserBinderEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_chbLogoff);
            this.Controls.Add(this.m_chbLogin);
            this.Name = "LastLoginUserBinderEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        string _hintPath;
        /// <summary>
        /// Both icons are loaded once per instance and copied to a bitmap on each BinderIcon read.
        /// </summary>
        private readonly Icon _errorIcon = LR.GetIcon("exclamation_small.ico");
        private readonly Icon _OKIcon = LR.GetIcon("Ok_small.ico");
        private LastLoginUserBinder _binder;
        private bool _isInitialized;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox m_chbLogin;
        private System.Windows.Forms.CheckBox m_chbLogoff;
        #endregion
    }
}
