/*
 * Extends the designer's menu command service so that Delete and the selection context menu suit
 * report controls. GlobalInvoke filters the selection before a Delete reaches the base service. A
 * chart whose own IsSelected flag is false loses only its selected data. Header, footer and body
 * controls are dropped from the selection. ShowContextMenu builds one menu for a report item and
 * another for a section, whose handlers mostly route back through GlobalInvoke or the designer
 * command registry. ShowMenu then shows the chosen menu over the host view and tears it down after
 * it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.ControlDesigners;
using Ralvatix.Reporting.Designer.ControlDesigners.TableDesigner;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Designer.Designer
{
    /// <summary>
    /// service is used for adding custom items to context menu
    /// </summary>
    internal class ReportMenuCommandService : MenuCommandService
    {
        /// <summary>
        /// Used to reach the selection and designer host services, and the view the menus are shown
        /// over.
        /// </summary>
        readonly HostSurface m_hostSurface;

        public ReportMenuCommandService(HostSurface surface)
            : base(surface)
        {
            m_hostSurface = surface;
        }

        /// <summary>
        /// For Delete, the selection is rewritten first and the command may be cancelled; every
        /// other command goes straight to the base service.
        /// </summary>
        public override bool GlobalInvoke(CommandID commandID)
        {
            if (StandardCommands.Delete == commandID)
            {
                ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
                if (selectionService != null)
                {
                    List<Control> newSelections = new List<Control>();
                    // The foreach casts each selected component to Control, so the selection is
                    // expected to hold only controls.
                    foreach (Control selectedControl in selectionService.GetSelectedComponents())
                    {
                        ReportChart reportChart = selectedControl as ReportChart;
                        if (reportChart != null)
                        {
                            // When the chart's IsSelected flag is false, Delete removes its
                            // selected data instead of the chart, and the chart is left out of the
                            // new selection; otherwise the whole chart is kept for deletion.
                            if (reportChart.IsSelected == false)
                                reportChart.DeleteSelectedData();
                            else
                                newSelections.Add(reportChart);
                            continue;
                        }

						if (CanDeleteControl(selectedControl.GetType()))
							newSelections.Add(selectedControl);
                    }

                    // The selection is replaced only when something was filtered out and something
                    // is left; e.g. three selected controls, one of them a header control, leave
                    // two, and those two become what the base Delete acts on.
                    if (selectionService.SelectionCount != newSelections.Count && newSelections.Count > 0)
                        selectionService.SetSelectedComponents(newSelections);

                    // Nothing deletable is left, e.g. only a body control, or only charts whose
                    // data was removed, so false is returned and the base Delete never runs.
                    if (newSelections.Count == 0)
                        return false;
                }
            }
            return base.GlobalInvoke(commandID);
        }

        /// <summary>
        /// The comparison is by exact type, so subclasses of these two controls can still be
        /// deleted; the body control is protected as well.
        /// </summary>
        private static bool CanDeleteControl(Type controlType)
        {
			// cannot delete header and footer controls
            return controlType != typeof(ReportHeaderFooterControl)
                    && controlType != typeof(ReportBodyControl);
        }

        /// <summary>
        /// Only the selection menu is handled; any other menu ID, or a missing selection service,
        /// shows nothing. Report items are tested before sections, so a control that is both gets
        /// the item menu.
        /// </summary>
        public override void ShowContextMenu(CommandID menuID, int x, int y)
        {
            if (MenuCommands.SelectionMenu != menuID) return;

            ISelectionService selService = (ISelectionService)m_hostSurface.GetService(typeof(ISelectionService));
            if (selService == null) return;
            if (selService.PrimarySelection is IReportItemView)
                ShowMenu(GetMenuForReportItem(selService), x, y);
            else if (selService.PrimarySelection is ReportSectionControl)
                ShowMenu(GetMenuForReportSection(), x, y);
        }

        /// <summary>
        /// The section menu offers select report, paste, the data sources window and the properties
        /// window, split by separators.
        /// </summary>
        private List<ToolStripItem> GetMenuForReportSection()
        {
            return new List<ToolStripItem>
                       {
                           new ToolStripMenuItem(Strings.SelectReport, null, delegate { SelectReport(); }),
                           new ToolStripSeparator(),
                           new ToolStripMenuItem(Strings.Paste, LR.GetIcon("Paste.ico").ToBitmap(), delegate {GlobalInvoke(StandardCommands.Paste);}),
                           new ToolStripSeparator(),
                           new ToolStripMenuItem(Strings.DataSources, null, delegate { DesignerCommandHandlersRegistrator.Invoke(DesignerCommand.OpenDataSourcesWindow); }),
                           new ToolStripSeparator(),
                           new ToolStripMenuItem(Strings.Properties,LR.GetIcon("Properties.ico").ToBitmap(),delegate { DesignerCommandHandlersRegistrator.Invoke(DesignerCommand.ShowPropertiesWindow); })
                       };
        }

        /// <summary>
        /// Builds the item menu in a fixed order: a table cell command if one exists, z-order,
        /// parent selection entries, select report, clipboard commands and delete, designer verbs,
        /// then properties. Delete goes through GlobalInvoke, so it gets the same filtering as the
        /// keyboard command.
        /// </summary>
        private List<ToolStripItem> GetMenuForReportItem(ISelectionService service)
        {
            List<ToolStripItem> items = new List<ToolStripItem>();
            items.AddRange(GetTableItemsCommand());
            items.Add(
                new ToolStripMenuItem(
                   Strings.BringToFront,
                   LR.GetIcon("BringToFront.ico").ToBitmap(),
                   delegate { GlobalInvoke(StandardCommands.BringToFront); }
                   )
               );
            items.Add(
                new ToolStripMenuItem(
                    Strings.SendToBack,
                    LR.GetIcon("SendToBack.ico").ToBitmap(),
                    delegate { GlobalInvoke(StandardCommands.SendToBack); })
                );
            items.Add(new ToolStripSeparator());
            items.AddRange(GetParenItemsForSelect(service));
            items.Add(new ToolStripMenuItem(Strings.SelectReport, null, delegate { SelectReport(); }));
            items.Add(new ToolStripSeparator());
            items.Add(new ToolStripMenuItem(Strings.Cut, LR.GetIcon("Cut.ico").ToBitmap(), delegate { GlobalInvoke(StandardCommands.Cut); }));
            items.Add(new ToolStripMenuItem(Strings.Copy, LR.GetIcon("Copy.ico").ToBitmap(), delegate { GlobalInvoke(StandardCommands.Copy); }));
            items.Add(new ToolStripMenuItem(Strings.Paste, LR.GetIcon("Paste.ico").ToBitmap(), delegate { GlobalInvoke(StandardCommands.Paste); }));
            items.Add(new ToolStripMenuItem(Strings.Delete, LR.GetIcon("Delete.ico").ToBitmap(), delegate { GlobalInvoke(StandardCommands.Delete); }));
            items.Add(new ToolStripSeparator());
            items.AddRange(GetDesignerVerbs());
            items.Add(new ToolStripMenuItem(Strings.Properties, LR.GetIcon("Properties.ico").ToBitmap(), delegate { DesignerCommandHandlersRegistrator.Invoke(DesignerCommand.ShowPropertiesWindow); }));
            
            return items;
        }

        /// <summary>
        /// Shows Merge Cells when that command is registered, otherwise Split Cells when that one
        /// is, and never both; each is followed by a separator. The handler captures the local
        /// command, which by then holds the command that was found.
        /// </summary>
        private IEnumerable<ToolStripItem> GetTableItemsCommand()
        {
            List<ToolStripItem> items = new List<ToolStripItem>();
            MenuCommand command = FindCommand(ReportMenuCommands.MergeCells);
            if (command != null)
            {
                items.Add(new ToolStripMenuItem(Strings.MergeCells, LR.GetIcon("MergeCells.ico").ToBitmap(), delegate { GlobalInvoke(command.CommandID); }));
                items.Add(new ToolStripSeparator());
            }
            else
            {
                command = FindCommand(ReportMenuCommands.SplitCells);
                if (command != null)
                {
                    items.Add(new ToolStripMenuItem(Strings.SplitCells, LR.GetIcon("SplitCells.ico").ToBitmap(), delegate { GlobalInvoke(command.CommandID); }));
                    items.Add(new ToolStripSeparator());
                }
            }
            return items;
        }

        private IEnumerable<ToolStripItem> GetDesignerVerbs()
        {
            List<ToolStripItem> items = new List<ToolStripItem>();
            // An extended verb supplies a ready-made menu item that is added as is; a plain verb
            // gets a new item that invokes it.
            foreach (DesignerVerb verb in Verbs)
            {
                ExtendedDesignerVerb extVerb = verb as ExtendedDesignerVerb;
                if (extVerb != null)
                {
                    items.Add(extVerb.ExtendedMenuItem);
                    continue;
                }
                items.Add(new ToolStripMenuItem(verb.Text, null, VerbInvoke(verb)));
            }
            // The trailing separator is added only when at least one verb produced an item, so no
            // empty group appears before Properties.
            if (items.Count > 0)
                items.Add(new ToolStripSeparator());

            return items;
        }

        /// <summary>
        /// Returns a handler bound to this one verb, so each menu item invokes its own verb.
        /// </summary>
        private static EventHandler VerbInvoke(MenuCommand verb)
        {
            return delegate { verb.Invoke(); };
        }

        /// <summary>
        /// With one control selected, lists its ancestors from the direct parent upward. With
        /// several selected, lists only the nearest enclosing section of the first selected
        /// control.
        /// </summary>
        private IEnumerable<ToolStripItem> GetParenItemsForSelect(ISelectionService service)
        {
            List<ToolStripItem> items = new List<ToolStripItem>();
            if (service.SelectionCount < 1)
                return items;
            // Only the first selected component is used, and it must be a Control.
            Control parent = ((Control)new ArrayList(service.GetSelectedComponents())[0]).Parent;
            if (service.SelectionCount == 1)
            {
                // The loop stops once the next parent is a ReportControl, so that ancestor is
                // listed only when it is the direct parent. E.g. a cell in a table in a section
                // under the report control gives entries for the table and the section.
                while (parent != null)
                {
                    EventHandler handler = SelectControl(parent);
                    // The item text is the localized Select prefix joined with the control's Name.
                    items.Add(new ToolStripMenuItem(Strings.Select + parent.Name, null, handler));
                    parent = parent.Parent;
                    if (parent is ReportControl)
                        break;
                }
            }
            else
            {
                while (parent != null)
                {
                    if (parent is ReportSectionControl)
                    {
                        EventHandler handler = SelectControl(parent);
                        items.Add(new ToolStripMenuItem(Strings.Select + parent.Name, null, handler));
                        break;
                    }
                    parent = parent.Parent;
                }
            }
            return items;
        }

        /// <summary>
        /// The selection service is looked up when the item is clicked, not when the menu is built.
        /// </summary>
        private EventHandler SelectControl(Control control)
        {
            return delegate
            {
                ISelectionService service = (ISelectionService)m_hostSurface.GetService(typeof(ISelectionService));
                if (service != null)
                    service.SetSelectedComponents(new object[] { control });
            };
        }

        /// <summary>
        /// Builds a fresh context menu, converts the screen point to the view's client coordinates,
        /// and shows the menu there.
        /// </summary>
        private void ShowMenu(List<ToolStripItem> items, int x, int y)
        {
            ContextMenuStrip context = new ContextMenuStrip();
            context.RenderMode = ToolStripRenderMode.System;
            Renderer.SetContextMenuStripRenderer(context);
            context.Items.AddRange(items.ToArray());
            Control h = (Control)m_hostSurface.View;
            // The verbs' own menu items are reused, so they are taken out before the menu is
            // disposed; a command may change the selection, and with it Verbs, before then.
            List<ToolStripItem> verbItems = new List<ToolStripItem>();
            foreach (DesignerVerb verb in Verbs)
            {
                ExtendedDesignerVerb extVerb = verb as ExtendedDesignerVerb;
                if (extVerb != null && items.Contains(extVerb.ExtendedMenuItem))
                    verbItems.Add(extVerb.ExtendedMenuItem);
            }
            // Cleanup is posted with BeginInvoke, so it runs later on the UI thread after Closed
            // returns; the verb items are removed first so that DisposeMenu does not reach them.
            context.Closed += delegate
            {
                h.BeginInvoke((MethodInvoker)delegate
                {
                    foreach (ToolStripItem verbItem in verbItems)
                        context.Items.Remove(verbItem);
                    TableDesigner.DisposeMenu(context);
                });
            };
            context.Show(h, h.PointToClient(new Point(x, y)));
        }

        /// <summary>
        /// Selects the designer host's root component, the report control that PerformLoad creates
        /// first.
        /// </summary>
        private void SelectReport()
        {
            ISelectionService selService = (ISelectionService)m_hostSurface.GetService(typeof(ISelectionService));
            if (selService != null)
            {
                IDesignerHost service = (IDesignerHost)m_hostSurface.GetService(typeof(IDesignerHost));
                selService.SetSelectedComponents(new object[] { service.RootComponent });
            }
        }
    }
}
