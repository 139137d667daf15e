/*
 * Panel representing a rectangle report item that can hold other report item views as children.
 * Size and position go through a ReportControlNotifyHelper, as in the other item controls.
 * Children live in a NotifyControlCollection whose position changes are forwarded as
 * bring-to-front and send-to-back events. New children are created through the designer host, so
 * they are designer components. Each add or remove is reported through ReportItemsViewsChanged
 * while ModelNotificationNeeded is set. Selection queries and removals use the designer's
 * selection service, and a removal also notifies the owning ReportControl found by walking up to
 * the nearest section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Designer.ControlDesigners;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Controls
{
    /// <summary>
    /// Represents report rectangle control in report layout
    /// </summary>
    [Designer(typeof(RectangleControlDesigner))]
    [ToolboxBitmap(typeof(Panel))]
    internal class ReportRectangleControl : Panel, IRectangleReportItemView, IReportItemsContainerView, IReportItemControl
    {
        #region ctors

        public ReportRectangleControl()
        {
            // Initialize builds the helper, which also sets this panel's MaximumSize and hooks the
            // location limit.
            Initialize();
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        #endregion

        #region Implementation IBaseControl

        public StyleDescriptor ReportStyle { get; set; }

        public event PropertyChangedEventHandler WidthChanged;
        public event PropertyChangedEventHandler LeftChanged;
        public event PropertyChangedEventHandler TopChanged;
        public event PropertyChangedEventHandler NameChanged;
        public event PropertyChangedEventHandler HeightChanged;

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

        Dimension IReportWidgetView.Height
        {
            get { return m_notifyHelper.Height; }
            set { m_notifyHelper.Height = value; }
        }

        public ICollection<IReportItemView> ReportItemsViews
        {
            get { return m_notifyHelper.ReportItemsViews; }
        }

        #endregion

        #region Implementation IBaseControl

        /// <summary>
        /// Both flags start true through field initializers. Clearing m_modelNotificationNeeded
        /// silences the size, location, child-collection and z-order events alike.
        /// </summary>
        private bool m_isInitialized = true;
        private bool m_modelNotificationNeeded = true;

        public bool ModelNotificationNeeded
        {
            get { return m_modelNotificationNeeded; }
            set { m_modelNotificationNeeded = value; }
        }

        private ReportItem m_item;

        /// <summary>
        /// As in the other item controls, Item can be set only while it is still null.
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

        #region Implementation IReportWidgetContainerModel

        public event CollectionChangeEventHandler ReportItemsViewsChanged;

        public IReportItemView AddReportItemView(Type viewType)
        {
            // Without a designer host a ReportingException naming IDesignerHost is thrown, before
            // anything is created.
            var svc = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (svc == null)
            {
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "IDesignerHost"));
            }

            // CreateComponent creates the control as a component of the designer's container.
            // viewType must be a Control that also implements IReportItemView, or one of the casts
            // throws InvalidCastException.
            Control control = (Control)svc.CreateComponent(viewType);
            // Adding the child raises OnControlAdded, which sends the Add notification to the
            // model.
            Controls.Add(control);
            return (IReportItemView)control;
        }

        public event EventHandler<ReportItemViewEventArgs> ReportItemBroughtToFront;
        public event EventHandler<ReportItemViewEventArgs> ReportItemSentToBack;

        public void SetReportItemViewZindex(IReportItemView view, int zIndex)
        {
            // The Controls index is Count minus zIndex, limited to the range 0 to Count-1, and
            // index 0 is the front. With 4 children, zIndex 0 or 1 gives index 3 (back), zIndex 2
            // gives 2, and zIndex 4 or more gives 0 (front).
            Controls.SetChildIndex((Control)view,
                                   Math.Max(0, Math.Min(Controls.Count - zIndex, Controls.Count - 1)));
        }

        public void RemoveReportItemView(IReportItemView view)
        {
            var selSvc = (ISelectionService) GetService(typeof (ISelectionService));
            if (selSvc == null)
            {
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "ISelectionService"));
            }

            ((NotifyControlCollection)Controls).RemoveReportItemView(selSvc, view);

            // The owning ReportControl is notified only after the child has left this collection.
            // A rectangle that is not inside a section has no owner and skips this step.
            if (ReportControl != null)
            {
                ReportControl.SendChildRemovedNotifications(view);
            }
        }

        public void SelectReportItemView(IReportItemView view)
        {
            Constraints.CheckNotNull(view, "view");
            // The view must be a direct child of this rectangle; one nested deeper counts as not
            // found.
            if (Controls.IndexOf((Control)view) == -1)
            {
                throw new ReportingException(Strings.ControlNotFound);
            }
            var selSvc = (ISelectionService)GetService(typeof(ISelectionService));
            if (selSvc == null)
            {
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "ISelectionService"));
            }
            // Replaces the whole current selection with just this view.
            selSvc.SetSelectedComponents(new[] { view });
        }

        public bool GetViewIsSelected(IReportItemView view)
        {
            Constraints.CheckNotNull(view, "view");
            if (Controls.IndexOf((Control)view) == -1)
            {
                throw new ReportingException(Strings.ControlNotFound);
            }
            var selSvc = (ISelectionService)GetService(typeof(ISelectionService));
            // True only when the view is the primary selection, not merely one of several selected
            // components.
            return selSvc.PrimarySelection == view;
        }

        #endregion

        #region Implementation IRectangleReportItemView

        public bool InitializationInDesignerCompleted
        {
            get { return m_isInitialized; }
            set { m_isInitialized = value; }
        }

        public event PropertyChangedEventHandler ReportStyleChanged;

        #endregion

        private ReportControlNotifyHelper m_notifyHelper;

        #region protected members

        /// <summary>
        /// Raises the control added event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            if (m_modelNotificationNeeded)
            {
                OnReportItemsViewsChanged(CollectionChangeAction.Add, e.Control);
            }
        }

        protected override ControlCollection CreateControlsInstance()
        {
            NotifyControlCollection collection = new NotifyControlCollection(this);
            // Subscribed as the collection is created, so every z-order move reported by the
            // collection reaches ChaildControlZIndexChanged.
            collection.ItemPositionChanged += ChaildControlZIndexChanged;
            return collection;
        }

        private void ChaildControlZIndexChanged(object sender, ControlPositionEventArgs e)
        {
            // A move to the first position raises ReportItemBroughtToFront, and any other position
            // raises ReportItemSentToBack. The collection's sender is passed on as the affected
            // view.
            EventHandler<ReportItemViewEventArgs> handler = e.Position == ControlPosition.First
                                                                ? ReportItemBroughtToFront
                                                                : ReportItemSentToBack;

            if (handler != null && m_modelNotificationNeeded)
            {
                handler(this, new ReportItemViewEventArgs((IReportItemView) sender));
            }
        }

        /// <summary>
        /// Raises the control removed event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            if (m_modelNotificationNeeded)
            {
                OnReportItemsViewsChanged(CollectionChangeAction.Remove, e.Control);
            }
        }

        /// <summary>
        /// Raises the size changed condition
        /// </summary>
        /// <param name="e"></param>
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
        /// Walks up the parent chain to the nearest ReportSectionControl and returns its Owner.
        /// Rectangles nested inside other rectangles still find the section. It returns null when
        /// no section is found above the control, e.g. while it has no parent.
        /// </summary>
        private ReportControl ReportControl
        {
            get
            {
                Control control = Parent;
                while (control != null)
                {
                    var sectionControl = control as ReportSectionControl;
                    if (sectionControl != null)
                    {
                        return sectionControl.Owner;
                    }
                    control = control.Parent;
                }
                return null;
            }
        }

        private void OnReportItemsViewsChanged(CollectionChangeAction action, object element)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            var itemsViewsChanged = ReportItemsViewsChanged;

            if (itemsViewsChanged != null)
            {
                itemsViewsChanged(this, new CollectionChangeEventArgs(action, element));
            }
        }

        /// <summary>
        /// Builds the shared notify helper, which also caps this panel's size at the section maxima
        /// and pulls back moves beyond them.
        /// </summary>
        private void Initialize()
        {
            m_notifyHelper = new ReportControlNotifyHelper(this, GetService);
        }

        #endregion

        string IReportItemView.Name
        {
            get { return Name; }
            set { Name = value; }
        }
    }
}
