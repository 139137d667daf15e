/*
 * Adds design-time editing to a ReportTable on a Windows Forms design surface. When the table is
 * selected, GetGlyphs draws a strip of column headers above it, a strip of row headers to its
 * left, a corner square, and thin splitter glyphs on inner row and column boundaries. The header
 * behaviours call back into ShowContextMenuForRow and ShowContextMenuForColumn, whose menu items
 * insert or delete rows and columns or switch the header, details and footer sections on and off
 * through the table's own methods. Handlers registered in Initialize keep row and column styles
 * padded to the grid size and re-raise child changes as changes of the table's Controls property;
 * Dispose removes them.
 */
namespace Ralvatix.Reporting.Designer.ControlDesigners.TableDesigner
{
    using Controls;
    using Ralvatix.Reporting.Designer.Resources;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Logging;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.Design.Behavior;

    internal class TableDesigner : BorderControlDesigner
    {
        /// <summary>
        /// Thickness in pixels of the header strips and of the corner square.
        /// </summary>
        private const int HeaderHeight = 20;
        /// <summary>
        /// Percent size given to every row or column style that EnsureAvailableStyles adds.
        /// </summary>
        public const int MinimumStylePercent = 50;
        /// <summary>
        /// Thickness in pixels of a splitter glyph; it sits 2 pixels on each side of a boundary.
        /// </summary>
        private const int ResizeGlyphSize = 4;
        private PropertyDescriptor colStyleProp;
        private IComponentChangeService m_changeService;
        private HeaderBehavior m_rowHeaderBehavior;
        private TableResizeBehavior m_tableResizeBehavior;
        private DesignerVerbCollection m_verbs;
        private PropertyDescriptor rowStyleProp;
        /// <summary>
        /// Primary selection seen at the previous selection change; OnSelectionChanged uses it to
        /// decide whether to select the table instead of a cell.
        /// </summary>
        private Control m_previoseChangedControl;

        public override DesignerVerbCollection Verbs
        {
            get
            {
                // Built once on first access; its only verb appends a column after the last one.
                return this.m_verbs ?? (this.m_verbs = new DesignerVerbCollection {
                    new DesignerVerb(Strings.AddColumn, this.OnVerbAddColumn)
                });
            }
        }

        protected override InheritanceAttribute InheritanceAttribute
        {
            get
            {
                // Mono's ControlDesigner does not implement InheritanceAttribute (NotImplementedException):
                // a table made on the surface is then taken as not inherited.
                InheritanceAttribute inheritance;
                try
                {
                    inheritance = base.InheritanceAttribute;
                }
                catch (NotImplementedException)
                {
                    inheritance = InheritanceAttribute.NotInherited;
                }
                // Both inherited kinds are reported as InheritedReadOnly, so an inherited table
                // gets no editing glyphs, and Initialize marks its children read-only.
                return ((inheritance == InheritanceAttribute.Inherited) ||
                        (inheritance == InheritanceAttribute.InheritedReadOnly))
                    ? InheritanceAttribute.InheritedReadOnly
                    : inheritance;
            }
        }

        private bool IsLoading
        {
            get
            {
                var host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
                // With no designer host the table counts as not loading.
                return host != null && host.Loading;
            }
        }

        private ReportTable Table
        {
            get
            {
                return this.Component as ReportTable;
            }
        }

        private TableResizeBehavior ResizeBehavior
        {
            get
            {
                // Created on first use and shared by every splitter glyph built afterwards.
                return this.m_tableResizeBehavior ?? (this.m_tableResizeBehavior = new TableResizeBehavior(this.Table, this, this.Component.Site));
            }
        }

        private HeaderBehavior HeaderBehavior
        {
            get
            {
                // Created on first use and shared by every row and column header glyph.
                return this.m_rowHeaderBehavior ?? (this.m_rowHeaderBehavior = new HeaderBehavior(this, this.BehaviorService));
            }
        }

