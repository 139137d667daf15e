/*
 * Adds a bottom-docked strip of reserve controls to the base data control and turns their state
 * into GetDataSettings. The constructor builds the strip and fills the reserve-type list.
 * IsTrendReservation and IsDeletePointFromTrendStorage together decide whether the strip is shown.
 * FillReserveTypes and UpdateReserveOptions keep the offered types and the visible path editor in
 * step with the flags and the check box, and GetSettings reads them at query time. Both events
 * carry typed arguments through plain EventHandler, so subscribers have to cast them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
	/// <summary>
	/// The variant of GetDataControlEx that also reads a reserve storage into the second grid:
	/// which reserve (the project's, another storage by path or another settings group), the
	/// query mode, and deleting the selected point from the trend storage.
	/// </summary>
	public class GetDataReserveControl : GetDataControlEx
	{
		private readonly FlowLayoutPanel m_reservePanel = new FlowLayoutPanel();
		private readonly CheckBox m_showReserveCheck = new CheckBox();
		private readonly ComboBox m_reserveTypeCombo = new ComboBox();
		private readonly TextBox m_reservePathEdit = new TextBox();
		private readonly ComboBox m_anotherGroupCombo = new ComboBox();
		private readonly CheckBox m_syncQueryCheck = new CheckBox();
		private readonly Button m_deletePointButton = new Button();
		private bool m_isTrendReservation;
		/// <summary>
		/// Both enable flags start true, so all three reserve types are offered until one of the
		/// Set...State methods turns a type off.
		/// </summary>
		private bool m_anotherGroupEnabled = true;
		private bool m_selfReserveEnabled = true;

		public GetDataReserveControl()
		{
			m_showReserveCheck.AutoSize = true;
			// The caption is the enum member's ToString, so it shows the member name.
			m_showReserveCheck.Text = UseReserveStorage.ProjectReserve.ToString();
			m_showReserveCheck.CheckedChanged += OnShowReserveCheckedChanged;

			m_reserveTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			// A change of reserve type only changes which of the path box and the group list is
			// visible.
			m_reserveTypeCombo.SelectedIndexChanged += delegate { UpdateReserveOptions(); };

			m_syncQueryCheck.AutoSize = true;
			// Checked by default, so GetSettings reports a synchronous query unless the user
			// clears it.
			m_syncQueryCheck.Checked = true;
			m_syncQueryCheck.Text = "Sync";

			m_deletePointButton.AutoSize = true;
			m_deletePointButton.Text = Strings.DeletePointFromTrendStorage;
			m_deletePointButton.Click += OnDeletePointButtonClick;

			m_reservePanel.Dock = DockStyle.Bottom;
			m_reservePanel.AutoSize = true;
			m_reservePanel.Controls.AddRange(new Control[] {
				m_showReserveCheck, m_reserveTypeCombo, m_reservePathEdit, m_anotherGroupCombo, m_syncQueryCheck, m_deletePointButton});
			Controls.Add(m_reservePanel);
			// WinForms docks sibling controls by z-order, so bringing the panel to the front
			// changes where it docks among the base control's docked children.
			m_reservePanel.BringToFront();

			FillReserveTypes();
		}

		/// <summary>
		/// Raised with IsCheckedEventArgs when the reserve grid is shown or hidden.
		/// </summary>
		public event EventHandler ShowReserveStorage;

		/// <summary>
		/// Raised with PointInfoEventArgs for the point of the current row.
		/// </summary>
		public event EventHandler DeletePointFromTrendStorage;

		public bool IsTrendReservation
		{
			get { return m_isTrendReservation; }
			set
			{
				m_isTrendReservation = value;
				// Each of the two setters recomputes the panel's visibility with the other
				// feature's state, so turning one feature off does not hide the other.
				m_reservePanel.Visible = value || m_deletePointButton.Visible;
				m_showReserveCheck.Visible = value;
				// Whether the editors are shown depends on this flag, so they are re-evaluated
				// here.
				UpdateReserveOptions();
			}
		}

		public bool IsDeletePointFromTrendStorage
		{
			get { return m_deletePointButton.Visible; }
			set
			{
				m_deletePointButton.Visible = value;
				m_reservePanel.Visible = value || m_isTrendReservation;
			}
		}

		public TrendStorageTypes TrendStorageType { get; set; }

		public List<string> AnotherGroups
		{
			get
			{
				List<string> groups = new List<string>();
				foreach (object item in m_anotherGroupCombo.Items)
					groups.Add((string)item);
				return groups;
			}
			set
			{
				// A null list leaves the combo empty and unselected, and GetSettings then falls
				// back to an empty path for AnotherGroup.
				m_anotherGroupCombo.Items.Clear();
				if (value != null)
					m_anotherGroupCombo.Items.AddRange(value.ToArray());
				if (m_anotherGroupCombo.Items.Count > 0)
					m_anotherGroupCombo.SelectedIndex = 0;
			}
		}

		public void SetAnotherGroupStorageState(bool enabled)
		{
			m_anotherGroupEnabled = enabled;
			// Every rebuild resets the selection to the first type. For example, with self reserve
			// disabled the list is AnotherReserve, AnotherGroup, and AnotherReserve gets selected.
			FillReserveTypes();
		}

		public void SetSelfReserveStorageState(bool enabled)
		{
			m_selfReserveEnabled = enabled;
			FillReserveTypes();
		}

		/// <summary>
		/// Declared with new, so a caller holding a GetDataControlEx reference gets the base
		/// settings, without the reserve choice.
		/// </summary>
		public new GetDataSettings GetSettings()
		{
			GetDataSettings settings = base.GetSettings();
			// NoReserve is reported unless reservation is enabled, the check box is ticked and a
			// type is selected.
			UseReserveStorage reserve = m_isTrendReservation && m_showReserveCheck.Checked && m_reserveTypeCombo.SelectedItem != null
				? (UseReserveStorage)m_reserveTypeCombo.SelectedItem
				: UseReserveStorage.NoReserve;
			// Only AnotherGroup takes its path from the group list; every other choice, including
			// NoReserve, passes the path box text.
			string path = reserve == UseReserveStorage.AnotherGroup
				? (m_anotherGroupCombo.SelectedItem as string ?? string.Empty)
				: m_reservePathEdit.Text;

			// Copies the base range, count, bounds and load attribute, and supplies the sync state
			// and the reserve choice.
			return new GetDataSettings(settings.StartDateTime, settings.EndDateTime, settings.PointsCount, settings.IncludeBounds,
				m_syncQueryCheck.Checked, settings.LoadAttributeName, reserve, path);
		}

		public void UpdateReserveData(List<AttributeValue> pointsList)
		{
			UpdateSecondData(pointsList);
		}

		private void FillReserveTypes()
		{
			m_reserveTypeCombo.Items.Clear();
			if (m_selfReserveEnabled)
				m_reserveTypeCombo.Items.Add(UseReserveStorage.ProjectReserve);
			m_reserveTypeCombo.Items.Add(UseReserveStorage.AnotherReserve);
			if (m_anotherGroupEnabled)
				m_reserveTypeCombo.Items.Add(UseReserveStorage.AnotherGroup);
			// AnotherReserve is always added, so index 0 always exists.
			m_reserveTypeCombo.SelectedIndex = 0;
			UpdateReserveOptions();
		}

		private void UpdateReserveOptions()
		{
			object selected = m_reserveTypeCombo.SelectedItem;
			bool show = m_isTrendReservation && m_showReserveCheck.Checked;

			m_reserveTypeCombo.Visible = show;
			// The is test turns a null selection into hidden editors instead of a cast failure.
			m_reservePathEdit.Visible = show && selected is UseReserveStorage && (UseReserveStorage)selected == UseReserveStorage.AnotherReserve;
			m_anotherGroupCombo.Visible = show && selected is UseReserveStorage && (UseReserveStorage)selected == UseReserveStorage.AnotherGroup;
		}

		private void OnShowReserveCheckedChanged(object sender, EventArgs e)
		{
			// Visibility is updated before the event is raised, so handlers see the new layout.
			UpdateReserveOptions();

			EventHandler handler = ShowReserveStorage;
			if (handler != null)
				handler(this, new IsCheckedEventArgs { State = m_showReserveCheck.Checked });
		}

		private void OnDeletePointButtonClick(object sender, EventArgs e)
		{
			AttributeValue point;
			EventHandler handler = DeletePointFromTrendStorage;

			// Nothing is raised if there is no subscriber or GetCurrentPoint finds no current
			// point.
			if (handler != null && GetCurrentPoint(out point))
				handler(this, new PointInfoEventArgs(point));
		}
	}
}
