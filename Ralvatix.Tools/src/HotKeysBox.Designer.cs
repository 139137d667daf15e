using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools
{
    public class HotKeysBox : UserControl
    {
        private TextBox _textBox;

        private Container components;
        private HotKeys _hotKeys;

        public HotKeysBox()
        {
            InitializeComponent();

            _textBox.KeyDown += _textBox_KeyDown;
            _textBox.KeyPress += _textBox_KeyPress;
            _textBox.KeyUp += _textBox_KeyUp;
            // Owners listen to the box's TextChanged to learn that the hot keys changed.
            _textBox.TextChanged += (sender, e) => OnTextChanged(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HotKeysBox));
            this._textBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _textBox
            // 
            this._textBox.AccessibleDescription = resources.GetString("_textBox.AccessibleDescription");
            this._textBox.AccessibleName = resources.GetString("_textBox.AccessibleName");
            this._textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_textBox.Anchor")));
            this._textBox.AutoSize = ((bool)(resources.GetObject("_textBox.AutoSize")));
            this._textBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_textBox.BackgroundImage")));
            this._textBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_textBox.Dock")));
            this._textBox.Enabled = ((bool)(resources.GetObject("_textBox.Enabled")));
            this._textBox.Font = ((System.Drawing.Font)(resources.GetObject("_textBox.Font")));
            this._textBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_textBox.ImeMode")));
            this._textBox.Location = ((System.Drawing.Point)(resources.GetObject("_textBox.Location")));
            this._textBox.MaxLength = ((int)(resources.GetObject("_textBox.MaxLength")));
            this._textBox.Multiline = ((bool)(resources.GetObject("_textBox.Multiline")));
            this._textBox.Name = "_textBox";
            this._textBox.PasswordChar = ((char)(resources.GetObject("_textBox.PasswordChar")));
            this._textBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_textBox.RightToLeft")));
            this._textBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("_textBox.ScrollBars")));
            this._textBox.Size = ((System.Drawing.Size)(resources.GetObject("_textBox.Size")));
            this._textBox.TabIndex = ((int)(resources.GetObject("_textBox.TabIndex")));
            this._textBox.Text = resources.GetString("_textBox.Text");
            this._textBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("_textBox.TextAlign")));
            this._textBox.Visible = ((bool)(resources.GetObject("_textBox.Visible")));
            this._textBox.WordWrap = ((bool)(resources.GetObject("_textBox.WordWrap")));
            // 
            // HotKeysBox
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this._textBox);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "HotKeysBox";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.ResumeLayout(false);
        }
        #endregion
        private void _textBox_KeyDown(object sender, KeyEventArgs e)
        {
            HotKeys.Alt = e.Alt;
            HotKeys.Control = e.Control;
            HotKeys.Shift = e.Shift;
            HotKeys.KeyCode = e.KeyCode;

            if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu || e.KeyCode == Keys.ControlKey)
            {
                HotKeys.KeyCode = Keys.None;
            }

            if (e.KeyCode == Keys.Back)
            {
                if (!(HotKeys.Alt || HotKeys.Control || HotKeys.Shift))
                {
                    HotKeys.KeyCode = Keys.None;
                }
            }

            _textBox.Text = HotKeys.ToString();
            _textBox.Select(_textBox.Text.Length, _textBox.Text.Length);
            e.Handled = true;
        }

        private void _textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void _textBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (HotKeys.KeyCode == Keys.None)
            {
                HotKeys.Alt = e.Alt;
                HotKeys.Control = e.Control;
                HotKeys.Shift = e.Shift;

                _textBox.Text = HotKeys.ToString();
            }
            e.Handled = true;
        }
        
        public void Reset()
        {   
            HotKeys.Clear();
            _textBox.Text = HotKeys.ToString();
        }

        public void SetFocus()
        {
            _textBox.Focus();
            _textBox.Select(0, 0);
        }

        public HotKeys HotKeys
        {
            get
            {
                if (_hotKeys == null)
                {
                    _hotKeys = new HotKeys();
                }
                return _hotKeys;
            }
            set
            {
                _hotKeys = value;

                if (_hotKeys == null)
                {
                    _textBox.Text = "";
                }
                else
                {
                    _textBox.Text = _hotKeys.ToString();
                }
            }
        }
    }
}
