/*
 * Represents one small icon button drawn inside a column header cell and bound to an IAction. A
 * left click flips the action's Active flag. A right click opens a ScalablePropertiesForm around
 * the action's own control and switches the action on if the dialog returns OK. Painting draws the
 * icon normally while the action is active, greyed out while it is not, and nothing when there is
 * no action. The owner sets Location and calls PaintButton and the mouse methods; Size is fixed at
 * 16 by 16 in the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public sealed class DataGridViewHeaderCellButton
    {
        /// <summary>
        /// Backing field for Action; the setter keeps the ActionChanged subscription on whichever
        /// action is current.
        /// </summary>
        private IAction _action;
        private readonly Icon _icon;

        public DataGridViewHeaderCellButton(Icon icon)
        {
            this._icon = icon;
            // Fixed at 16 by 16; the owner uses it for layout and hit testing, and the private
            // setter keeps it from changing after construction.
            Size = new Size(16, 16);
        }

        public void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
        }

        /// <summary>
        /// The left button toggles the action and the right button opens its properties; any other
        /// button is ignored.
        /// </summary>
        public void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PerformApplyClick();
            }
            else if (e.Button == MouseButtons.Right)
            {
                PerformPropertiesClick();
            }
        }

        public void PaintButton(PaintEventArgs pevent)
        {
            // Only the clip rectangle is passed on, so the caller must put the button's own bounds
            // into the PaintEventArgs it builds.
            Paint(pevent.Graphics, pevent.ClipRectangle);
        }

        private void Paint(Graphics graphics, Rectangle rect)
        {
            Rectangle operationRectangle = rect;
            // Width is forced to 16 while the height stays as given; DrawIcon scales the icon to
            // this rectangle.
            operationRectangle.Width = 16;
            DrawOperationButton(graphics, operationRectangle);
        }

        private void DrawPropertiesButton(Graphics graphics, Rectangle rectangle)            
        {            
        }

        private void DrawOperationButton(Graphics graphics, Rectangle rectangle)
        {
            if (Action == null)
            {
                return;
            }

            if (Action.Active)
            {                
                graphics.DrawIcon(_icon, rectangle);
            }
            else
            {
                // DrawImageDisabled needs an Image, so a temporary bitmap is made and disposed
                // once drawn; it is drawn at the rectangle's location at the bitmap's own size.
                using (Bitmap bitmap = _icon.ToBitmap())
                {
                    ControlPaint.DrawImageDisabled(graphics, bitmap, rectangle.Location.X, rectangle.Location.Y, SystemColors.Control);
                }
            }
        }

        private void PerformPropertiesClick()
        {
            if (Action != null)
            {
                // An action that returns no control has no properties dialog, so a right click
                // does nothing for it.
                Control optionsControl = Action.CreateControl();
                if (optionsControl != null)
                {
                    using (var window = new ScalablePropertiesForm(Action.Icon, Action.ActionName,
                        optionsControl))
                    {
                        DialogResult result = window.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            // Confirming the dialog always switches the action on; any other
                            // result leaves Active as it was.
                            Action.Active = true;
                        }
                    }
                }
            }
        }

        private void PerformApplyClick()
        {
            if (Action != null)
            {
                // Each left click inverts Active, so two clicks restore the previous state.
                Action.Active = !Action.Active;
            }
        }

        public IAction Action
        {
            get
            {
                return _action;
            }
            set
            {
                // Assigning the same instance again returns early, so the handler is never
                // subscribed twice to one action.
                if (_action == value)
                {
                    return;
                }

                if (_action != null)
                {
                    // Unsubscribing from the old action first means a replaced action no longer
                    // calls into this button.
                    _action.ActionChanged -= OnActionStateChanged;
                }

                _action = value;
                if (_action != null)
                {
                    _action.ActionChanged += OnActionStateChanged;
                }
            }
        }

        private void OnActionStateChanged(object sender, ActionEventArgs e)
        {
        }

        public string Text { get; set; }

        public Size Size { get; private set; }

        public Point Location { get; set; }
    }
}
