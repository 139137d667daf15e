/*
 * Designs the report surface, which holds three sections (header, body and footer) exposed as
 * internal control designers. Initialize enables design mode on each section, fetches the designer
 * host and then selects the body. The Selected property keeps one section marked and tells that
 * section's designer to draw or erase its frame. Selection-service events decide whether a section
 * or the report itself is selected, and only the report being selected lets it take mouse hits.
 * Toolbox items are created inside the selected section, drags onto the report are refused, and
 * splitter drags disable adorners until the move is recorded as a BodyHeight change.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools;
using Behavior = System.Windows.Forms.Design.Behavior.Behavior;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal class ReportControlDesigner : DocumentDesigner
    {
        /// <summary>
        /// Must match the cases handled by InternalControlDesigner, which are indices 0 to 2.
        /// </summary>
        private const int ReportSectionsCount = 3;
        private ReportBodyControl m_body;
        private IDesignerHost m_designerHost;
        /// <summary>
        /// Set while a splitter is being dragged, so that OnSplitterMoved knows to re-enable the
        /// adorners.
        /// </summary>
        private bool m_disabledGlyphs;
        /// <summary>
        /// True only during OnPaintAdornments, which makes DrawGrid report false so the base paints
        /// no grid over the report; each section paints its own.
        /// </summary>
        private bool m_disableDrawGrid;
        private ReportHeaderFooterControl m_footer;
        private ReportHeaderFooterControl m_header;
        private ReportControl m_reportControl;
        /// <summary>
        /// True when the report control itself, not one of its sections, is in the selection;
        /// GetHitTest reads it.
        /// </summary>
        private bool m_reportControlSelected;
        private ReportSectionControl m_selectedSection;

        /// <summary>
        /// Rubber-band selection is turned off on the report surface.
        /// </summary>
        protected override bool AllowControlLasso
        {
            get { return false; }
        }

        /// <summary>
        /// Gathers the children of every section, one level deep. Each direct child of the report
        /// control is cast to ReportSectionControl, so a child of any other type would throw here.
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                var components = new ArrayList();
                foreach (ReportSectionControl c in m_reportControl.Controls)
                {
                    foreach (Control c2 in c.Controls)
                    {
                        components.Add(c2);
                    }
                }

                return components;
            }
        }

        protected override bool DrawGrid
        {
            get
            {
                if (m_disableDrawGrid)
                {
                    return false;
                }

                return base.DrawGrid;
            }
        }

        internal ReportSectionControl Selected
        {
            get { return m_selectedSection; }
            // The previous section is deselected first, so at most one section designer draws its
            // frame. Setting the current section again erases its frame and then redraws it, and
            // setting null clears it. The setter needs m_designerHost, which Initialize fetches
            // before the first assignment.
            set
            {
                if (m_selectedSection != null)
                {
                    ((ReportSectionDesigner) m_designerHost.GetDesigner(m_selectedSection)).Selected = false;
                }

                if (value != null)
                {
                    ReportSectionDesigner designer = (ReportSectionDesigner) m_designerHost.GetDesigner(value);
                    m_selectedSection = value;
                    designer.Selected = true;
                }
                else
                {
                    if (m_selectedSection != null)
                    {
                        ReportSectionDesigner designer = (ReportSectionDesigner) m_designerHost.GetDesigner(m_selectedSection);
                        m_selectedSection = null;
                        designer.Selected = false;
                    }
                }
            }
        }

        public override bool CanParent(Control control)
        {
            return true;
        }

        /// <summary>
        /// Returns null for anything that is not a section, which is how OnSelectionChanged tells
        /// sections from other components.
        /// </summary>
        private static ReportSectionControl CheckIfPanelSelected(object component)
        {
            return component as ReportSectionControl;
        }

        /// <summary>
        /// The new item goes to the selected section, or to the body if none is selected, and that
        /// section's designer creates it. The requested position and size are not passed on, and
        /// null is returned because nothing is created here.
        /// </summary>
        protected override IComponent[] CreateToolCore(ToolboxItem tool, int x, int y, int width, int height,
            bool hasLocation, bool hasSize)
        {
            if (Selected == null)
            {
                Selected = m_body;
            }

            InvokeCreateTool((ReportSectionDesigner) m_designerHost.GetDesigner(Selected), tool);
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // A designer that was never initialized (finalized without Initialize) has nothing
            // to unhook.
            if (disposing && m_reportControl != null)
            {
                var selectionService = (ISelectionService) GetService(typeof(ISelectionService));
                if (selectionService != null)
                {
                    selectionService.SelectionChanged -= OnSelectionChanged;
                }

                m_reportControl.SplitterMoved -= OnSplitterMoved;
                m_reportControl.SplitterMoving -= OnSplitterMoving;
            }
            base.Dispose(disposing);
        }

        protected override InheritanceAttribute InheritanceAttribute
        {
            get
            {
                // Mono's ControlDesigner does not implement InheritanceAttribute (NotImplementedException):
                // the report is then taken as not inherited, as the table designer does.
                try
                {
                    return base.InheritanceAttribute;
                }
                catch (NotImplementedException)
                {
                    return InheritanceAttribute.NotInherited;
                }
            }
        }

        /// <summary>
        /// The report takes mouse input itself only while it is selected and not inherited
        /// read-only; otherwise the designer handles the click.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            return InheritanceAttribute != InheritanceAttribute.InheritedReadOnly && m_reportControlSelected;
        }

        /// <summary>
        /// A component parented through the base designer always goes into the body, whatever
        /// section is selected.
        /// </summary>
        protected override Control GetParentForComponent(IComponent component)
        {
            return m_body;
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            try
            {
                AutoResizeHandles = true;
            }
            catch (NotImplementedException)
            {
                // Mono's ControlDesigner does not implement AutoResizeHandles.
            }
            // The component must be a ReportControl; otherwise the as-cast gives null and the next
            // lines throw.
            m_reportControl = component as ReportControl;

            m_header = m_reportControl.Header;
            m_body = m_reportControl.Body;
            m_footer = m_reportControl.Footer;

            // Each section gets design mode under the given name, so it can be sited and selected
            // with its own designer.
            EnableDesignMode(m_reportControl.Header, Strings.Header);
            EnableDesignMode(m_reportControl.Body, Strings.Body);
            EnableDesignMode(m_reportControl.Footer, Strings.Footer);

            // The Selected setter below needs the host, so the host is fetched before the body is
            // selected.
            m_designerHost = (IDesignerHost) component.Site.GetService(typeof(IDesignerHost));

            if (m_selectedSection == null)
            {
                Selected = m_body;
            }

            // Dispose removes these subscriptions again.
            m_reportControl.SplitterMoved += OnSplitterMoved;
            m_reportControl.SplitterMoving += OnSplitterMoving;

            var selectionService = (ISelectionService) GetService(typeof(ISelectionService));
            if (selectionService != null)
            {
                selectionService.SelectionChanged += OnSelectionChanged;
            }
        }

        /// <summary>
        /// Index 0 maps to the header, 1 to the body and 2 to the footer; any other index gives
        /// null.
        /// </summary>
        public override ControlDesigner InternalControlDesigner(int internalControlIndex)
        {
            ReportSectionControl component;
            switch (internalControlIndex)
            {
                case 0:
                    component = m_header;
                    break;
                case 1:
                    component = m_body;
                    break;
                case 2:
                    component = m_footer;
                    break;
                default:
                    return null;
            }

            return m_designerHost.GetDesigner(component) as ControlDesigner;
        }

        public override int NumberOfInternalControlDesigners()
        {
            return ReportSectionsCount;
        }

        /// <summary>
        /// Drags are refused on the report itself; the section designers handle drops.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs de)
        {
            de.Effect = DragDropEffects.None;
        }

        protected override void OnDragOver(DragEventArgs de)
        {
            de.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// The finally block turns grid drawing back on even if the base painting throws.
        /// </summary>
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            try
            {
                m_disableDrawGrid = true;
                base.OnPaintAdornments(pe);
            }
            finally
            {
                m_disableDrawGrid = false;
            }
        }

        /// <summary>
        /// Scans the selection in order and stops at the first section that belongs to this report,
        /// which becomes Selected, or at the report itself, which sets the flag. Every other
        /// component clears Selected along the way. For example, a selection listing a text box
        /// followed by the report clears Selected and sets the flag, while an empty selection
        /// leaves Selected unchanged and the flag false.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            var selectionService = (ISelectionService) GetService(typeof(ISelectionService));
            m_reportControlSelected = false;
            if (selectionService != null)
            {
                foreach (object o in selectionService.GetSelectedComponents())
                {
                    ReportSectionControl selectedPanel = CheckIfPanelSelected(o);
                    if (selectedPanel != null && selectedPanel.Parent == m_reportControl)
                    {
                        m_reportControlSelected = false;
                        Selected = selectedPanel;
                        break;
                    }

                    Selected = null;
                    if (o == m_reportControl)
                    {
                        m_reportControlSelected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raises changing and changed for BodyHeight, so the move is recorded like any property
        /// edit, and then re-enables the adorners that OnSplitterMoving disabled. If raising throws
        /// InvalidOperationException, its message is shown through IUIService and the adorners are
        /// not re-enabled here. A read-only inherited report ignores the move.
        /// </summary>
        private void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            if (InheritanceAttribute != InheritanceAttribute.InheritedReadOnly)
            {
                try
                {
                    RaiseComponentChanging(TypeDescriptor.GetProperties(m_reportControl)["BodyHeight"]);
                    RaiseComponentChanged(TypeDescriptor.GetProperties(m_reportControl)["BodyHeight"], null, null);
                    if (m_disabledGlyphs)
                    {
                        foreach (Adorner behavior in BehaviorService.Adorners)
                        {
                            behavior.Enabled = true;
                        }

                        m_disabledGlyphs = false;
                    }
                }
                catch (InvalidOperationException ex)
                {
                    var uiService = (IUIService) Component.Site.GetService(typeof(IUIService));
                    uiService.ShowError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Disables every adorner for the whole drag and records that in m_disabledGlyphs; a
        /// read-only inherited report is left untouched.
        /// </summary>
        private void OnSplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            if (InheritanceAttribute != InheritanceAttribute.InheritedReadOnly)
            {
                m_disabledGlyphs = true;
                foreach (Adorner behavior in BehaviorService.Adorners)
                {
                    behavior.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Lets other designers trigger this designer's protected hover handling.
        /// </summary>
        internal void ReportSectionHover()
        {
            OnMouseHover();
        }
    }
}
