/*
 * PictureBox that stands in a report layout for an image item, showing a placeholder icon until
 * SetImage supplies a real picture. Its Width, Left, Top and Height view properties go through a
 * ReportControlNotifyHelper, which reports each write to the designer. Size and location changes
 * raise the matching events to the model whenever ModelNotificationNeeded is set. Sizing maps the
 * model's sizing mode onto PictureBox.SizeMode, but applies it only while a real image is shown.
 * Value and Source are stored and announced to the designer and model; nothing in this class loads
 * an image from them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Designer.ControlDesigners;
using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.Controls
{
    /// <summary>
    /// Represents report image control in report layout
    /// </summary>
    [Designer(typeof(ReportImageDesigner))]
    [ToolboxBitmap(typeof(PictureBox))]
    internal class ReportImageControl : PictureBox, IImageReportItemView, IReportItemControl
    {
        #region ctors

        public ReportImageControl()
        {
            m_isInitialized = true;
            // Until this point ModelNotificationNeeded is false. Any OnSizeChanged or
            // OnLocationChanged raised during base construction therefore skips the helper, which
            // is only created on the next line.
            ModelNotificationNeeded = true;

            m_notifyHelper = new ReportControlNotifyHelper(this, GetService);

            Image = LR.GetIcon("image.ico").ToBitmap();
            // m_isEmpty marks the placeholder icon. Sizing checks it so that the icon is left at
            // the Normal size mode.
            m_isEmpty = true;

            Padding = new Padding(5);
        }

        #endregion

        #region Implementation IReportControl

        public event PropertyChangedEventHandler WidthChanged;
        public event PropertyChangedEventHandler LeftChanged;
        public event PropertyChangedEventHandler TopChanged;
        public event PropertyChangedEventHandler NameChanged;

        [NotifyParentProperty(true)]
        Dimension IReportItemView.Width
        {
            get { return m_notifyHelper.Width; }
            set { m_notifyHelper.Width = value; }
        }

        Dimension IReportItemView.Left
        {
            get { return m_notifyHelper.Left; }
            set { m_notifyHelper.Left = value; }
        }

        Dimension IReportItemView.Top
        {
            get { return m_notifyHelper.Top; }
            set { m_notifyHelper.Top = value; }
        }

        public event PropertyChangedEventHandler ReportStyleChanged;

        private Core.DesignerModel.Styles.StyleDescriptor reportStyle;

        public StyleDescriptor ReportStyle
        {
            get { return reportStyle; }
            set { reportStyle = value; }
        }

        #endregion

        #region Implementation IReportControl

        public event PropertyChangedEventHandler HeightChanged;

        [NotifyParentProperty(true)]
        Dimension IReportWidgetView.Height
        {
            get { return m_notifyHelper.Height; }
            set { m_notifyHelper.Height = value; }
        }

        #endregion

        #region Implementation IBaseControl

        private bool m_isInitialized;
        private bool m_modelNotificationNeeded;

        /// <summary>
        /// Created once in the constructor and shared by every view property and change override of
        /// this control.
        /// </summary>
        private readonly ReportControlNotifyHelper m_notifyHelper;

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

        private ReportItem m_item;

        /// <summary>
        /// Item can be assigned only while it is still null. Once a non-null item is stored, any
        /// further assignment throws, even assigning null. Assigning null to an empty slot keeps it
        /// empty and still allows a later assignment.
        /// </summary>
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

        #endregion

        #region Implementation IImageReportItemView

        public event PropertyChangedEventHandler SizingChanged;
        public event PropertyChangedEventHandler ValueChanged;
        public event PropertyChangedEventHandler SourceChanged;

        private ImageSizingMode m_sizingMode;

        public ImageSizingMode Sizing
        {
            get { return m_sizingMode; }
            set
            {
                m_sizingMode = value;
                // While the placeholder is shown, the new mode is only remembered; SetImage
                // applies it to SizeMode when a real image arrives.
                if (!m_isEmpty)
                {
                    SizeMode = GetImageSizing(value);
                    // SizeMode is reported to the designer.
                    m_notifyHelper.NotifyDesigner("SizeMode", SizeMode, SizeMode);
                }
                // The model is told of the new Sizing, with or without the placeholder.
                if (ModelNotificationNeeded)
                {
                    m_notifyHelper.SendEvent(SizingChanged, "Sizing");
                }
            }
        }

        private bool m_isEmpty;
        private string m_value;
        private ImageSource m_sourcetype;

        public string Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                m_notifyHelper.NotifyDesigner("Value", m_value, m_value);
                // Clearing ModelNotificationNeeded suppresses only the model event; the designer
                // notification above is sent either way.
                if (ModelNotificationNeeded)
                {
                    m_notifyHelper.SendEvent(ValueChanged, "Value");
                }
            }
        }

        public ImageSource Source
        {
            get { return m_sourcetype; }
            set
            {
                m_sourcetype = value;
                m_notifyHelper.NotifyDesigner("Source", m_sourcetype, m_sourcetype);
                if (ModelNotificationNeeded)
                {
                    m_notifyHelper.SendEvent(SourceChanged, "Source");
                }
            }
        }

        /// <summary>
        /// A non-null image is shown and the stored Sizing mode is applied to it. A null image
        /// restores a fresh placeholder icon at Normal size and marks the control empty, so later
        /// Sizing changes are held back until a real image is set.
        /// </summary>
        public void SetImage(Image image)
        {
            if (image != null)
            {
                Image = image;
                m_isEmpty = false;
                // With AutoSize the PictureBox resizes itself to the image, which raises
                // OnSizeChanged and so the Width and Height events.
                SizeMode = GetImageSizing(m_sizingMode);
            }
            else
            {
                Image = LR.GetIcon("image.ico").ToBitmap();
                SizeMode = PictureBoxSizeMode.Normal;
                m_isEmpty = true;
            }
        }

        #endregion

        #region protected members

        /// <summary>
        /// Raises the size changed condition
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Both Width and Height events are raised on any size change, even when only one
            // dimension moved.
            if (ModelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(WidthChanged, "Width");
                m_notifyHelper.SendEvent(HeightChanged, "Height");
            }

            Invalidate();
        }

        /// <summary>
        /// Creates the collection of child controls
        /// </summary>
        /// <returns></returns>
        protected override ControlCollection CreateControlsInstance()
        {
            return new CellControlCollection(this);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            if (ModelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(LeftChanged, "Left");
                m_notifyHelper.SendEvent(TopChanged, "Top");
            }
        }

        #endregion

        #region private helpers

        /// <summary>
        /// Maps model sizing onto PictureBox modes. AutoSize stays AutoSize, Clip becomes Normal
        /// (image at native size, cut at the bounds), Fit becomes StretchImage and FitProportional
        /// becomes Zoom. Any other enum value throws ArgumentOutOfRangeException.
        /// </summary>
        private static PictureBoxSizeMode GetImageSizing(ImageSizingMode sizeMode)
        {
            switch (sizeMode)
            {
                case ImageSizingMode.AutoSize:
                    return PictureBoxSizeMode.AutoSize;
                case ImageSizingMode.Clip:
                    return PictureBoxSizeMode.Normal;
                case ImageSizingMode.Fit:
                    return PictureBoxSizeMode.StretchImage;
                case ImageSizingMode.FitProportional:
                    return PictureBoxSizeMode.Zoom;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        string IReportItemView.Name
        {
            get { return Name; }
            set { Name = value; }
        }
    }
}
