/*
 * Builds a modal dialog in code with one property grid tab per limit binding and OK/Cancel
 * buttons. Because the grids edit the bindings directly, the dialog result only tells
 * LimitBindingSetEditor whether to commit or roll back its undo transaction.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Edits the limit bindings of a history pen (constant or attribute per limit), one tab per
    /// limit; the bindings are changed in place.
    /// </summary>
    public sealed class LimitBindingsEditorForm : Form
    {
        public LimitBindingsEditorForm(PenLimitBindingsCollection limitBindings)
        {
            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (var limit in limitBindings)
            {
                var page = new TabPage(limit.ToString());
                // The grid's selected object is the binding itself, so edits apply at once and
                // Cancel does not undo them here.
                page.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = limit, ToolbarVisible = false });
                tabs.TabPages.Add(page);
            }
            var okButton = new Button { Text = Strings.OkText, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = Strings.CancelText, DialogResult = DialogResult.Cancel };
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            // In the right-to-left panel the first added button sits at the right edge, so Cancel
            // ends up right of OK.
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);

            // Docking lays out the last added control first, so the bottom panel takes its strip
            // before the tabs fill the rest.
            Controls.Add(tabs);
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // Requires the collection's Parent to be set.
            Text = limitBindings.Parent.Name;
            ClientSize = new Size(420, 360);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }
    }
}
