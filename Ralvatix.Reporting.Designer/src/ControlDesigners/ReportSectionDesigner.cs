/*
 * Designs one report section. It paints the grid, a border, a selection frame and, when the
 * section is empty, the section name in OnPaintAdornments, without calling the base. Header and
 * footer sections refuse tables and charts both when parenting and when a tool is created, and
 * every allowed creation runs inside an undo transaction. A drag is tagged with the first section
 * it enters and refused in any other section. Double-clicking selects the parent report, and a
 * component-change listener repaints the section and asks its owner to update the size after
 * geometry edits.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal class ReportSectionDesigner : ScrollableControlDesigner
    {
        private const int WM_LBUTTONUP = 0x0202;
        /// <summary>
        /// DoDefaultAction sets this so that WndProc swallows the single button-up that follows the
        /// double click.
        /// </summary>
        private bool m_isDoubleClick;
        private ReportSectionControl reportSection;
        private bool selected;

        public ReportSectionDesigner()
        {
            try
            {
                AutoResizeHandles = true;
            }
            catch (NotImplementedException)
            {
                // Mono's ControlDesigner does not implement AutoResizeHandles.
            }
        }

        /// <summary>
        /// Returns a new pen on each read, which the caller must dispose, as DrawBorder does.
        /// </summary>
        protected Pen BorderPen
        {
            get
            {
                return new Pen(Control.BackColor.GetBrightness() < 0.5 ? ControlPaint.Light(Control.BackColor) : ControlPaint.Dark(Control.BackColor)) {DashStyle = System.Drawing.Drawing2D.DashStyle.Solid};
            }
        }

        protected override InheritanceAttribute InheritanceAttribute
        {
            get
            {
                // Once a section sits in a parent, it reports the parent's inheritance, so it
                // follows the report's read-only state.
                if (reportSection != null && reportSection.Parent != null)
                {
                    return (InheritanceAttribute) TypeDescriptor.GetAttributes(reportSection.Parent)[typeof(InheritanceAttribute)];
                }

                return base.InheritanceAttribute;
            }
        }

        internal bool Selected
        {
            get { return selected; }
            set
            {
                // Paints or erases the frame at once through CreateGraphics. That drawing is lost
                // on the next paint, so OnPaintAdornments repaints the frame while the flag stays
                // true.
                selected = value;
                if (selected)
                {
                    DrawSelectedBorder();
                }
                else
                {
                    EraseBorder();
                }
            }
        }

        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules rules = SelectionRules.None;

                // A section placed directly in a report reports Locked; anywhere else it reports
                // None.
                if (Control.Parent is ReportControl)
                {
                    rules = SelectionRules.Locked;
                }

                return rules;
            }
        }

        public override IList SnapLines
        {
            get
            {
                // Only padding snap lines are offered, and the list starts as null for the helper
                // to fill by reference.
                ArrayList snapLines = null;
                AddPaddingSnapLines(ref snapLines);
                return snapLines;
            }
        }

        public override bool CanBeParentedTo(IDesigner parentDesigner)
        {
            // A section can only be placed in a report.
            return parentDesigner is ReportControlDesigner;
        }

        public override bool CanParent(Control control)
        {
            // Header and footer sections reject tables and charts; CreateToolCore applies the same
            // rule to toolbox items by type name.
            if (reportSection is ReportHeaderFooterControl)
            {
                if (control is ReportTable || control is ReportChart)
                {
                    return false;
                }
            }

            return base.CanParent(control);
        }

        /// <summary>
        /// Double-clicking a section selects its report instead and sets m_isDoubleClick.
        /// </summary>
        public override void DoDefaultAction()
        {
            ((ISelectionService) GetService(typeof(ISelectionService))).SetSelectedComponents(new[] {reportSection.Parent});
            m_isDoubleClick = true;
        }

        protected override void WndProc(ref Message m)
        {
            // Only the first button-up after the double click is dropped, and the flag is cleared
            // so later messages pass normally.
            if (m_isDoubleClick && m.Msg == WM_LBUTTONUP)
            {
                m_isDoubleClick = false;
                return;
            }

            base.WndProc(ref m);
        }

        protected override IComponent[] CreateToolCore(ToolboxItem tool, int x, int y, int width, int height,
            bool hasLocation, bool hasSize)
        {
            // A table or chart tool over a header or footer clears the toolbox selection, so the
            // tool is not left chosen, shows a message and creates nothing.
            if (reportSection is ReportHeaderFooterControl)
            {
                if (tool.TypeName == typeof(ReportTable).FullName || tool.TypeName == typeof(ReportChart).FullName)
                {
                    var toolboxService = (IToolboxService) GetService(typeof(IToolboxService));
                    if (toolboxService != null)
                    {
                        toolboxService.SetSelectedToolboxItem(null);
                    }

                    MessageBox.Show("Выбранный элемент нельзя добавить в колонтитул");
                    return null;
                }
            }

            // The transaction is named after the tool in lower case. Create may return null, and
            // in that case the components are created without a commit.
            using (TransactionSequence t = TransactionSequence.Create(UndoPolicy, string.Format(Strings.ReportItemAdded, tool.DisplayName.ToLower())))
            {
                IComponent[] components = base.CreateToolCore(tool, x, y, width, height, hasLocation, hasSize);
                if (t != null)
                {
                    t.Commit();
                }

                return components;
            }
        }

        private UndoPolicy UndoPolicy
        {
            // When no policy is registered, undo is treated as disabled.
            get { return (UndoPolicy) GetService(typeof(UndoPolicy)) ?? UndoPolicy.Disabled; }
        }

        protected override void Dispose(bool disposing)
        {
            var changeService = (IComponentChangeService) GetService(typeof(IComponentChangeService));
            if (changeService != null)
            {
                changeService.ComponentChanged -= OnComponentChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Frames the client area with a 5-pixel band; for a 400×100 section the inner rectangle is
        /// (5, 5, 390, 90).
        /// </summary>
        internal void DrawSelectedBorder()
        {
            Control c = Control;
            Rectangle oldRect = c.ClientRectangle;

            using (Graphics g = c.CreateGraphics())
            {
                Rectangle newRect = oldRect;
                newRect.Inflate(-5, -5);
                ControlPaint.DrawSelectionFrame(g, true, oldRect, newRect, Color.Gray);
            }
        }

        /// <summary>
        /// The name is centred horizontally and starts at the vertical middle. For a width of 400
        /// and text 60 pixels wide, left is 200 − 30 = 170.
        /// </summary>
        internal void DrawText(Graphics g)
        {
            Control c = Control;
            Rectangle rect = c.ClientRectangle;
            string text = c.Name;
            using (Font font = FontHelper.CreateFont("Arial", 8f))
            {
                int left = rect.Width/2 - (int) g.MeasureString(text, font).Width/2;
                int top = rect.Height/2;
                TextRenderer.DrawText(g, text, font, new Point(left, top), Color.Black, TextFormatFlags.Default);
            }
        }

        /// <summary>
        /// Draws a rectangle inset by 4 pixels, inside the 5-pixel frame band, in the background
        /// colour. It then invalidates the section, so it repaints without the frame unless
        /// Selected is still true.
        /// </summary>
        internal void EraseBorder()
        {
            Control c = Control;
            Rectangle rect = c.ClientRectangle;
            using (Graphics g = c.CreateGraphics())
            {
                using (var pen = new Pen(c.BackColor))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    rect.Inflate(-4, -4);
                    g.DrawRectangle(pen, rect);
                }
            }

            c.Invalidate();
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            reportSection = (ReportSectionControl) component;
            var changeService = (IComponentChangeService) GetService(typeof(IComponentChangeService));
            if (changeService != null)
            {
                // This handler hears changes to any component on the design surface, not only this
                // section's children.
                changeService.ComponentChanged += OnComponentChanged;
            }
        }

        /// <summary>
        /// The first section a drag enters writes its hash code into the drag data, and any later
        /// section that finds a different code refuses the drop. For example, a drag that enters
        /// the body and then the footer is refused in the footer. Data-source objects are always
        /// refused here.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs de)
        {
            var hashCodes = (int[]) de.Data.GetData(typeof(int[]));
            if (hashCodes == null)
            {
                de.Data.SetData(new[] {GetHashCode()});
            }
            else if (hashCodes[0] != GetHashCode())
            {
                de.Effect = DragDropEffects.None;
                return;
            }

            if (de.Data.GetDataPresent(typeof(Ralvatix.Reporting.Designer.DataSource.DataObject)))
            {
                de.Effect = DragDropEffects.None;
                return;
            }

            base.OnDragEnter(de);
        }

        protected override void OnDragOver(DragEventArgs de)
        {
            // Applies the same checks as OnDragEnter but never writes the hash code.
            var hashCodes = (int[]) de.Data.GetData(typeof(int[]));

            if (hashCodes != null && hashCodes[0] != GetHashCode())
            {
                de.Effect = DragDropEffects.None;
                return;
            }

            if (de.Data.GetDataPresent(typeof(Ralvatix.Reporting.Designer.DataSource.DataObject)))
            {
                de.Effect = DragDropEffects.None;
                return;
            }

            base.OnDragOver(de);
        }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // An empty section gets its name painted at once; a section with children is
            // invalidated instead.
            if (reportSection.Controls.Count == 0)
            {
                using (Graphics g = reportSection.CreateGraphics())
                {
                    DrawText(g);
                }
            }
            else
            {
                reportSection.Invalidate();
            }

            // A change with no member stops after the repaint, and only position or size members
            // make the owner update its size.
            if (e.Member == null)
            {
                return;
            }

            if (e.Member.Name == "Location" || e.Member.Name == "Left" || e.Member.Name == "Right"
                || e.Member.Name == "Top" || e.Member.Name == "Bottom" || e.Member.Name == "Size"
                || e.Member.Name == "Width" || e.Member.Name == "Height")
            {
                reportSection.Owner.UpdateSize();
            }
        }

        protected virtual void DrawBorder(Graphics graphics)
        {
            var panel = (Panel) Component;
            // Draws only while the panel is visible, shrinking the rectangle by one pixel so the
            // right and bottom edges stay inside the client area.
            if (panel != null && panel.Visible)
            {
                Rectangle rect = Control.ClientRectangle;
                rect.Width--;
                rect.Height--;
                using (Pen pen = BorderPen)
                {
                    graphics.DrawRectangle(pen, rect);
                }
            }
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            // The grid, border, selection frame and placeholder name are painted in this order,
            // each on top of the earlier ones.
            if (DrawGrid)
            {
                DrawGridHelper(pe);
            }

            if (reportSection.BorderStyle == BorderStyle.None)
            {
                DrawBorder(pe.Graphics);
            }

            if (Selected)
            {
                DrawSelectedBorder();
            }

            if (reportSection.Controls.Count == 0)
            {
                DrawText(pe.Graphics);
            }
        }

        /// <summary>
        /// Takes the smaller origin and larger size of the display and client rectangles, so a
        /// scrolled section is covered, and moves the origin there so grid points line up. For a
        /// display rectangle of (-20, 0, 600, 100) and a client rectangle of (0, 0, 400, 100), the
        /// origin moves by -20 and a 601×101 grid is drawn.
        /// </summary>
        private void DrawGridHelper(PaintEventArgs pe)
        {
            Control c = Control;
            Rectangle displayrect = Control.DisplayRectangle;
            Rectangle controlrect = Control.ClientRectangle;
            Rectangle outerrect = new Rectangle(
                Math.Min(displayrect.X, controlrect.X),
                Math.Min(displayrect.Y, controlrect.Y),
                Math.Max(displayrect.Width, controlrect.Width),
                Math.Max(displayrect.Height, controlrect.Height));

            float translateX = outerrect.X;
            float translateY = outerrect.Y;

            pe.Graphics.TranslateTransform(translateX, translateY);
            outerrect.Y = outerrect.X = 0;
            // The extra pixel lets grid points on the right and bottom edges be drawn.
            outerrect.Width++;
            outerrect.Height++;
            ControlPaint.DrawGrid(pe.Graphics, outerrect, GridSize, c.BackColor);
            // Undoes the translation so later painting uses the original origin.
            pe.Graphics.TranslateTransform(-translateX, -translateY);
        }
    }
}