        public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
        {
            var baseResault = base.GetGlyphs(selectionType);
            // Returns only the base glyphs while the host is loading; otherwise styles are padded
            // first, so each row and column the table counts has a style for the splitter glyphs
            // to index.
            if (this.EnsureAvailableStyles() == false)
            {
                return baseResault;
            }

            var b = this.BehaviorService;
            if (b == null || selectionType == GlyphSelectionType.NotSelected || this.InheritanceAttribute == InheritanceAttribute.InheritedReadOnly)
            {
                return baseResault;
            }

            // The display rectangle is mapped into adorner-window coordinates; header glyphs are
            // laid out from it, and splitters are kept inside the control's client area mapped the
            // same way.
            var tableCoord = b.MapAdornerWindowPoint(this.Table.Handle, this.Table.DisplayRectangle.Location);
            var tableRectangle = new Rectangle(tableCoord, this.Table.DisplayRectangle.Size);
            var tableAdornerRec = b.ControlToAdornerWindow(this.Control);
            var tableAdornerRectangle = new Rectangle(tableAdornerRec, this.Control.ClientSize);

            baseResault.AddRange(this.CreateColumnSplitGlyphs(tableRectangle, tableAdornerRectangle));
            baseResault.AddRange(this.CreateRowSplitGlyphs(tableRectangle, tableAdornerRectangle));

            // A square of HeaderHeight sits where the header strips meet, above and left of the
            // table; its index -1 marks it as the corner and not a column.
            var cornerRect = new Rectangle(tableCoord.X - HeaderHeight, tableCoord.Y - HeaderHeight, HeaderHeight, HeaderHeight);
            baseResault.Add(new ColumnHeaderGlyph(cornerRect, -1, new TableSelectBehavior()));
            return baseResault;
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            var host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                this.m_changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            }
            if (this.m_changeService != null)
            {
                this.m_changeService.ComponentChanging += this.OnComponentChanging;
                this.m_changeService.ComponentChanged += this.OnComponentChanged;
            }

            ((ReportTable)this.Control).GrowStyle = TableLayoutPanelGrowStyle.FixedSize;

            this.Control.ControlAdded += this.OnControlAdded;
            this.Control.ControlRemoved += this.OnControlRemoved;
            // Cached descriptors so PropChanging and PropChanged can announce style edits.
            this.rowStyleProp = TypeDescriptor.GetProperties(this.Table)["RowStyles"];
            this.colStyleProp = TypeDescriptor.GetProperties(this.Table)["ColumnStyles"];
            if (this.InheritanceAttribute == InheritanceAttribute.InheritedReadOnly)
            {
                // Each existing child of a read-only inherited table is marked read-only too.
                for (var i = 0; i < this.Control.Controls.Count; ++i)
                {
                    TypeDescriptor.AddAttributes(this.Control.Controls[i], InheritanceAttribute.InheritedReadOnly);
                }
            }
            m_previoseChangedControl = null;
            var selService = (ISelectionService)this.GetService(typeof(ISelectionService));
            if (selService != null)
            {
                selService.SelectionChanged += this.OnSelectionChanged;
            }
        }

        public void ShowContextMenuForRow(TableSectionType sectionType, int rowIndex, Point location)
        {
            var items = new List<ToolStripItem>
            {
                new ToolStripMenuItem(Strings.InsertRowAbove, LR.GetIcon("InsertRowAbove.ico").ToBitmap(), (e, g) => this.InsertRow(sectionType, rowIndex)),
                new ToolStripMenuItem(Strings.InsertRowBelow, LR.GetIcon("InsertRowBelow.ico").ToBitmap(), (e, g) => this.InsertRow(sectionType, rowIndex + 1))
            };

            var itemDeleteRow = new ToolStripMenuItem(Strings.DeleteRow, LR.GetIcon("DeleteRow.ico").ToBitmap(),
                (e, g) => this.DeleteRow(rowIndex))
            {
                Enabled = this.Table.RowCount > 1
            };

            items.Add(itemDeleteRow);
            items.Add(new ToolStripSeparator());

            var itemHeader = new ToolStripMenuItem(Strings.TableHeader, LR.GetIcon("RowHeader.ico").ToBitmap(),
                this.OnTableHeaderMenuClick)
            {
                Checked = this.Table.HeaderRowsCount > 0
            };
            // A present section may only be switched off while at least one other section is
            // present, so the table never loses every section; an absent section can always be
            // switched on.
            itemHeader.Enabled = itemHeader.Checked ? this.GetSectionsCount() > 1 : true;
            items.Add(itemHeader);

            var itemDetails = new ToolStripMenuItem(Strings.TableDetails, LR.GetIcon("RowDetails.ico").ToBitmap(), this.OnTableDetailsMenuClick)
            {
                Checked = this.Table.DetailsRowsCount > 0
            };
            itemDetails.Enabled = itemDetails.Checked ? this.GetSectionsCount() > 1 : true;
            items.Add(itemDetails);

            var itemFooter = new ToolStripMenuItem(Strings.TableFooter, LR.GetIcon("RowFooter.ico").ToBitmap(), this.OnTableFooterMenuClick)
            {
                Checked = this.Table.FooterRowsCount > 0
            };
            itemFooter.Enabled = itemFooter.Checked ? this.GetSectionsCount() > 1 : true;
            items.Add(itemFooter);

            this.ShowMenu(items, location);
        }

