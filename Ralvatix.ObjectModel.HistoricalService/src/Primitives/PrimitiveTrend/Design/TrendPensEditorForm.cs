/*
 * Builds a pen-editing dialog in code: a list of pen names, a property grid, Add and Remove
 * buttons, and OK and Cancel. FillPens rebuilds the list from the collection and selects a clamped
 * index. UpdateSelection then shows the property view at that index from the owner trend's Pens.
 * Any grid edit calls FillPens again, so changed names appear in the list. OK and Cancel only set
 * DialogResult, and the form itself reverts nothing.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	/// <summary>
	/// Форма редактирования перьев тренда: список перьев, добавление, удаление и свойства
	/// выбранного пера. Изменения вносятся сразу; отмену выполняет вызывающий код откатом
	/// транзакции.
	/// </summary>
	internal class TrendPensEditorForm : Form
	{
		/// <summary>
		/// Edited in place; Add and Remove act on it directly.
		/// </summary>
		private readonly Trend.TrendPenCollection m_pens;
		/// <summary>
		/// Passed to every pen created by Add; the constructor does not check it for null.
		/// </summary>
		private readonly IPenCommonStyle m_penCommonStyle;
		private readonly ListBox m_penList = new ListBox();
		private readonly PropertyGrid m_propertyGrid = new PropertyGrid();
		private readonly Button m_addButton = new Button();
		private readonly Button m_removeButton = new Button();
		private readonly Button m_okButton = new Button();
		private readonly Button m_cancelButton = new Button();

		public TrendPensEditorForm(Trend.TrendPenCollection pens, IPenCommonStyle penCommonStyle)
			: this(pens, penCommonStyle, null)
		{
		}

		/// <summary>
		/// A null selectedPen starts on the first pen; FillPens clamps whatever index IndexOf
		/// returns.
		/// </summary>
		public TrendPensEditorForm(Trend.TrendPenCollection pens, IPenCommonStyle penCommonStyle, TrendPenInfo selectedPen)
		{
			if (pens == null)
				throw new ArgumentNullException("pens");

			m_pens = pens;
			m_penCommonStyle = penCommonStyle;

			Text = Strings.TrendPensEditorForm_Title;
			ClientSize = new Size(560, 400);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;

			m_penList.SetBounds(8, 8, 200, 320);
			m_penList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			m_penList.SelectedIndexChanged += (sender, e) => UpdateSelection();

			m_propertyGrid.SetBounds(216, 8, 336, 352);
			m_propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// Rebuilds the list while keeping the current index, so an edited name shows up at
			// once.
			m_propertyGrid.PropertyValueChanged += (sender, e) => FillPens(m_penList.SelectedIndex);

			m_addButton.Text = Strings.TrendPensEditorForm_Add;
			m_addButton.SetBounds(8, 336, 96, 24);
			m_addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_addButton.Click += (sender, e) => AddPen();

			m_removeButton.Text = Strings.TrendPensEditorForm_Remove;
			m_removeButton.SetBounds(112, 336, 96, 24);
			m_removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_removeButton.Click += (sender, e) => RemovePen();

			m_okButton.Text = Strings.TrendPensEditorForm_OK;
			// With DialogResult set, a click closes a modally shown form with that result.
			m_okButton.DialogResult = DialogResult.OK;
			m_okButton.SetBounds(376, 368, 84, 24);
			m_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			m_cancelButton.Text = Strings.TrendPensEditorForm_Cancel;
			m_cancelButton.DialogResult = DialogResult.Cancel;
			m_cancelButton.SetBounds(468, 368, 84, 24);
			m_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			Controls.AddRange(new Control[] { m_penList, m_propertyGrid, m_addButton, m_removeButton, m_okButton, m_cancelButton });
			AcceptButton = m_okButton;
			CancelButton = m_cancelButton;

			FillPens(selectedPen == null ? 0 : m_pens.IndexOf(selectedPen));
		}

		/// <summary>
		/// Clamps the index into range. For example, 5 with three items gives 2, and -1 gives 0.
		/// With no items, nothing is selected.
		/// </summary>
		private void FillPens(int selectedIndex)
		{
			m_penList.BeginUpdate();
			m_penList.Items.Clear();
			foreach (TrendPenInfo pen in m_pens)
			{
				m_penList.Items.Add(pen.Name);
			}
			m_penList.EndUpdate();

			if (m_penList.Items.Count > 0)
			{
				m_penList.SelectedIndex = Math.Max(0, Math.Min(selectedIndex, m_penList.Items.Count - 1));
			}
			// Called explicitly because an empty list raises no selection change, yet the grid
			// still has to be cleared and Remove disabled.
			UpdateSelection();
		}

		private void UpdateSelection()
		{
			int index = m_penList.SelectedIndex;
			// Trend.Pens holds the property view of each pen at the same index as the pen collection.
			m_propertyGrid.SelectedObject = index >= 0 && index < m_pens.Owner.Pens.Count ? m_pens.Owner.Pens[index] : null;
			// Remove is enabled only while a pen is selected.
			m_removeButton.Enabled = index >= 0;
		}

		private void AddPen()
		{
			// Numbers the new pen as count plus one; with two pens, the name gets 3.
			string name = string.Format(CultureInfo.CurrentCulture, Strings.TrendPensEditorForm_NewPenName, m_pens.Count + 1);
			m_pens.Add(new TrendPenInfo(name, m_penCommonStyle));
			// Selects the pen just added, which is last in the collection.
			FillPens(m_pens.Count - 1);
		}

		private void RemovePen()
		{
			int index = m_penList.SelectedIndex;
			if (index >= 0)
			{
				m_pens.RemoveAt(index);
				// Reselects the same index, which now holds the next pen. Removing the last of
				// three pens (index 2) clamps to index 1.
				FillPens(index);
			}
		}
	}
}
