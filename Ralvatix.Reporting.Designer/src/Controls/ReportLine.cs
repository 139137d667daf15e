/*
 * Designer control that draws a single horizontal or vertical line through the middle of its
 * bounds. The view translates between model and control coordinates. A model width or height of
 * zero is stored as MinDimension pixels. The position across the line is shifted by half of
 * MinDimension, so the model coordinate is the line itself rather than the control's edge.
 * Changing orientation moves the control by that half-width to keep the line's axis in place.
 * Moves to negative coordinates are pulled back to zero before any location event reaches the
 * model.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Designer.ControlDesigners;
using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.Controls
{
    /// <summary>
    /// Represents report line control in report layout
    /// </summary>
    [Designer(typeof(ReportLineDesigner))]
    [ToolboxBitmap(typeof(ReportLine))]
    public sealed class ReportLine : Control, ILineReportItemView, IReportItemControl
    {
        /// <summary>
        /// Pen thickness in pixels, fixed at 2 by the constructor.
        /// </summary>
        private readonly int m_lineWidth;
        /// <summary>
        /// Smallest control thickness in pixels. A model width or height of 0 is stored as this,
        /// and half of it (9) is the offset between the control's edge and the drawn line.
        /// </summary>
        internal const int MinDimension = 18;

        #region Ctors

        public ReportLine()
        {
            m_isInitialized = true;
            ModelNotificationNeeded = true;

            // ResizeRedraw repaints the control on every resize, so the line drawn at the midpoint
            // follows the new bounds.
            SetStyle(ControlStyles.ResizeRedraw, true);

            m_lineWidth = 2;

            m_notifyHelper = new ReportControlNotifyHelper(this, GetService);
        }

        #endregion

        #region Implementation ILineReportItemView

        public event PropertyChangedEventHandler WidthChanged;
        public event PropertyChangedEventHandler LeftChanged;
        public event PropertyChangedEventHandler TopChanged;
        public event PropertyChangedEventHandler NameChanged;

        [NotifyParentProperty(true)]
        Dimension IReportItemView.Width
        {
            // Round trip: a model width of 0 is set as 18 and read back as 0. Any control width of
            // exactly 18 also reads back as 0.
            get { return Width == MinDimension ? new Dimension(0) : m_notifyHelper.Width; }
            set { m_notifyHelper.Width = value.Pixels == 0 ? new Dimension(MinDimension) : value; }
        }

        Dimension IReportItemView.Left
        {
            get
            {
                if (Orientation == LineOrientation.Horizontal)
                {
                    return m_notifyHelper.Left;
                }
                // For a vertical line the model Left is the line's x at the control's centre, so a
                // control Left of 100 gives a model Left of 109.
                return new Dimension(Left + MinDimension/2);
            }
            set
            {
                if (Orientation == LineOrientation.Horizontal)
                {
                    m_notifyHelper.Left = value;
                    return;
                }
                // Assigned directly so the half-width offset can be applied, e.g. a model Left of
                // 109 becomes a control Left of 100. The designer is then told of the control's
                // new Left.
                Left = value.Pixels - MinDimension/2;
                m_notifyHelper.NotifyDesigner("Left", Left, Left);
            }
        }

        Dimension IReportItemView.Top
        {
            get
            {
                if (Orientation == LineOrientation.Vertical)
                {
                    return m_notifyHelper.Top;
                }
                // Mirror of Left: for a horizontal line the model Top is the control's Top plus 9,
                // where the line is drawn.
                return new Dimension(Top + MinDimension/2);
            }
            set
            {
                if (Orientation == LineOrientation.Vertical)
                {
                    m_notifyHelper.Top = value;
                    return;
                }
                Top = value.Pixels - MinDimension/2;
                m_notifyHelper.NotifyDesigner("Top", Top, Top);
            }
        }

        public event PropertyChangedEventHandler ReportStyleChanged;

        public StyleDescriptor ReportStyle { get; set; }

        #endregion

        #region Implementation IReportControl

        public event PropertyChangedEventHandler HeightChanged;

        [NotifyParentProperty(true)]
        Dimension IReportWidgetView.Height
        {
            get { return Height == MinDimension ? new Dimension(0) : m_notifyHelper.Height; }
            set { m_notifyHelper.Height = value.Pixels == 0 ? new Dimension(MinDimension) : value; }
        }

        #endregion

        #region Implementation ILineReportItemView

        public event PropertyChangedEventHandler OrientationChanged;

        public LineOrientation Orientation
        {
            // m_isHorizontal defaults to false, so a new line starts out vertical.
            get { return m_isHorizontal ? LineOrientation.Horizontal : LineOrientation.Vertical; }
            set
            {
                bool isHorizontal = value == LineOrientation.Horizontal;
                // Assigning the current orientation returns early, so no move, event or designer
                // notification happens.
                if (m_isHorizontal == isHorizontal)
                {
                    return;
                }

                m_isHorizontal = isHorizontal;
                // The control is moved before the model and designer are notified, so listeners
                // already see the shifted location.
                RecalcLocation(value);

                if (ModelNotificationNeeded)
                {
                    m_notifyHelper.SendEvent(OrientationChanged, "Orientation");
                }

                m_notifyHelper.NotifyDesigner("Orientation", value, value);

                Invalidate();
            }
        }

        /// <summary>
        /// Moves the control by half of MinDimension so the line stays on the same axis. A vertical
        /// control at (100, 50), whose line sits at x 109, becomes horizontal at (109, 41), with
        /// its line now at y 50. If Top would drop below 0, OnLocationChanged pulls it back to 0.
        /// </summary>
        private void RecalcLocation(LineOrientation newOrientation)
        {
            if (newOrientation == LineOrientation.Horizontal)
            {
                Left += MinDimension/2;
                Top -= MinDimension/2;
                return;
            }

            Left -= MinDimension / 2;
            Top += MinDimension / 2;
        }

        #endregion

        #region Implementation ILineReportItemView

        private bool m_isInitialized;
        private bool m_modelNotificationNeeded;
        private readonly ReportControlNotifyHelper m_notifyHelper;
        private bool m_isHorizontal;
        private ReportItem m_item;

        public bool InitializationInDesignerCompleted
        {
            get { return m_isInitialized; }
            set { m_isInitialized = value; }
        }

        public bool ModelNotificationNeeded
        {
            get { return m_modelNotificationNeeded; }
            set { m_modelNotificationNeeded = value; }
        }

        public ReportItem Item
        {
            get { return m_item; }
            set
            {
                if (m_item != null)
                {
                    throw new InvalidOperationException(Strings.ModelItemAlreadyAssigned);
                }
                m_item = value;
            }
        }

        public void Rotate()
        {
            // Each call flips the orientation through the Orientation setter, so it also moves the
            // control and sends the notifications.
            Orientation = Orientation == LineOrientation.Horizontal
                            ? LineOrientation.Vertical
                            : LineOrientation.Horizontal;
        }

        #endregion

        /// <summary>
        /// Paints the line
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            Color color = SystemColors.WindowFrame;
            Point p1, p2;

            // The drawing direction comes from the shape, not from Orientation: the longer side
            // carries the line. A square control draws vertically.
            if (Height < Width)
            {
                p1 = new Point(0, Height / 2);
                p2 = new Point(Width, Height / 2);
            }
            else
            {
                p1 = new Point(Width / 2, 0);
                p2 = new Point(Width / 2, Height);
            }

            using (Pen p = new Pen(color, m_lineWidth))
            {
                g.DrawLine(p, p1, p2);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (ModelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(WidthChanged, "Width");
                m_notifyHelper.SendEvent(HeightChanged, "Height");
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // A position with a negative Top or Left never reaches the base handler or the model.
            // For example, (-5, -3) is first set to (0, -3), which re-enters this method and
            // becomes (0, 0). That final pass sends the Left and Top events once.
            if (!CheckLocation())
            {
                return;
            }

            base.OnLocationChanged(e);
            if (ModelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(LeftChanged, "Left");
                m_notifyHelper.SendEvent(TopChanged, "Top");
            }
        }

        /// <summary>
        /// Corrects only the first negative coordinate it finds; the assignment re-enters
        /// OnLocationChanged, which checks again.
        /// </summary>
        private bool CheckLocation()
        {
            if (Top < 0)
            {
                Top = 0;
                return false;
            }
            if (Left < 0)
            {
                Left = 0;
                return false;
            }
            return true;
        }

        string IReportItemView.Name
        {
            get { return Name; }
            set { Name = value; }
        }
    }
}