        /// <summary>
        /// Counts which of the header, details and footer sections are present, from 0 to 3.
        /// </summary>
        private int GetSectionsCount()
        {
            var cnt = 0;
            if (this.Table.HeaderPresent)
            {
                cnt++;
            }
            if (this.Table.DetailsPresent)
            {
                cnt++;
            }
            if (this.Table.FooterPresent)
            {
                cnt++;
            }
            return cnt;
        }

        public void ShowContextMenuForColumn(int colIndex, Point location)
        {
            var items = new List<ToolStripItem>
            {
                new ToolStripMenuItem(Strings.InsertColumnToLeft, LR.GetIcon("InsertColumnLeft.ico").ToBitmap(), (e, g) => this.InsertColumn(colIndex)),
                new ToolStripMenuItem(Strings.InsertColumnToRight, LR.GetIcon("InsertColumnRight.ico").ToBitmap(), (e, g) => this.InsertColumn(colIndex + 1))
            };

            var itemDeleteRow = new ToolStripMenuItem(Strings.DeleteColumn, LR.GetIcon("DeleteColumn.ico").ToBitmap(),
                (e, g) => this.DeleteColumn(colIndex))
            {
                Enabled = this.Table.ColumnCount > 1
            };

            items.Add(itemDeleteRow);

            this.ShowMenu(items, location);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_changeService != null)
                {
                    this.m_changeService.ComponentChanged -= this.OnComponentChanged;
                    this.m_changeService.ComponentChanging -= this.OnComponentChanging;
                }
                // The selection service is fetched again here because Initialize did not keep it.
                var selService = (ISelectionService)this.GetService(typeof(ISelectionService));
                if (selService != null)
                {
                    selService.SelectionChanged -= this.OnSelectionChanged;
                }
                if (this.Table != null)
                {
                    this.Table.ControlAdded -= this.OnControlAdded;
                    this.Table.ControlRemoved -= this.OnControlRemoved;
                }
                this.rowStyleProp = null;
                this.colStyleProp = null;
            }
            base.Dispose(disposing);
        }

        protected override IComponent[] CreateToolCore(ToolboxItem tool, int x, int y, int width, int height, bool hasLocation, bool hasSize)
        {
            // Clears the chosen toolbox item and creates no component, so a tool cannot be dropped
            // onto the table.
            var toolService = (IToolboxService)this.GetService(typeof(IToolboxService));
            if (toolService != null)
            {
                toolService.SetSelectedToolboxItem(null);
            }
            return null;
        }

        protected override void OnDragEnter(DragEventArgs de)
        {
            // Every drag over the table is refused, and OnDragDrop below does nothing.
            de.Effect = DragDropEffects.None;
        }

        protected override void OnDragOver(DragEventArgs de)
        {
            de.Effect = DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs de)
        {
        }

        /// <summary>
        /// Appends Percent styles until there are as many column and row styles as columns and
        /// rows. Example: ColumnCount 4 with 2 column styles adds 2 styles of 50 percent, announced
        /// as one change of ColumnStyles. Returns false, changing nothing, while the host is
        /// loading, and true otherwise even if nothing was added.
        /// </summary>
        private bool EnsureAvailableStyles()
        {
            if (this.IsLoading)
            {
                return false;
            }
            // Layout is suspended while styles are added and resumed in finally, even if an add
            // throws.
            this.Table.SuspendLayout();
            try
            {
                if (this.Table.ColumnCount > this.Table.ColumnStyles.Count)
                {
                    var newStylesCount = this.Table.ColumnCount - this.Table.ColumnStyles.Count;
                    this.PropChanging(this.colStyleProp);
                    for (var i = 0; i < newStylesCount; ++i)
                    {
                        this.Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, MinimumStylePercent));
                    }
                    this.PropChanged(this.colStyleProp);
                }
                if (this.Table.RowCount > this.Table.RowStyles.Count)
                {
                    var newStylesCount = this.Table.RowCount - this.Table.RowStyles.Count;
                    this.PropChanging(this.rowStyleProp);
                    for (var i = 0; i < newStylesCount; ++i)
                    {
                        this.Table.RowStyles.Add(new RowStyle(SizeType.Percent, MinimumStylePercent));
                    }
                    this.PropChanged(this.rowStyleProp);
                }
            }
            finally
            {
                this.Table.ResumeLayout();
            }
            return true;
        }

        private Point GetControlPosition(Control control)
        {
            // Returns the cell as (column, row) in X and Y; a control with no cell (both -1) gives
            // InvalidPoint.
            var pos = this.Table.GetPositionFromControl(control);
            if (pos.Row == -1 && pos.Column == -1)
            {
                return InvalidPoint;
            }
            return new Point(pos.Column, pos.Row);
        }

        private void OnTableHeaderMenuClick(object sender, EventArgs e)
        {
            // The item's Checked still shows the state at the time the menu opened, so the click
            // flips it: a checked item removes the section and an unchecked one adds it. The next
            // two handlers work the same way.
            this.Table.HeaderPresent = (((ToolStripMenuItem)sender).Checked == false);
        }

        private void OnTableDetailsMenuClick(object sender, EventArgs e)
        {
            this.Table.DetailsPresent = (((ToolStripMenuItem)sender).Checked == false);
        }

        private void OnTableFooterMenuClick(object sender, EventArgs e)
        {
            this.Table.FooterPresent = (((ToolStripMenuItem)sender).Checked == false);
        }

        private void ShowMenu(List<ToolStripItem> items, Point location)
        {
            // The menu is built afresh for each showing and disposed when it closes.
            var menu = new ContextMenuStrip
            {
                RenderMode = ToolStripRenderMode.System
            };
            Renderer.SetContextMenuStripRenderer(menu);
            menu.Items.AddRange(items.ToArray());
            // Released after the pending item click has been handled.
            menu.Closed += (s, e) => this.Control.BeginInvoke(new Action(() => DisposeMenu(menu)));
            // location arrives in screen coordinates and is turned into client coordinates of the
            // table.
            menu.Show(this.Control, this.Control.PointToClient(location));
        }

        /// <summary>
        /// Disposes a context menu built for one showing, and the images of the items left in it.
        /// </summary>
        internal static void DisposeMenu(ContextMenuStrip menu)
        {
            // Images are gathered before the menu is disposed, while its items can still be read,
            // and are then disposed one by one.
            var images = new List<Image>();
            foreach (ToolStripItem item in menu.Items)
            {
                if (item.Image != null)
                {
                    images.Add(item.Image);
                }
            }
            menu.Dispose();
            foreach (var image in images)
            {
                image.Dispose();
            }
        }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Two separate checks follow: a child's Row or Column change re-pads the styles, and
            // any member change on a child is passed on as a change of the table.
            if (e.Component != null)
            {
                var control = e.Component as Control;
                if (control != null && control.Parent != null && control.Parent.Equals(this.Control))
                {
                    if (e.Member != null && (e.Member.Name == "Row" || e.Member.Name == "Column"))
                    {
                        // A child moved to a new row or column can make the grid larger than the
                        // style collections.
                        this.EnsureAvailableStyles();
                    }
                }
                if (control != null && control.Parent == this.Component)
                {
                    // The change is re-raised on the table's Controls property, so listeners of
                    // the change service also see the table as changed; changes with no member are
                    // not passed on.
                    if (e.Member != null)
                    {
                        var ctrlsProperty = TypeDescriptor.GetProperties(this.Component)["Controls"];
                        this.m_changeService.OnComponentChanged(this.Component, ctrlsProperty, null, null);
                    }
                }
            }
        }

        private void OnComponentChanging(object sender, ComponentChangingEventArgs e)
        {
            // Matches OnComponentChanged: a child about to change announces that the table's
            // Controls property is about to change.
            var control = e.Component as Control;
            if (control != null && control.Parent == this.Component)
            {
                if (e.Member != null)
                {
                    var ctrlsProperty = TypeDescriptor.GetProperties(this.Component)["Controls"];
                    this.m_changeService.OnComponentChanging(this.Component, ctrlsProperty);
                }
            }
        }

        /// <summary>
        /// Ignored while loading. Otherwise the new control is placed at droppedCellPosition, or at
        /// its own cell if none was set.
        /// </summary>
        private void OnControlAdded(object sender, ControlEventArgs e)
        {
            if (this.IsLoading)
            {
                return;
            }
            if (this.droppedCellPosition == InvalidPoint)
            {
                this.droppedCellPosition = this.GetControlPosition(e.Control);
            }
            // A position outside the current grid makes the control replace the one at cell (0,
            // 0).
            if (this.droppedCellPosition.Y >= this.Table.RowCount || this.droppedCellPosition.X >= this.Table.ColumnCount)
            {
                this.Table.ReplaceControl(this.Table.GetControlFromPosition(0, 0), e.Control);
            }
            else
            {
                // A placed control is stretched to fill its cell with a margin of one pixel.
                e.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                e.Control.Margin = new Padding(1);
                this.Table.SetCellPosition(e.Control, new TableLayoutPanelCellPosition(this.droppedCellPosition.X, this.droppedCellPosition.Y));
            }
            // Reset after every add, so each later add starts from its own cell.
            this.droppedCellPosition = InvalidPoint;
        }

        private void OnControlRemoved(object sender, ControlEventArgs e)
        {
            if (e != null && e.Control != null)
            {
                // Cell and spans are read before the control's position is cleared, because
                // clearing it loses them.
                var row = this.Table.GetRow(e.Control);
                var col = this.Table.GetColumn(e.Control);
                var rowSpan = this.Table.GetRowSpan(e.Control);
                var colSpan = this.Table.GetColumnSpan(e.Control);
                this.Table.SetCellPosition(e.Control, new TableLayoutPanelCellPosition(-1, -1));
                // The vacated cell area is handed to the table to fill with its default control.
                this.Table.SetDefaultControl(col, row, colSpan, rowSpan);
            }
        }

        private void OnVerbAddColumn(object sender, EventArgs e)
        {
            this.InsertColumn(this.Table.ColumnCount);
        }

        private void InsertColumn(int index)
        {
            // A failure while inserting is shown in a dialog and not thrown on to the menu.
            try
            {
                this.Table.OnInsertColumn(index);
            }
            catch (Exception exc)
            {
                ShowError(Strings.InsertColumnError, exc);
            }
        }

        private void DeleteColumn(int index)
        {
            this.Table.OnDeleteColumn(index);
        }

        private void DeleteRow(int index)
        {
            this.Table.OnDeleteRow(index);
        }

        private void InsertRow(TableSectionType type, int i)
        {
            try
            {
                this.Table.OnInsertRow(type, i);
            }
            catch (Exception exc)
            {
                ShowError(Strings.InsertRowError, exc);
            }
        }

        private static void ShowError(string message, Exception exception)
        {
            // Modal dialog that shows the given message and the exception's text.
            using (var dlgvs = new SimpleMessageDialog(message, exception.Message, string.Empty, MessageBoxButtons.OK))
            {
                dlgvs.ShowDialog();
            }
        }

        private void PropChanged(MemberDescriptor prop)
        {
            // Does nothing when there is no change service or no descriptor; PropChanging below
            // follows the same rule.
            if ((this.m_changeService != null) && (prop != null))
            {
                this.m_changeService.OnComponentChanged(this.Table, prop, null, null);
            }
        }

        private void PropChanging(MemberDescriptor prop)
        {
            if ((this.m_changeService != null) && (prop != null))
            {
                this.m_changeService.OnComponentChanging(this.Table, prop);
            }
        }

        /// <summary>
        /// Builds one header glyph per row, stacking heights downwards from the table's top. Rows
        /// of zero height, except the last, get no glyph and do not move the stacking point.
        /// Example: heights {30, 0, 40} from Y = 100 give row 0 a header at 100–130 with a splitter
        /// spanning 128–132, skip row 1, and give row 2 a header at 130–170.
        /// </summary>
        private GlyphCollection CreateRowSplitGlyphs(Rectangle tableDisplayRectangle, Rectangle tableRectangle)
        {
            var glyphs = new GlyphCollection();
            var heights = this.Table.GetRowHeights();
            var rowTop = tableDisplayRectangle.Y;
            for (var i = 0; i < heights.Length - 1; i++)
            {
                if (heights[i] > 0)
                {
                    var glyph = new RowHeaderGlyph(new Rectangle(tableDisplayRectangle.Left - HeaderHeight, rowTop, HeaderHeight, heights[i]), i, this.Table.GetRowType(i), HeaderBehavior);
                    glyphs.Add(glyph);
                    rowTop += heights[i];
                    // A splitter spans the whole client width across the row boundary and is kept
                    // only if it lies inside the client rectangle and the row has a style.
                    var rec = new Rectangle(tableRectangle.Left, rowTop - 2, tableRectangle.Width, ResizeGlyphSize);
                    if (tableRectangle.Contains(rec) && this.Table.RowStyles[i] != null)
                    {
                        glyphs.Add(new TableResizeGlyph(rec, this.Table.RowStyles[i], Cursors.HSplit, this.ResizeBehavior));
                    }
                }
            }
            // The last row gets a header but no splitter, since no row follows it; an empty array
            // yields no glyphs.
            if (heights.Length > 0)
            {
                var glyph = new RowHeaderGlyph(
                    new Rectangle(tableDisplayRectangle.Left - HeaderHeight, rowTop,
                        HeaderHeight, heights[heights.Length - 1]),
                    heights.Length - 1, this.Table.GetRowType(heights.Length - 1), HeaderBehavior);
                glyphs.Add(glyph);
            }
            return glyphs;
        }

        /// <summary>
        /// Same layout as CreateRowSplitGlyphs turned sideways: the array holds column widths,
        /// headers run along the top strip, and splitters span the full client height with a
        /// vertical split cursor.
        /// </summary>
        private GlyphCollection CreateColumnSplitGlyphs(Rectangle tableDisplayRectangle, Rectangle tableRectangle)
        {
            var glyphs = new GlyphCollection();
            var heights = this.Table.GetColumnWidths();
            var colLeft = tableDisplayRectangle.X;
            for (var i = 0; i < heights.Length - 1; i++)
            {
                if (heights[i] > 0)
                {
                    var glyph = new ColumnHeaderGlyph(new Rectangle(colLeft, tableDisplayRectangle.Top - HeaderHeight, heights[i], HeaderHeight), i, HeaderBehavior);
                    glyphs.Add(glyph);
                    colLeft += heights[i];
                    var rec = new Rectangle(colLeft - 2, tableRectangle.Top, ResizeGlyphSize, tableRectangle.Height);
                    if (tableRectangle.Contains(rec) && this.Table.ColumnStyles[i] != null)
                    {
                        glyphs.Add(new TableResizeGlyph(rec, this.Table.ColumnStyles[i], Cursors.VSplit, this.ResizeBehavior));
                    }
                }
            }
            if (heights.Length > 0)
            {
                var glyph = new ColumnHeaderGlyph(
                    new Rectangle(colLeft, tableDisplayRectangle.Top - HeaderHeight,
                        heights[heights.Length - 1], HeaderHeight),
                    heights.Length - 1, HeaderBehavior);
                glyphs.Add(glyph);
            }
            return glyphs;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            var sel = sender as ISelectionService;
            if (sel != null)
            {
                var priControl = sel.PrimarySelection as Control;
                // When selection moves from a control outside any ReportTable onto a cell of this
                // table, the table itself is selected instead. After that, because the previous
                // selection is a table child, clicking a cell selects it directly.
                var needResetPriemarySelection = this.m_previoseChangedControl != null && (!(this.m_previoseChangedControl.Parent is ReportTable));
                var table = priControl == null ? null : priControl.Parent as ReportTable;
                if (needResetPriemarySelection && table != null && table == this.Control)
                {
                    sel.SetSelectedComponents(new[] { priControl.Parent }, SelectionTypes.Replace);
                }
                m_previoseChangedControl = priControl;
            }
            else
            {
                // A sender that is not a selection service clears the remembered control.
                m_previoseChangedControl = null;
            }
        }

        /// <summary>
        /// Target cell for the next added control; InvalidPoint means none, and OnControlAdded
        /// resets it after each add.
        /// </summary>
        private Point droppedCellPosition = InvalidPoint;
    }
}
