using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
    /// <summary>
    /// This class represents dialog box to fix invalid pens trouble.
    /// Derived from System.Windows.Forms.Form. For details, please, see MSDN.
    /// </summary>
    internal partial class FixInvalidTrendPensTroubleDialog: Form
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="trend">Trend object.</param>
        /// <param name="invalidPens">Collection of invalid pens.</param>
        public FixInvalidTrendPensTroubleDialog(Trend trend,
              ICollection<TrendPenInfo> invalidPens)
        {
            if (trend == null) {
              throw new ArgumentNullException("trend");
            }
            if (invalidPens == null) {
              throw new ArgumentNullException("invalidPens");
            }

            // This must run before the list is filled, because m_listView is created here.
            InitializeComponent();

            m_trend = trend;
            Dictionary<int, TrendPenProperties> penIndexToPenProperties =
              new Dictionary<int, TrendPenProperties>(invalidPens.Count);
            foreach (TrendPenInfo penInfo in invalidPens) {
              TrendPenProperties penProperties = trend.GetPenProperties(penInfo);
              int penIndex = trend.Pens.IndexOf(penProperties);
              // Add throws ArgumentException if two pens resolve to the same index, so each listed
              // pen must map to a distinct position in trend.Pens.
              penIndexToPenProperties.Add(penIndex, penProperties);
            }
            FillInvalidTrendPenList(penIndexToPenProperties);
        }

        #endregion

        #region Event handlers.

        /// <summary>
        /// This method is called right after list view control's selection changed.
        /// Depending on number of selected items in list view control switches enabled state
        /// for "Change binding" and "Remove" buttons available in tool bar control.
        /// Selected item should be single for Change binding. Hence, single selection in list view
        /// leads to enabling both "Change binding" and "Remove" buttons, and selection of multiple
        /// items does not allow to use "Change binding" button but "Remove" button becomas available.
        /// </summary>
        /// <param name="sender">Event argument.</param>
        /// <param name="e">Event data.</param>
        private void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinding needs exactly one pen, while removal works on any non-empty selection.
            // With nothing selected, both buttons are disabled.
            m_changeBindingButton.Enabled = (m_listView.SelectedItems.Count == 1);
            m_removeButton.Enabled = (m_listView.SelectedItems.Count > 0);
        }

        /// <summary>
        /// This method is called when some button on tool bar is clicked by the user.
        /// Depending on clicked button a perticular method is called.
        /// ChangeBindingButton -> "OnChangeBindingButtonClicked" method call
        /// RemoveButton -> "OnRemoveButtonClicked" method call
        /// </summary>
        /// <param name="sender">Event argument.</param>
        /// <param name="e">Event data.</param>
        private void ToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == m_changeBindingButton) {
                OnChangeBindingButtonClicked();
            }
            else if (e.Button == m_removeButton) {
                OnRemoveButtonClicked();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// This method is called when ChangeBinding button of from list view control is clicked by the user.
        /// Launches pen binding wizard that allows to change data source (pen binding) binding.
        /// If change performed list view row is updated.
        /// </summary>
        private void OnChangeBindingButtonClicked()
        {
            // Guard against a click arriving when the selection no longer holds exactly one row.
            if (m_listView.SelectedItems.Count != 1) {
                return;
            }

            ListViewItem item = m_listView.SelectedItems[0];
            TrendPenProperties penProperties = (TrendPenProperties)item.Tag;
            if (PenBindingWizard.ChangeBinding(penProperties)) {
                item.SubItems[1].Text = penProperties.Source.Source.ToString();
                // Resetting the source cell from red to the row's color marks the pen as rebound.
                // The pen stays in the list so the user can still remove it.
                item.SubItems[1].ForeColor = item.ForeColor;
                item.SubItems[2].Text = penProperties.Source.Source.Binding.HintPath;
            }
        }

        /// <summary>
        /// This method is called when "Remove" button of from list view control is clicked by the user.
        /// Removes pen(s) selected and update list view control.
        /// </summary>
        private void OnRemoveButtonClicked()
        {
            // With an empty selection there is nothing to confirm or remove.
            if (m_listView.SelectedItems.Count == 0) {
                return;
            }
            // The pens are collected before the prompt, so the confirmation names exactly the pens
            // that would be removed.
            List<TrendPenProperties> removedPens = new List<TrendPenProperties>(m_listView.SelectedItems.Count);
            string confirmation;

            foreach (ListViewItem item in m_listView.SelectedItems) {
                removedPens.Add((TrendPenProperties)item.Tag);
            }

            if (removedPens.Count == 1) {
                confirmation = string.Format(CultureInfo.CurrentCulture,
                  Strings.Question_RemovePen,
                  MakePenName(removedPens[0]));
            } else {
                string[] penNames = new string[removedPens.Count];
                for (int i = 0; i < removedPens.Count; i++) {
                    penNames[i] = MakePenName(removedPens[i]);
                }
                // Names go one per line. For example, two pens give "A - B" and "C - D" on
                // separate lines under the count 2.
                string penNameList = string.Join(Environment.NewLine, penNames);
                confirmation = string.Format(CultureInfo.CurrentCulture,
                  Strings.Question_RemovePens,
                  removedPens.Count, penNameList);
            }
            // Only Yes removes anything. No and Cancel both leave the trend and the list
            // unchanged.
            DialogResult result = MessageBox.Show(confirmation, m_trend.Name,
              MessageBoxButtons.YesNoCancel,
              MessageBoxIcon.Question,
              MessageBoxDefaultButton.Button1, 0);
            if (result == DialogResult.Yes) {
                foreach (ListViewItem item in m_listView.SelectedItems) {
                    TrendPenProperties penProperties = (TrendPenProperties)item.Tag;
                    // The pen is removed from the trend through its Source, and then its row is
                    // dropped, so the list shows only pens the trend still holds.
                    m_trend.PenCollection.Remove(penProperties.Source);
                    m_listView.Items.Remove(item);
                }
            }
        }

        /// <summary>
        /// Method that fills in the list control with pens, which requires attention,
        /// with the help of invalidPens parameter. Parameters key represents pen identifier.
        /// Parameter value contains pen properties.
        /// </summary>
        /// <param name="invalidPens">Dictionary that maps pen indexes to pen properties.</param>
        private void FillInvalidTrendPenList(Dictionary<int, TrendPenProperties> invalidPens)
        {
            foreach (int key in invalidPens.Keys) {
                TrendPenProperties penProperties = invalidPens[key];
                // The index column uses invariant digits, so it reads the same under every UI
                // culture.
                ListViewItem item = new ListViewItem(key.ToString(CultureInfo.InvariantCulture));
                // Sub-items keep their own colors only when this is false; otherwise the red
                // source text added next would be drawn in the item's color.
                item.UseItemStyleForSubItems = false;
                // The source is shown in red to flag the binding as invalid until it is changed.
                item.SubItems.Add(penProperties.Source.Source.ToString(), Color.Red, item.BackColor, item.Font);
                item.SubItems.Add(penProperties.Source.Source.Binding.HintPath);
                item.Tag = penProperties;
                m_listView.Items.Add(item);
            }
        }

        /// <summary>
        /// This method is from pen properties and generates name, which includes 
        /// full path for data source and pen name.
        /// </summary>
        private static string MakePenName(TrendPenProperties penProps)
        {
            // The name is built as "pen binding path - source path", for example "Line1 -
            // Tank.Level".
            return string.Format(CultureInfo.InvariantCulture, "{0} - {1}",
              penProps.PenBinding.Binding.HintPath,
              penProps.Source.Source.Binding.HintPath);
        }

        #endregion

        private readonly Trend m_trend;
    }
}
