/*
 * A multiline text box with a single fixed border that serves as the designer view of a report
 * text item. Text, size and location changes are passed on as PropertyChanged events through
 * ReportControlNotifyHelper, but only while ModelNotificationNeeded is true. The Width, Left, Top
 * and Height dimensions are read and written through the same helper. Child controls go through
 * CellControlCollection, which turns an add inside a ReportTable into a replacement of the owning
 * control.
 */
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Designer.ControlDesigners;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using ReportStrings = Ralvatix.Reporting.Designer.Resources.Strings;

namespace Ralvatix.Reporting.Designer.Controls
{
    [Designer(typeof (ReportTextBoxDesigner))]
    [ToolboxBitmap(typeof (TextBox))]
    public class ReportTextBoxControl : TextBox, ITextReportItemView, IReportItemControl
    {
        private ReportControlNotifyHelper m_notifyHelper;
        private StyleDescriptor reportStyle = new StyleDescriptor();

        public ReportTextBoxControl()
        {
            Initialize();
        }

        protected override ControlCollection CreateControlsInstance()
        {
            return new CellControlCollection(this);
        }

        /// <summary>
        /// Starts true, and InitializationInDesignerCompleted reads and sets it.
        /// </summary>
        private bool m_isInitialized = true;

        public event PropertyChangedEventHandler ValueChanged;

        public string Value
        {
            get { return Text; }
            set
            {
                // Notification is switched off while Text is set so OnTextChanged does not raise
                // ValueChanged, and the finally block restores the earlier flag even if the
                // assignment throws.
                bool notify = m_modelNotificationNeeded;
                m_modelNotificationNeeded = false;
                try
                {
                    Text = value;
                }
                finally
                {
                    m_modelNotificationNeeded = notify;
                }
                // The designer is notified with the current Text passed as both values.
                m_notifyHelper.NotifyDesigner("Text", Text, Text);

                // Model notification is held off while Text is assigned, so ValueChanged is sent
                // once here for one assignment.
                if (m_modelNotificationNeeded)
                {
                    m_notifyHelper.SendEvent(ValueChanged, "Value");
                }
            }
        }

        /// <summary>
        /// Text edits made other than through Value raise ValueChanged here.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (m_modelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(ValueChanged, "Value");
            }
        }

        public event PropertyChangedEventHandler WidthChanged;
        public event PropertyChangedEventHandler LeftChanged;
        public event PropertyChangedEventHandler TopChanged;
        public event PropertyChangedEventHandler NameChanged;


        string IReportItemView.Name
        {
            get { return Name; }
            set
            {
                Name = value;
            }
        }

        [NotifyParentProperty(true)]
        Dimension IReportItemView.Width { get { return m_notifyHelper.Width; } set { m_notifyHelper.Width = value; } }
        Dimension IReportItemView.Left { get { return m_notifyHelper.Left; } set { m_notifyHelper.Left = value; } }
        Dimension IReportItemView.Top { get { return m_notifyHelper.Top; } set { m_notifyHelper.Top = value; } }
        public event PropertyChangedEventHandler ReportStyleChanged;

        public StyleDescriptor ReportStyle { get { return reportStyle; } set { reportStyle = value; } }

        public event PropertyChangedEventHandler HeightChanged;

        [NotifyParentProperty(true)]
        Dimension IReportWidgetView.Height { get { return m_notifyHelper.Height; } set { m_notifyHelper.Height = value; } }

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

        private bool m_modelNotificationNeeded = true;

        /// <summary>
        /// The item can be assigned only once: a second assignment throws
        /// InvalidOperationException, even with the same item, while assigning null to a control
        /// that has no item leaves it still assignable.
        /// </summary>
        public ReportItem Item
        {
            get { return m_item; }
            set
            {
                if (m_item != null)
                {
                    throw new InvalidOperationException(ReportStrings.ModelItemAlreadyAssigned);
                }
                m_item = value;
            }
        }

        private ReportItem m_item;

        /// <summary>
        /// Any resize raises both WidthChanged and HeightChanged, whichever dimension actually
        /// changed.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (m_modelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(WidthChanged, "Width");
                m_notifyHelper.SendEvent(HeightChanged, "HeightChanged");
            }
        }

        /// <summary>
        /// Any move raises both LeftChanged and TopChanged.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (m_modelNotificationNeeded)
            {
                m_notifyHelper.SendEvent(LeftChanged, "Left");
                m_notifyHelper.SendEvent(TopChanged, "Top");
            }
        }

        /// <summary>
        /// The helper is created before the properties below are set, because the change handlers
        /// use it whenever notification is on, and the field initializer has already switched
        /// notification on.
        /// </summary>
        private void Initialize()
        {
            m_notifyHelper = new ReportControlNotifyHelper(this, GetService);
            
            Multiline = true;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }
    }

    /// <summary>
    /// A Chart is added as a real child. After that, whatever its type, a control added to a cell
    /// inside a ReportTable replaces the cell in the table, and a control that is not a Chart is
    /// not added at all outside a table.
    /// </summary>
    internal class CellControlCollection : Control.ControlCollection
    {
        public CellControlCollection(Control owner) : base(owner) {}
        public override void Add(Control value)
        {
            if (value is Dundas.Charting.WinControl.Chart)
            {
                base.Add(value);
            }
            ReportTable parentTable;

            if ((parentTable = Owner.Parent as ReportTable) != null)
            {
                parentTable.ReplaceControl(Owner, value);
            } 
        }
    }
}
