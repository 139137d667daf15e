/*
 * A combo-box-like base control of fixed 21 pixel height that paints a sunken border, a drop-down
 * button at the right edge and, through OnPaintValue, a value area. Pressing the button opens
 * DropDownControl in a DropDownHolder that is created on first use and then reused, or closes it
 * if it is already showing. Subclasses set DropDownControl, override OnPaintValue and call
 * CloseDropDown when a choice is made, while DropDown and DropDownClosed report the opening and
 * closing.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class CustomDropDownComboBox : Control
    {
        private System.ComponentModel.Container components = null;
        private DropDownHolder m_dropDownHolder;
        private Control m_dropDownControl;
        /// <summary>
        /// Client rectangle of the drop-down button, recomputed whenever the size changes; both
        /// mouse hits and button drawing use it.
        /// </summary>
        private Rectangle m_dropDownRectangle;
        /// <summary>
        /// True while the button is drawn pressed, from a press on it until the next mouse up or
        /// close.
        /// </summary>
        private bool m_dropDownPress;


        public event EventHandler DropDown;
        public event EventHandler DropDownClosed;
        public event PaintEventHandler PaintValue;
        public CustomDropDownComboBox()
        {
            InitializeComponent();
            this.Height = 21;
            this.BackColor = System.Drawing.SystemColors.Control; 
            // The button is a 17 by 17 square two pixels in from the top and right edges: at width
            // 300 it spans x 281 to 298.
            m_dropDownRectangle = new System.Drawing.Rectangle(this.Width - 19, 2, 17, 17);
        }

        protected Control DropDownControl
        {
            get
            {
                return m_dropDownControl;
            }
            set
            {
                m_dropDownControl = value;
            }
        }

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

        public void ShowDropDown(Control control)
        {
            if (m_dropDownHolder == null)
            {
                m_dropDownHolder = new DropDownHolder(this);
            }

            Rectangle screenRect = new System.Drawing.Rectangle(0, 0, Width, Height);

            m_dropDownHolder.DropDownControl(control, screenRect, false);
        }

        public void CloseDropDown()
        {
            // Does nothing unless a drop-down is showing, so callers may call it more than once
            // per selection. DropDownClosed is raised only when something was actually closed.
            if (m_dropDownHolder != null && m_dropDownHolder.Visible)
            {
                m_dropDownHolder.CloseDropDown();

                // Parent must be set here; the top-level form is made visible and focused again
                // once the drop-down goes away.
                Form parentForm = this.Parent.TopLevelControl as Form;
                if (parentForm != null)
                {
                    parentForm.Visible = true;
                    parentForm.Focus();
                }

                m_dropDownPress = false;
                Invalidate();
                OnDropDownClosed();
            }
        }

        #region Non public methods
        private void UserDropDown_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Rectangle drawRect = new Rectangle(0, 0, Width, Height);

            if (!m_dropDownPress)
            {
                System.Windows.Forms.ControlPaint.DrawComboButton(e.Graphics, m_dropDownRectangle, System.Windows.Forms.ButtonState.Normal);
            }
            else
            {
                System.Windows.Forms.ControlPaint.DrawComboButton(e.Graphics, m_dropDownRectangle, System.Windows.Forms.ButtonState.Flat);
            }

            ControlPaint.DrawBorder3D(e.Graphics, drawRect, Border3DStyle.Sunken);

            // size the rectangle to draw the color in preparing for the call to the OnPaintValue event
            drawRect.Width -= m_dropDownRectangle.Width;
            // The value area is the control minus the button width, shrunk two pixels on each
            // side: at 300 by 21 it becomes x 2, y 2, 279 by 17.
            drawRect.Inflate(-2, -2);

            // Pass the event to any subscribers
            OnPaintValue(e.Graphics, drawRect);
        }

        private void UserDropDown_MouseDown(object sender, EventArgs e)
        {
            Point mousePosition = new Point(((MouseEventArgs)e).X, ((MouseEventArgs)e).Y);

            // Only presses on the button count; a press while the drop-down shows closes it
            // instead of opening it again.
            if (this.m_dropDownRectangle.Contains(mousePosition))
            {
                if (m_dropDownHolder != null && m_dropDownHolder.Visible)
                {
                    CloseDropDown();
                }
                else
                {
                    // mouse is down while over the drop-down portion of this control
                    m_dropDownPress = true;
                    Invalidate(m_dropDownRectangle);

                    // Releases the mouse capture taken by the press. Without a DropDownControl the
                    // button still shows pressed, but nothing opens and DropDown is not raised.
                    Capture = false;

                    // Automatically drop down the color palette
                    if (m_dropDownControl != null)
                    {
                        ShowDropDown(m_dropDownControl);

                        // Pass the event to any subscribers
                        this.OnDropDown();
                    }
                }
            }
        }

        private void UserDropDown_MouseUp(object sender, EventArgs e)
        {
            m_dropDownPress = false;
            Invalidate(m_dropDownRectangle);
        }

        // process when control is resized
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            //catch all attempts to resize vertically

            this.Height = 21;
            // The line above forces any requested height back to 21, which re-enters this method
            // at most once; the button rectangle then follows the new width.
            m_dropDownRectangle = new System.Drawing.Rectangle(this.Width - 19, 2, 17, 17);
            Invalidate();
        }

        // Pass the event to any subscribers
        protected virtual void OnDropDown()
        {
            if (this.DropDown != null)
            {
                this.DropDown(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDropDownClosed()
        {
            if (this.DropDownClosed != null)
            {
                this.DropDownClosed(this, EventArgs.Empty);
            }
        }

        // Pass the event to any subscribers
        protected virtual void OnPaintValue(Graphics g, Rectangle boundingBox)
        {
            // Default painting raises PaintValue with the value area as clip rectangle; the shown
            // subclasses override it without calling base, so they never raise PaintValue.
            if (this.PaintValue != null)
            {
                this.PaintValue(this, new PaintEventArgs(g, boundingBox));
            }
        }
        #endregion
        /// <summary>
        /// Wires the paint and mouse handlers; the 300 by 300 size set here is cut back to height
        /// 21 by OnSizeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.Size = new System.Drawing.Size(300, 300);
            this.Text = "DropDownHolder";
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserDropDown_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UserDropDown_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserDropDown_MouseDown);

        }
    }
}
