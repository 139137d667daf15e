/*
 * Shows a small fixed-size modal dialog that asks whether a new pen is created for an object or
 * for a tag, and reports the choice through SelectedTemplate. The object option starts checked. OK
 * and Cancel close the dialog with their own results, and Enter and Escape trigger them through
 * AcceptButton and CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	/// <summary>
	/// Выбор способа создания нового пера: по объекту или по тегу.
	/// </summary>
	internal class AddNewPenDialog : Form
	{
		private readonly RadioButton m_forObjectRadioButton = new RadioButton();
		private readonly RadioButton m_forTagRadioButton = new RadioButton();
		private readonly Button m_okButton = new Button();
		private readonly Button m_cancelButton = new Button();

		public AddNewPenDialog()
		{
			Text = Strings.AddNewPenDialog_Title;
			ClientSize = new Size(320, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;

			m_forObjectRadioButton.Text = Strings.AddNewPenDialog_ForObject;
			m_forObjectRadioButton.SetBounds(12, 12, 296, 24);
			m_forObjectRadioButton.Checked = true;

			m_forTagRadioButton.Text = Strings.AddNewPenDialog_ForTag;
			m_forTagRadioButton.SetBounds(12, 40, 296, 24);

			m_okButton.Text = Strings.TrendPensEditorForm_OK;
			m_okButton.DialogResult = DialogResult.OK;
			m_okButton.SetBounds(140, 76, 80, 24);

			m_cancelButton.Text = Strings.TrendPensEditorForm_Cancel;
			m_cancelButton.DialogResult = DialogResult.Cancel;
			m_cancelButton.SetBounds(228, 76, 80, 24);

			// Both radio buttons share the form as their parent, so WinForms keeps at most one of
			// them checked.
			Controls.AddRange(new Control[] { m_forObjectRadioButton, m_forTagRadioButton, m_okButton, m_cancelButton });
			AcceptButton = m_okButton;
			CancelButton = m_cancelButton;
		}

		/// <summary>
		/// Выбранный способ создания пера.
		/// </summary>
		public AddNewPenTemplate SelectedTemplate
		{
			get
			{
				if (m_forObjectRadioButton.Checked)
					return AddNewPenTemplate.ForObject;
				if (m_forTagRadioButton.Checked)
					return AddNewPenTemplate.ForTag;
				// None is returned only when neither option is checked, which the default on the
				// object option avoids unless code unchecks it.
				return AddNewPenTemplate.None;
			}
		}
	}
}
