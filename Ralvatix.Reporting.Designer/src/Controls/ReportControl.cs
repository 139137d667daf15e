/*
 * Lays out the report's header, body and footer sections as a vertical stack on the design
 * surface, with a splitter band under each shown section. Section heights are changed by dragging
 * a splitter, by the BodyHeight property, or by showing and hiding the header and footer. Each of
 * these goes through UpdateSize, which restacks the sections and sizes the control to hold them.
 * Creation, deletion, width and section-presence changes are passed to the template presenter
 * through events, and ModelNotificationNeeded turns off all of them except deletion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Designer.ControlDesigners;

namespace Ralvatix.Reporting.Designer.Controls
{
    /// <summary>
    /// The root view of a report template on the design surface: header, body and footer stacked
    /// one under the other, each followed by a splitter band that is dragged to change the height
    /// of the section above it. Report item views added or removed anywhere on the surface are
    /// reported to the template presenter through ReportItemCreated and ReportItemDeleted.
    /// </summary>
    [Designer(typeof(ReportControlDesigner), typeof(IRootDesigner))]
    [ToolboxItem(false)]
    internal class ReportControl : Control, IReportTemplateView
    {
        /// <summary>
        /// Pixel height of the band under each shown section; UpdateSize adds it after every shown
        /// section, including the last.
        /// </summary>
        private const int SplitterHeight = 5;

        private readonly ReportHeaderFooterControl m_header;
        private readonly ReportBodyControl m_body;
        private readonly ReportHeaderFooterControl m_footer;
        /// <summary>
        /// When false, ReportItemCreated, WidthChanged and the presence events are not raised;
        /// deletion events are raised either way.
        /// </summary>
        private bool m_modelNotificationNeeded = true;
        /// <summary>
        /// Last width handled by OnSizeChanged, so height-only size changes from UpdateSize raise
        /// no WidthChanged.
        /// </summary>
        private int m_currentWidth;
        /// <summary>
        /// Guards against re-entry: UpdateSize sets Size, which can raise OnSizeChanged, which
        /// calls UpdateSize again.
        /// </summary>
        private bool m_updatingSize;

        /// <summary>
        /// Section whose splitter is being dragged; null when no drag is in progress.
        /// </summary>
        private ReportSectionControl m_splitSection;
        private int m_splitStartY;
        private int m_splitStartHeight;

        public ReportControl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.ControlDark;

            m_header = new ReportHeaderFooterControl(this) { Name = "Header", BackColor = Color.White };
            m_body = new ReportBodyControl(this) { Name = "Body", BackColor = Color.White };
            m_footer = new ReportHeaderFooterControl(this) { Name = "Footer", BackColor = Color.White };
            Controls.Add(m_header);
            Controls.Add(m_body);
            Controls.Add(m_footer);
            // Recorded before UpdateSize so the constructor's own layout is compared against the
            // initial width.
            m_currentWidth = Width;
            UpdateSize();
        }

        #region Sections

        public ReportHeaderFooterControl Header
        {
            get { return m_header; }
        }

        public ReportBodyControl Body
        {
            get { return m_body; }
        }

        public ReportHeaderFooterControl Footer
        {
            get { return m_footer; }
        }

        /// <summary>
        /// Height of the body section; the designer reports a splitter drag as a change of it.
        /// </summary>
        [Browsable(false)]
        public int BodyHeight
        {
            get { return m_body.HeightInternal; }
            set { SetSectionHeight(m_body, value); }
        }

        /// <summary>
        /// The sections in their order from the top, hidden ones included.
        /// </summary>
        private IEnumerable<ReportSectionControl> Sections
        {
            get { return new ReportSectionControl[] { m_header, m_body, m_footer }; }
        }

        private static bool IsShown(ReportSectionControl section)
        {
            var headerFooter = section as ReportHeaderFooterControl;
            return headerFooter == null || !headerFooter.Hidden;
        }

        internal void SetSectionHeight(ReportSectionControl section, int height)
        {
            // Negative heights become 0, and UpdateSize then grows the section to fit its lowest
            // item, so a drag cannot hide items.
            section.HeightInternal = Math.Max(0, height);
            UpdateSize();
        }

        /// <summary>
        /// Grows every section so that its items fit, stacks the shown sections with a splitter
        /// band under each, and sizes the report to hold them.
        /// </summary>
        internal void UpdateSize()
        {
            if (m_updatingSize)
            {
                return;
            }
            m_updatingSize = true;
            try
            {
                // Width never shrinks below the current width and grows to the right edge of the
                // widest item in any section, hidden sections included.
                int width = Width;
                foreach (ReportSectionControl section in Sections)
                {
                    foreach (Control item in section.Controls)
                    {
                        width = Math.Max(width, item.Right);
                    }
                }

                int top = 0;
                foreach (ReportSectionControl section in Sections)
                {
                    bool shown = IsShown(section);
                    section.Visible = shown;
                    if (!shown)
                    {
                        continue;
                    }
                    // The grown height is stored back into HeightInternal, so it stays after the
                    // items move up again.
                    int height = section.HeightInternal;
                    foreach (Control item in section.Controls)
                    {
                        height = Math.Max(height, item.Bottom);
                    }
                    section.Location = new Point(0, top);
                    section.WidthInternal = width;
                    section.HeightInternal = height;
                    // Example: header 40, body 200, footer hidden gives the body a top of 45 and a
                    // total height of 40+5+200+5 = 250.
                    top += height + SplitterHeight;
                }
                // Setting Size may re-enter through OnSizeChanged, where the m_updatingSize guard
                // makes the inner UpdateSize return at once.
                Size = new System.Drawing.Size(width, top);
            }
            finally
            {
                m_updatingSize = false;
            }
        }

        #endregion

        #region Report item notifications

        /// <summary>
        /// A view created on the surface; the template presenter makes its model item.
        /// </summary>
        internal void ChildViewAdded(IReportItemView view)
        {
            if (m_modelNotificationNeeded)
            {
                OnReportItemEvent(ReportItemCreated, view);
            }
        }

        /// <summary>
        /// A view destroyed on the surface; the template presenter drops its presenter.
        /// </summary>
        internal void ChildViewRemoved(IReportItemView view)
        {
            OnReportItemEvent(ReportItemDeleted, view);
        }

        /// <summary>
        /// A view taken out of its container: the view and every item view nested in it that has
        /// a presenter are reported as deleted, so their presenters are released.
        /// </summary>
        internal void SendChildRemovedNotifications(IReportItemView view)
        {
            // Without the map service every collected view is reported; with it, only views that
            // still have a presenter are reported.
            var mapService = (IViewPresenterMapService)GetService(typeof(IViewPresenterMapService));
            var views = new List<IReportItemView> { view };
            // Recursion covers every child control, so item views nested inside plain containers
            // are found too; views are listed outer first.
            CollectNestedViews((Control)view, views);
            foreach (IReportItemView removed in views)
            {
                if (mapService == null || mapService.ViewPresenterMap.ContainsKey(removed))
                {
                    OnReportItemEvent(ReportItemDeleted, removed);
                }
            }
        }

        private static void CollectNestedViews(Control parent, List<IReportItemView> views)
        {
            foreach (Control child in parent.Controls)
            {
                var view = child as IReportItemView;
                if (view != null)
                {
                    views.Add(view);
                }
                CollectNestedViews(child, views);
            }
        }

        /// <summary>
        /// Takes the event's delegate as it was at the call, so a null check and invoke cannot race
        /// with unsubscription.
        /// </summary>
        private void OnReportItemEvent(EventHandler<ReportItemViewEventArgs> handler, IReportItemView view)
        {
            if (handler != null)
            {
                handler(this, new ReportItemViewEventArgs(view));
            }
        }

        #endregion

        #region Splitters

        public event SplitterEventHandler SplitterMoved;

        public event SplitterCancelEventHandler SplitterMoving;

        /// <summary>
        /// The shown section whose splitter band holds the point, or null.
        /// </summary>
        private ReportSectionControl GetSplitterSection(Point point)
        {
            foreach (ReportSectionControl section in Sections)
            {
                // The band runs from the section's bottom up to, but not including, bottom +
                // SplitterHeight; hidden sections have no band.
                if (IsShown(section) && point.Y >= section.Bottom && point.Y < section.Bottom + SplitterHeight)
                {
                    return section;
                }
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ReportSectionControl section = GetSplitterSection(e.Location);
            if (e.Button != MouseButtons.Left || section == null)
            {
                return;
            }
            // The split position given to listeners is the section's current bottom edge; a
            // listener can set Cancel to refuse the drag.
            var args = new SplitterCancelEventArgs(e.X, e.Y, e.X, section.Bottom);
            SplitterCancelEventHandler moving = SplitterMoving;
            if (moving != null)
            {
                moving(this, args);
            }
            if (!args.Cancel)
            {
                m_splitSection = section;
                m_splitStartY = e.Y;
                m_splitStartHeight = section.HeightInternal;
                // Capture keeps mouse moves and the release coming here even when the pointer
                // leaves the control.
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_splitSection != null)
            {
                Cursor = Cursors.HSplit;
                // Height follows the vertical offset from the press, e.g. start height 200 pressed
                // at y 245 and moved to y 265 gives 220.
                SetSectionHeight(m_splitSection, m_splitStartHeight + e.Y - m_splitStartY);
            }
            else
            {
                // Outside a drag, the cursor only signals whether the pointer is over a splitter
                // band.
                Cursor = GetSplitterSection(e.Location) != null ? Cursors.HSplit : Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_splitSection == null)
            {
                return;
            }
            ReportSectionControl section = m_splitSection;
            // Drag state is cleared first so later moves take the hover branch, not the resize
            // branch.
            m_splitSection = null;
            Capture = false;
            // The final height is applied once more from the release point before listeners are
            // told, so SplitterMoved reports the new bottom edge.
            SetSectionHeight(section, m_splitStartHeight + e.Y - m_splitStartY);
            SplitterEventHandler moved = SplitterMoved;
            if (moved != null)
            {
                moved(this, new SplitterEventArgs(e.X, e.Y, e.X, section.Bottom));
            }
        }

        #endregion

        #region Width

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Height changes, such as those from UpdateSize restacking sections, stop here; only a
            // new width restacks and notifies.
            if (m_currentWidth == Width)
            {
                return;
            }
            m_currentWidth = Width;
            // A width below the widest item is widened back by UpdateSize, which triggers a nested
            // OnSizeChanged for the corrected width.
            UpdateSize();
            if (m_modelNotificationNeeded)
            {
                PropertyChangedEventHandler handler = WidthChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Width"));
                }
            }
        }

        #endregion

        #region IReportTemplateView Members

        public event EventHandler<ReportItemViewEventArgs> ReportItemCreated;

        public event EventHandler<ReportItemViewEventArgs> ReportItemDeleted;

        public event PropertyChangedEventHandler FooterIsPresentChanged;

        public event PropertyChangedEventHandler HeaderIsPresentChanged;

        public event PropertyChangedEventHandler WidthChanged;

        [Browsable(false)]
        public bool FooterIsPresent
        {
            get { return !m_footer.Hidden; }
            set { SetPresent(m_footer, value, FooterIsPresentChanged, "FooterIsPresent"); }
        }

        [Browsable(false)]
        public bool HeaderIsPresent
        {
            get { return !m_header.Hidden; }
            set { SetPresent(m_header, value, HeaderIsPresentChanged, "HeaderIsPresent"); }
        }

        private void SetPresent(ReportHeaderFooterControl section, bool present, PropertyChangedEventHandler handler, string propertyName)
        {
            // Hidden equal to !present means the section is already in the requested state, so
            // repeating a value raises nothing.
            if (section.Hidden != present)
            {
                return;
            }
            section.Hidden = !present;
            // Restacking moves the sections below and shrinks or grows the report by the section's
            // height plus its splitter band.
            UpdateSize();
            if (m_modelNotificationNeeded && handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        Dimension IReportTemplateView.Width
        {
            // The template width is the control's pixel width; setting it goes through Width and
            // therefore through OnSizeChanged.
            get { return new Dimension(Width); }
            set { Width = value.Pixels; }
        }

        IReportSectionView IReportTemplateView.Header
        {
            get { return m_header; }
        }

        IReportSectionView IReportTemplateView.Footer
        {
            get { return m_footer; }
        }

        IReportBodyView IReportTemplateView.Body
        {
            get { return m_body; }
        }

        #endregion

        #region IModelItemView Members

        [Browsable(false)]
        public bool ModelNotificationNeeded
        {
            // The presenter can turn this off while it updates the view from the model, so that
            // its own changes are not echoed back as view events.
            get { return m_modelNotificationNeeded; }
            set { m_modelNotificationNeeded = value; }
        }

        #endregion
    }
}
