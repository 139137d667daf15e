/*
 * Hosts a WinForms editor for a storage database. The connection wizard produces a ConnectionInfo.
 * FillTagList then checks that the provider and storage version allow editing, gets an
 * IWTStorageEditor, and lists its keepers in lbKeepers. Selecting a keeper loads its tags once
 * into the m_tags cache and points m_currentTagList at that cached list, which the virtual-mode
 * grid reads through dgvTags_CellValueNeeded. A name mask can narrow the grid to _filteredTagList.
 * Toolbar handlers call the editor and then patch the cached lists and the grid row count in place
 * instead of reloading.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DataBase.Tools.Data;
using DataBase.Tools.WT.MSSQL.StorageVersion12;
using DataBase.Tools.Resources;
using DataBase.Tools.WT.Data;
using Ralvatix.Tools.Logging;
using DataBase.Tools.WT.MSSQL.StrorageVersion11;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.DataBase;

namespace DataBase.Tools.WT.Design
{
	public partial class StorageEditControl : UserControl
	{
		#region fields

		/// <summary>
		/// Stays null until the wizard returns OK with both a provider name and a connection
		/// string, and is reset to null when either is empty.
		/// </summary>
		private ConnectionInfo m_connectionInfo;

		/// <summary>
		/// Set by FillTagList and nulled by ClearTagList; every toolbar action goes through it, so
		/// those actions are only enabled while it is set.
		/// </summary>
		private IWTStorageEditor m_storageEditor;

		/// <summary>
		/// Tag lists cached per keeper ID so reselecting a keeper does not query again; cleared
		/// whenever a new connection is loaded or the view is cleared.
		/// </summary>
		private readonly Dictionary<int, IList<KeeperTag>> m_tags;
		/// <summary>
		/// The same list instance as the m_tags entry of the selected keeper, so adding, removing
		/// or replacing tags here also updates the cache.
		/// </summary>
		private IList<KeeperTag> m_currentTagList;

		/// <summary>
		/// Subset of m_currentTagList matching the mask; it holds the same KeeperTag objects, so
		/// removing a tag by reference works on both lists.
		/// </summary>
		private IList<KeeperTag> _filteredTagList = new List<KeeperTag>();

		/// <summary>
		/// Флаг говорит о том, что клик по кнопке фильтр уже произведен.
		/// </summary>
		private bool _tsbSwitchFilterWasClicked;

		/// <summary>
		/// The list whose rows the grid shows: the filtered one while a filter is on.
		/// </summary>
		private IList<KeeperTag> ShownTags
		{
			get { return _tsbSwitchFilterWasClicked ? _filteredTagList : m_currentTagList; }
		}


		/// <summary>
		/// Passed to delete calls; tsbTimeoutTextBox_Leave sets it to the entered number times 60.
		/// </summary>
		private int _timeout = 60;

		#endregion

		public StorageEditControl()
		{
			// Must run first because it creates the buttons whose images are set next.
			InitializeComponent();

			tsbCreateStorage.Image = LR.GetBitmap("Database-New.png");
			tsbEditStorage.Image = LR.GetBitmap("Database-Properties.png");

			m_tags = new Dictionary<int, IList<KeeperTag>>();
		}

		#region handlers

		/// <summary>
		/// Besides warning the user, it clears the keeper and tag views and disables the controls,
		/// so a failed connect leaves nothing from the previous storage usable.
		/// </summary>
		private void ShowError(string message)
		{
			MessageBox.Show(this, message, Resources.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			ClearTagList();
		}

		private void FillTagList()
		{
		    // Rejects the provider before any storage query when it has no WT support.
		    var dms = m_connectionInfo.ProviderType;
            if (!DMSFactories.IsWTSupported(dms))
            {
                ShowError(Resources.DBNotSupported);
                return;
            }

            // A null result or one without editor support means this storage cannot be edited
            // here.
            var ivi = DMSFactories.GetWTFactory(dms).CheckWTStorageVersion(m_connectionInfo.ConnectionString);
            if (ivi == null || !ivi.SupportStorageEditor)
            {
                ShowError(Resources.StructureNotSupported);
                return;
            }

            m_storageEditor = ivi.GetWTStorageEditor();
            m_storageEditor.ConnectionString = m_connectionInfo.ConnectionString;

            // Drops cached tags and any active filter from the previous connection before loading
            // the new keeper list.
            m_tags.Clear();
            dgvTags.RowCount = 0;
            _tsbSwitchFilterWasClicked = false;
            tsTagsCountLabel.Text = string.Empty;

            // Keepers are gathered into a local list inside the long process and only added to
            // lbKeepers after Execute returns.
            var keepers = new List<StorageKeeper>();

            using (var process = new LongProcessUI2(Resources.CreateTagList, () =>
            {
                // проверка наличия хранителя в БД и получение списка хранителей.
                keepers.AddRange(m_storageEditor.GetKeeperList());
            }))
                process.Execute();
            
            lbKeepers.Items.Clear();
            lbKeepers.Items.AddRange(keepers.ToArray());

            SetControlsState(true);
		}

		private void ClearTagList()
		{
			dgvTags.RowCount = 0;
			lbKeepers.Items.Clear();
			m_tags.Clear();
			m_currentTagList = null;

			m_storageEditor = null;

			SetControlsState(false);
		}

		private void SetControlsState(bool isEnabled)
		{
			tsbEditTag.Enabled = isEnabled;
			tsbDeleteTags.Enabled = isEnabled;
			tsbDeletePoints.Enabled = isEnabled;
			tsbCreateStorage.Enabled = isEnabled;
			tsbCreateTag.Enabled = isEnabled;
			tsbEditStorage.Enabled = isEnabled;
			lbKeepers.Enabled = isEnabled;
			dgvTags.Enabled = isEnabled;
			tsbDeleteKeeperAndData.Enabled = isEnabled;
			
			tsbSwitchFilter.Enabled = isEnabled;
			tstbFilter.Enabled = isEnabled;
			tsbTimeoutTextBox.Enabled = isEnabled;

            // tsbDeleteKeeper follows the editor type only: always off for the version 11 editor,
            // following isEnabled for version 12, and left unchanged for any other editor or when
            // none is set. tsbCreateConnection is never touched, so a new connection can always be
            // opened.
            if (m_storageEditor is MSSQLWTStorageEditor11)
                tsbDeleteKeeper.Enabled = false;

            if (m_storageEditor is MSSQLWTStorageEditor12)
                tsbDeleteKeeper.Enabled = isEnabled;
		}

		/// <summary>
		/// delData chooses whether the keeper's data is deleted along with it. The callers read
		/// idKeeper from the selected list item, which is why the selected entry is the one removed
		/// afterwards.
		/// </summary>
		private void DeleteKeeper(bool delData, int idKeeper)
		{
			try
			{
                using (var process = new LongProcessUI2(Resources.DeleteKeeper, () => 
					m_storageEditor.DeleteKeeper(idKeeper, delData, _timeout)))
                    process.Execute();

				lbKeepers.Items.RemoveAt(lbKeepers.SelectedIndex);
				dgvTags.RowCount = 0;
				// Clears the list instance shared with m_tags, so the cached entry for the keeper
				// is emptied as well.
				m_currentTagList.Clear();
			}
			catch (SqlException e)
			{
				// SQL error state 62 is treated as a cue to create the storage procedure and
				// retry; any other state is only logged.
				var needTryCreateSP = e.State == 62;

				Log.TraceError(DataBaseLog.Trace, new Exception(Resources.TimeoutError), this, !needTryCreateSP);

				if (needTryCreateSP)
				{
					try
					{
						// On success the retry recurses with the same arguments; a failure while
						// creating the procedure is logged and the delete is dropped.
						m_storageEditor.CreateStorageProcedure();
						// после создания хранимой процедуры снова пытается удалить.
						DeleteKeeper(delData, idKeeper);
					}
					catch (SqlException innerExc)
					{
						Log.TraceError(DataBaseLog.Trace, new Exception(Resources.ErrorAddStorageProcedure, innerExc), this);
					}

				}
			}
		}

		/// <summary>
		/// Фильтрует список меток по маске с символами * и ?
		/// </summary>
		private void FilterTags()
		{
			if (m_currentTagList == null) return;

			// Any other mask is turned into an anchored regex: Regex.Escape makes * into \* and ?
			// into \?, which become .* and . respectively. For example "T?1*" becomes ^T.1.*$,
			// which matches "TX1" and "TA1_in" but not "T1". No options are passed, so matching is
			// case-sensitive.
			var tffi = tstbFilter.Text.Trim();

			if (string.IsNullOrEmpty(tffi))
			{
				tstbFilter.Text = "*"; // проставляем маску - * что бы не анализировать выборку при повторном нажатии на кнопку

				tsTagsCountLabel.Text = string.Empty;

				_tsbSwitchFilterWasClicked = false;

				// Without a filter the grid returns to the full tag list of the keeper.
				dgvTags.RowCount = m_currentTagList.Count;
			}
			else
			{
				// Помечаем что кликали по кнопке фильтра - 
				// значит заполняем _filteredTagList, а не m_currentTagList,
				// а при отрисовке DGV, меняем выборку на _filteredTagList
				var maskAnalizer = new Regex("^" + Regex.Escape(tffi).Replace("\\*", ".*").Replace("\\?", ".") + "$");

				_filteredTagList.Clear();
				_tsbSwitchFilterWasClicked = true;

				foreach (var keeperTag in m_currentTagList)
					if (maskAnalizer.IsMatch(keeperTag.Name))
						_filteredTagList.Add(keeperTag);

				// The row count must be set to the filtered size so that row indexes map into
				// _filteredTagList through ShownTags.
				dgvTags.RowCount = _filteredTagList.Count;

				tsTagsCountLabel.Text = string.Format(Strings.FoundTags, _filteredTagList.Count);
			}

			dgvTags.Refresh();
		}

		#endregion

		#region handlers

		/// <summary>
		/// The wizard is pre-filled with the current provider and connection string when one
		/// exists; Cancel leaves the current state untouched.
		/// </summary>
		private void tsbCreateConnection_Click(object sender, EventArgs e)
		{
			var connectionStringWizard = m_connectionInfo == null
					? new ConnectionStringWizard()
					: new ConnectionStringWizard(m_connectionInfo.ProviderType, m_connectionInfo.ConnectionString);

			if (connectionStringWizard.Show() == DialogResult.OK)
			{
				if (!string.IsNullOrEmpty(connectionStringWizard.ConnectionString) && !string.IsNullOrEmpty(connectionStringWizard.DMSName))
				{
					m_connectionInfo = new ConnectionInfo(connectionStringWizard.DMSName, connectionStringWizard.ConnectionString);
					FillTagList();
				}
				else
				{
					m_connectionInfo = null;
					ClearTagList();
				}
			}
		}

		private void lbKeepers_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (lbKeepers.SelectedIndex == -1) return;

				// The grid is emptied and the filter dropped before the list is swapped, so no
				// visible row refers to the previous keeper's list.
				dgvTags.RowCount = 0;
			    m_currentTagList = null;
			    _tsbSwitchFilterWasClicked = false;
                
                var keeperId = ((StorageKeeper) lbKeepers.Items[lbKeepers.SelectedIndex]).ID;

                if (m_tags.ContainsKey(keeperId))
                    m_currentTagList = m_tags[keeperId];
                else
                {
                    // Cache miss: the tags are fetched inside the long process and stored in
                    // m_tags before they are shown.
                    using (var process = new LongProcessUI2(Resources.CreateTagList, () =>
                                                                   {
                                                                       // проверка наличия хранителя в БД и получение меток.
                                                                       m_tags.Add(keeperId, m_storageEditor.GetKeeperTags(keeperId));
                                                                       m_currentTagList = m_tags[keeperId];
                                                                   }))
                        process.Execute();
                }

				dgvTags.RowCount = m_currentTagList.Count;
				dgvTags.Refresh();
			}
			catch (Exception ex)
			{
				Log.TraceException(DataBaseLog.Trace, TraceEventType.Error, ex, this);
			}
		}

		/// <summary>
		/// The grid keeps no data of its own and asks for every visible cell here. The second guard
		/// covers the extra row that tsbCreateTag_Click adds while a filter is on: the new tag goes
		/// only into m_currentTagList, so row N of a filtered list of N stays blank.
		/// </summary>
		private void dgvTags_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			if (m_currentTagList == null || m_currentTagList.Count <= e.RowIndex) return;
			// Если в DGV значений на одну больше, или больше, чем в _filteredTagList
			if (_tsbSwitchFilterWasClicked && _filteredTagList.Count <= e.RowIndex) return;

			var tag = _tsbSwitchFilterWasClicked ? _filteredTagList[e.RowIndex] : m_currentTagList[e.RowIndex];

			switch (e.ColumnIndex)
			{
				// The ID is handed over as a string because GetSelectedRow and
				// tsbDeletePoints_Click cast Cells[0].Value to string.
				case 0: e.Value = tag.ID.ToString(); break;
				case 1: e.Value = tag.Name; break;
				case 2: e.Value = tag.Count; break;
			}
		}

		/// <summary>
		/// Получаем словарь вида Строковые номера выделенных позиций DataGriw, Имя первого столбца выделенных позиций (Корректное имя тега)
		/// </summary>
		/// <param name="dgv">контрол DataGrid View</param>
		/// <returns></returns>
		internal static Dictionary<int, string> GetSelectedRow(DataGridView dgv)
		{
			// Maps each selected row index to the ID text shown in its first column.
			var listIdTag = new Dictionary<int, string>();

			for (var i = 0; i < dgv.SelectedRows.Count; i++)
			{
				var cellValue = (string) dgv.SelectedRows[i].Cells[0].Value;

				listIdTag.Add(dgv.SelectedRows[i].Index, cellValue);
			}
			return listIdTag;
		}

		private void tsbDeleteTags_Click(object sender, EventArgs e)
		{
			try
			{
				if (dgvTags.SelectedRows.Count == 0)
					return;

				var result = MessageBox.Show(this,
											 Resources.DeleteTagQuestion,
											 Resources.WarningText,
											 MessageBoxButtons.YesNo,
											 MessageBoxIcon.Question);

				if (result == DialogResult.No)
					return;

                using (var process = new LongProcessUI2(Resources.DeleteTags,
					() =>
					{
						var listIdTag = GetSelectedRow(dgvTags);
						int currentNumber;

						// Rows are handled from the highest index down, so lower indexes still
						// point at the same tags. For example, with rows 2 and 5 selected, row 5's
						// tag is removed first and row 2 is still the tag the user picked. Rows
						// whose ID text does not parse are skipped.
						foreach (var keyValue in listIdTag.OrderByDescending(kv => kv.Key))
						{
							// если преобразовалось, то корректное имя метки, удаляем запись
							if (int.TryParse(keyValue.Value, out currentNumber))
							{
								m_storageEditor.DeleteTag(currentNumber, _timeout);
								var tag = ShownTags[keyValue.Key];
								m_currentTagList.Remove(tag);
								_filteredTagList.Remove(tag);
							}
						}
					}))
                    process.Execute();

				dgvTags.RowCount = ShownTags.Count;
			}
			catch (Exception exc)
			{
				// Some tags may already have been removed before the failure, so the row count is
				// resynced here too.
				dgvTags.RowCount = ShownTags.Count;
				Log.TraceException(DataBaseLog.Trace,
								   TraceEventType.Error,
								   new Exception(Resources.ErrorDelTags, exc),
								   this);
			}
		}

		private void tsbDeletePoints_Click(object sender, EventArgs e)
		{
			// With full-row selection the selected cells belong to the selected rows iterated
			// below. Only the stored points are deleted; the tag lists and grid are left as they
			// are.
			if (dgvTags.SelectedCells.Count == 0)
				return;

			var result = MessageBox.Show(this,
										 Resources.DeleteTagPointQuestion,
										 Resources.WarningText,
										 MessageBoxButtons.YesNo,
										 MessageBoxIcon.Question);

			if (result == DialogResult.No)
				return;

            using (var process = new LongProcessUI2(Resources.DeleteTagPoints,
				() =>
				{
					for (var i = 0; i < dgvTags.SelectedRows.Count; i++)
					{
						var id = Convert.ToInt32((string) dgvTags.SelectedRows[i].Cells[0].Value);
						m_storageEditor.DeletePoints(id, _timeout);
					}
				}))
                process.Execute();
		}

		private void tsbEditTag_Click(object sender, EventArgs e)
		{
			if (dgvTags.SelectedRows.Count == 0)
				return;

			// The form edits a copy, so cancelling leaves the cached tag unchanged.
			var tag = ShownTags[dgvTags.SelectedRows[0].Index];
			using (var tagEditForm = new TagEditForm(((StorageKeeper) lbKeepers.Items[lbKeepers.SelectedIndex]).ID,
													 new KeeperTag(tag),
													 m_storageEditor))
			{
				if (tagEditForm.ShowDialog(this) == DialogResult.OK)
				{
                    using (var process = new LongProcessUI2(Resources.ApplyTagChange,
						() => m_storageEditor.UpdateTag(tagEditForm.EditTag)))
                        process.Execute();

					// The tag is found by reference in the full list and replaced by row index in
					// the shown list. When no filter is active both are the same list, so the
					// second assignment writes the same slot again.
					m_currentTagList[m_currentTagList.IndexOf(tag)] = tagEditForm.EditTag;
					ShownTags[dgvTags.SelectedRows[0].Index] = tagEditForm.EditTag;

					dgvTags.Refresh();
				}
			}
		}

		private void tsbCreateStorage_Click(object sender, EventArgs e)
		{
            // The validator passed to the form rejects any name already used by a keeper.
            using (var nameEditForm = new NameEditForm(string.Empty, name => !m_storageEditor.KeeperNameExists(name)))
            {
                if (nameEditForm.ShowDialog(this) == DialogResult.OK)
                {
                    var uid = Guid.NewGuid();
                    var id = m_storageEditor.AddStorageKeeper(uid, nameEditForm.EnteredName);

                    lbKeepers.Items.Add(new StorageKeeper(id, nameEditForm.EnteredName, uid));
                    // An empty cache entry is added so that selecting the new keeper does not
                    // query for tags.
                    m_tags.Add(id, new List<KeeperTag>());
                }
            }
		}

		private void tsbEditStorage_Click(object sender, EventArgs e)
		{
			if (lbKeepers.SelectedIndex == -1)
				return;

            var tsi = ((StorageKeeper)lbKeepers.Items[lbKeepers.SelectedIndex]).Name;
            using (var nameEditForm = new NameEditForm(tsi, name => !m_storageEditor.KeeperNameExists(name)))
			{
				if (nameEditForm.ShowDialog(this) == DialogResult.OK)
				{
					var storageKeeper = (StorageKeeper)lbKeepers.Items[lbKeepers.SelectedIndex];
					storageKeeper.Name = nameEditForm.EnteredName;
					m_storageEditor.UpdateKeeper(storageKeeper);
					// The mutated keeper is assigned back to its slot so the list box redraws the
					// new name.
					lbKeepers.Items[lbKeepers.SelectedIndex] = storageKeeper;
				}
			}
		}

		private void tsbDeleteKeeperAndData_Click(object sender, EventArgs e)
		{
			if (lbKeepers.SelectedIndex < 0) return;

			var keeper = (StorageKeeper)lbKeepers.Items[lbKeepers.SelectedIndex];
			var result = MessageBox.Show(this, string.Format(Resources.DeleteKeeperAndDataQuestion, keeper.Name),
										 Resources.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (result == DialogResult.No)
				return;

			DeleteKeeper(true, keeper.ID);
		}

		
		private void tsbDeleteKeeper_Click(object sender, EventArgs e)
		{
			if (lbKeepers.SelectedIndex < 0) return;

			var keeper = (StorageKeeper)lbKeepers.Items[lbKeepers.SelectedIndex];
			var result = MessageBox.Show(this, string.Format(Resources.DeleteKeeperQuestion, keeper.Name),
										 Resources.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (result == DialogResult.No)
				return;

			DeleteKeeper(false, keeper.ID);
		}


		private void tsbCreateTag_Click(object sender, EventArgs e)
		{
			// Requires a selected keeper whose tags are loaded, because the new tag is appended to
			// that list.
			if (lbKeepers.SelectedIndex == -1 || m_currentTagList == null)
				return;

            var newTag = new KeeperTag { Name = Resources.NewTagName, Code = Resources.NewTagName };

            using (
				var tagEditForm = new TagEditForm(((StorageKeeper)lbKeepers.Items[lbKeepers.SelectedIndex]).ID, newTag, m_storageEditor))
			{
				if (tagEditForm.ShowDialog(this) == DialogResult.OK)
				{
					newTag = tagEditForm.EditTag;
					m_storageEditor.AddTag(((StorageKeeper)lbKeepers.Items[lbKeepers.SelectedIndex]).ID, newTag);
					m_currentTagList.Add(newTag);
					// Only one row is added, for the tag just appended at the end of
					// m_currentTagList.
					dgvTags.RowCount++;
					dgvTags.Refresh();
				}
			}
		}

		#endregion

		private void lbKeepers_KeyDown(object sender, KeyEventArgs e)
		{
			if (lbKeepers.SelectedIndex == -1) return;

			// F2 or Enter on a keeper opens the same rename dialog as the toolbar button.
			if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Return)
				tsbEditStorage_Click(null, null);
		}

		private void tsbSwitchFilter_Click(object sender, EventArgs e)
		{
			FilterTags();
		}

		private void tstbFilter_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter in the mask box applies the filter without clicking the button.
			if (e.KeyChar == '\r')
			{
				FilterTags();
			}
		}

		private void tsbTimeoutTextBox_Leave(object sender, EventArgs e)
		{
			var stringValue = tsbTimeoutTextBox.Text;
			int value;
			bool result = int.TryParse(stringValue, out value);

			//начальное значение должно быть целым числом больше 0, иначе задается значение по умолчанию
			if (result && value <= 0 || !result)
			{
				tsbTimeoutTextBox.Text = @"1";
				_timeout = 60;
				return;
			}

			_timeout = value * 60;
		}

		private void tstbFilter_Leave(object sender, EventArgs e)
		{
			var tffi = tstbFilter.Text.Trim();
			// Same empty-mask rule as FilterTags, applied when focus leaves the box.
			if (string.IsNullOrEmpty(tffi))
			{
				tstbFilter.Text = "*";
			}
		}
	}
}
