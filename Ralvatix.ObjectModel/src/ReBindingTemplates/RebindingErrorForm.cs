/*
 * Builds the whole dialog in its constructor: each error entry becomes one row of a three-column
 * details list, and a single OK button is docked beneath it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
    /// <summary>
    /// Lists the tags that a rebinding template could not rebind, with the reason; an error that
    /// concerns no pair (no template chosen) has empty tag columns.
    /// </summary>
    internal sealed class RebindingErrorForm : Form
    {
        /// <summary>
        /// The errors sequence is walked once, here, and rows keep the order it yields; nothing is
        /// kept after construction.
        /// </summary>
        public RebindingErrorForm(IEnumerable<KeyValuePair<RebindingTagPair, string>> errors)
        {
            var errorsListView = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            errorsListView.Columns.Add(Strings.RebindingSourceTag, 180);
            errorsListView.Columns.Add(Strings.RebindingDestinationTag, 180);
            errorsListView.Columns.Add(Strings.RebindingError, 300);
            foreach (KeyValuePair<RebindingTagPair, string> error in errors)
            {
                RebindingTagPair pair = error.Key;
                // A null pair, or a pair with a null side, gives an empty cell in that column
                // instead of a NullReferenceException.
                var item = new ListViewItem(pair != null && pair.Source != null ? pair.Source.FullName : string.Empty);
                item.SubItems.Add(pair != null && pair.Destination != null ? pair.Destination.FullName : string.Empty);
                item.SubItems.Add(error.Value);
                errorsListView.Items.Add(item);
            }

            var closeButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttonsPanel.Controls.Add(closeButton);

            // The fill-docked list is added before the bottom panel so that docking gives the
            // panel its strip first and the list takes the rest.
            Controls.Add(errorsListView);
            Controls.Add(buttonsPanel);
            // One button serves as both accept and cancel, so Enter and Esc both close the dialog
            // with OK.
            AcceptButton = closeButton;
            CancelButton = closeButton;
            Text = Strings.ErrorRebindingTitle;
            ClientSize = new Size(680, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
        }
    }
}
