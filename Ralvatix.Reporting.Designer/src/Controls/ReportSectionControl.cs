/*
 * A WinForms panel that serves as the design-surface view of one report section. It hosts report
 * item controls and turns their addition, removal and z-order moves into events for the model
 * side, and it also reports changes to its own height. Child controls live in a
 * NotifyControlCollection, whose position events become ReportItemBroughtToFront and
 * ReportItemSentToBack. Item creation and selection use IDesignerHost and ISelectionService, taken
 * from GetService. The ModelNotificationNeeded flag gates the height and collection events: while
 * it is false, size and child changes happen without raising them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

using Ralvatix.Tools.Utilities;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.ControlDesigners;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Reporting.Core.DesignerModel.Styles;

namespace Ralvatix.Reporting.Designer.Controls
{
    [Designer(typeof(ReportSectionDesigner))]
    [ToolboxItem(false)]
    internal abstract class ReportSectionControl : Panel, IReportSectionView, IReportItemsContainerView, IReportWidgetView, IModelItemView
    {
        private readonly ReportControl m_owner;
        /// <summary>
        /// Last height seen by OnSizeChanged. HeightChanged fires only when the new height differs
        /// from it, so width-only resizes raise nothing.
        /// </summary>
        private int m_currentHeigth;
        /// <summary>
        /// Starts true. When false, HeightChanged and ReportItemsViewsChanged are suppressed, but
        /// the remaining bookkeeping in the overrides still runs.
        /// </summary>
        private bool m_modelNotificationNeeded = true;

        public ReportSectionControl(ReportControl owner)
        {
            m_owner = owner;
            SetStyle(ControlStyles.ResizeRedraw , true);
            // Seeds the comparison, so the first OnSizeChanged reports only a real height change.
            m_currentHeigth = this.Height;
        }

        /// <summary>
        /// Swaps in a collection that reports child position changes, so z-order moves made through
        /// it can be forwarded as events.
        /// </summary>
        protected override System.Windows.Forms.Control.ControlCollection CreateControlsInstance()
        {
            NotifyControlCollection collection = new NotifyControlCollection(this);
            collection.ItemPositionChanged += new EventHandler<ControlPositionEventArgs>(ChaildControlZIndexChanged);
            return collection;
        }

        private void ChaildControlZIndexChanged(object sender, ControlPositionEventArgs e)
        {
            // Only First (the front) is told apart; every other position is reported as sent to back. The
            // sender is cast to IReportItemView, so every child must implement it.
            EventHandler<ReportItemViewEventArgs> action = (e.Position == ControlPosition.First ? ReportItemBroughtToFront : ReportItemSentToBack);
            if(action != null)
            {
                action(this, new ReportItemViewEventArgs((IReportItemView)sender));
            }
        }

        #region overrides

        protected override Padding DefaultMargin
        {
            get
            {
                return new Padding(0,0,0,0);
            }
        }
        #endregion

        #region internal methods and properties
        /// <summary>
        /// Setting goes through Height, so OnSizeChanged runs and HeightChanged fires just as for
        /// any other resize.
        /// </summary>
        internal int HeightInternal
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
               
            }
        }

        internal int WidthInternal
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        internal ReportControl Owner
        {
            get
            {
                return m_owner;
            }
        }



        #endregion

        #region IReportItemsContainerView Members

        public ICollection<IReportItemView> ReportItemsViews
        {
            get 
            {
                // Builds a new snapshot list on every get, so adding to or removing from the
                // returned list leaves Controls unchanged.
                List<IReportItemView> reportItems = new List<IReportItemView>(this.Controls.Count);
                foreach(Control control in this.Controls)
                {
                    // Any child that does not implement IReportItemView makes this cast throw
                    // InvalidCastException.
                    reportItems.Add((IReportItemView)control);
                }

                return reportItems;
            }
        }

        public event CollectionChangeEventHandler ReportItemsViewsChanged;

        public IReportItemView AddReportItemView(Type viewType)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if(host == null)
            {
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "IDesignerHost"));
            }
            // The designer host creates the component in its container; viewType must derive from
            // Control and implement IReportItemView, or the casts throw. Adding it runs
            // OnControlAdded, which resizes the owner and may raise an Add event.
            Control view = (Control)host.CreateComponent(viewType);
            this.Controls.Add(view);
            return (IReportItemView)view;
        }

        public event EventHandler<ReportItemViewEventArgs> ReportItemBroughtToFront;

        public event EventHandler<ReportItemViewEventArgs> ReportItemSentToBack;

        public void SetReportItemViewZindex(IReportItemView view, int zIndex)
        {
            // zIndex counts from the back, while child index 0 is the front in WinForms. With 5
            // children, zIndex 0 gives position 5, clamped to 4 (the back); zIndex 5 gives 0 (the
            // front); zIndex 7 gives -2, raised to 0.
            int position = this.Controls.Count - zIndex;
            int limitedposition = Math.Min(this.Controls.Count - 1, position);
            // With no children, Count - 1 is -1, so this lower bound keeps the index at 0.
            int adjustedposotiveposition = Math.Max(0, limitedposition);
            this.Controls.SetChildIndex((Control)view, adjustedposotiveposition);
        }

        public void RemoveReportItemView(IReportItemView view)
        {
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
            if(selection == null)
            {
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "ISelectionService"));
            }
            ((NotifyControlCollection)this.Controls).RemoveReportItemView(selection, view);
            if(m_owner != null)
            {
                m_owner.SendChildRemovedNotifications(view);
            }
            
          
        }

        public void SelectReportItemView(IReportItemView view)
        {
            Constraints.CheckNotNull(view, "view");
            // Membership is checked by reference, so a view hosted by another section is rejected.
            if(this.Controls.IndexOf((Control)view) == -1)
            {
                throw new ReportingException(Strings.ControlNotFound);
            }
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
            if(selection == null)
            {
                throw new ReportingException(String.Format(Strings.ServiceNotFound, "ISelectionService"));
            }
            // Replaces the whole current selection with this single view.
            selection.SetSelectedComponents(new[] { view });
        }

        public bool GetViewIsSelected(IReportItemView view)
        {
            Constraints.CheckNotNull(view, "view");
            if (this.Controls.IndexOf((Control)view) == -1)
            {
                throw new ReportingException(Strings.ControlNotFound);
            }
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
           
            // Compares by reference with the primary selection, so a view that is only one of
            // several selected components gives false.
            return (selection.PrimarySelection == view);
            
        }



        #endregion

        #region IReportSectionView Members

        [
        Browsable(false) 
        ]
        public event PropertyChangedEventHandler ReportStyleChanged;

        [
        Browsable(false) 
        ]
        public event PropertyChangedEventHandler  HeightChanged;

        [Browsable(false)]
        public StyleDescriptor ReportStyle
        {
            get
            {
                return reportStyle;
            }
            set
            {
                reportStyle = value;
            }
        }

        [Browsable(false)]
        Dimension IReportWidgetView.Height
        {
            get
            {
                // Wraps the current pixel height; the setter does not resize this control itself
                // but hands the pixel value to the owner, which applies it.
                return new Dimension(this.Height);
            }
            set
            {
                Owner.SetSectionHeight(this, value.Pixels);
            }
        }
        #endregion

        #region IModelItemView Members

        public bool ModelNotificationNeeded
        {
            get
            {
                return m_modelNotificationNeeded;
            }
            set
            {
                m_modelNotificationNeeded = value;
            }
        }

        #endregion

        #region protected methods

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Comparing against the stored height filters out width-only changes.
            if(m_currentHeigth != this.Height)
            {
                if(m_modelNotificationNeeded)
                {
                    OnHeightChanged();
                }
                // Updated even when notification is off, so a change made while suppressed is not
                // reported later as a fresh one.
                m_currentHeigth = this.Height;
            }
        }

        protected virtual void OnHeightChanged()
        {
            PropertyChangedEventHandler heightChanged = HeightChanged;
            if(heightChanged != null)
            {
                heightChanged(this, new PropertyChangedEventArgs("Height"));
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            
            // The owner recomputes its size on every addition, whatever the flag says. The removal
            // override below does not call UpdateSize.
            Owner.UpdateSize();
            if(m_modelNotificationNeeded)
            {
                OnReportItemsViewsChanged(CollectionChangeAction.Add, e.Control);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (m_modelNotificationNeeded)
            {
                OnReportItemsViewsChanged(CollectionChangeAction.Remove, e.Control);
            }
        }

        private void OnReportItemsViewsChanged(CollectionChangeAction action, object element)
        {
            // Copying the delegate to a local first means a handler detached between the null
            // check and the call cannot cause a NullReferenceException.
            CollectionChangeEventHandler handler = ReportItemsViewsChanged;
            if (handler != null)
            {
                handler(this, new CollectionChangeEventArgs(action, element));
            }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Backing field for ReportStyle; the setter stores it without raising ReportStyleChanged.
        /// </summary>
        private StyleDescriptor reportStyle;

        #endregion
    }
}
