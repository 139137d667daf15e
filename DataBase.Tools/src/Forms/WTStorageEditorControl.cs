/*
 * Connects to a storage database, lists its keepers by Guid, shows each keeper's tags in a grid,
 * and deletes chosen tags or their points. A connect runs the wizard, the connection test, the
 * choice of editor by DMS name and CheckDB, then loads the map from keeper Guid to the int key
 * that later storage calls take. Picking a keeper loads its tags once into _loadedKeeper. The
 * virtual-mode grid reads cells from that cache through _selectedKeeper, so the cache, the
 * selected Guid and the grid's RowCount must agree. ClearKeepersData resets the list box, grid and
 * both dictionaries on reconnect and disconnect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DataBase.Tools.WT;
using DataBase.Tools.WT.MSSQL;
using Ralvatix.TDS.Tools.DataKeeper;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools;

namespace DataBase.Tools.Forms
{
    public partial class WTStorageEditorControl : UserControl
    {
        /// <summary>
        /// True only after a connect that found at least one keeper; the next connect uses it to
        /// decide whether old data must be cleared first.
        /// </summary>
        private bool _isConnectToStorage;
        /// <summary>
        /// Tag lists cached per keeper Guid, filled on first selection. Row i of the grid is
        /// element i of the list for _selectedKeeper.
        /// </summary>
        private readonly Dictionary<Guid, List<KeeperTag>> _loadedKeeper;
        /// <summary>
        /// Maps each Guid shown in the list box to the int key passed to GetStorageTag,
        /// GetKeeperOptions and SetKeeperOptions; replaced on every connect.
        /// </summary>
        private Dictionary<Guid, int> _keeperList;
        /// <summary>
        /// Replaced only after both the connection test and CheckDB pass, so a failed connect
        /// leaves the previous editor in use.
        /// </summary>
        private IWTStorageEditor _storageEditor;
        private Guid _selectedKeeper;

        public WTStorageEditorControl()
        {
            InitializeComponent();
            _loadedKeeper = new Dictionary<Guid, List<KeeperTag>>();
            _isConnectToStorage = false;
        }

        #region Обработка основных событий

        //Обработка событий кнопки "Подключиться"
        private void connectToolStripButton_Click(object sender, EventArgs e)
        {
            var connectWizard = new ConnectionStringWizard(String.Empty, String.Empty, _supportDMS);
            // A cancelled wizard returns before any state changes.
            if (connectWizard.Show() != DialogResult.OK) return;
            using (var connectionTest = new ConnectionTest(connectWizard.ConnectionString, connectWizard.DMSName))
            if (connectionTest.StartTestConnection() == DialogResult.No)
            {
                MessageBox.Show(this, Strings.ConnectionError, Strings.Error, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            IWTStorageEditor storageEditor;
            // Only "MSSQL" has an editor here; any other chosen name throws, even though the
            // connection test already passed.
            switch (connectWizard.DMSName)
            {
                case "MSSQL":
                    storageEditor = new MSSQLWTStorageEditor();
                    break;
                default:
                    throw new Exception(String.Format("Not supported DMS: {0}", connectWizard.DMSName));
            }
            storageEditor.ConnectionString = connectWizard.ConnectionString;
            if(!storageEditor.CheckDB())
            {
                MessageBox.Show(this, Strings.CheckError, Strings.Error, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error); 
                return;
            }
            _storageEditor = storageEditor;
            //Очищаем список и таблицу
            if (_isConnectToStorage)
            {
                ClearKeepersData();
            }
            using (var wtLongProcess = new LongProcessUI2(Strings.LoadKeeperList,
                delegate
                    {
                        _keeperList = _storageEditor.GetStorageKeeper();
                    }))
            {
                wtLongProcess.Execute();
            }
            // This check relies on the delegate having set _keeperList by the time Execute
            // returns. An empty storage disables the buttons, but _storageEditor already points at
            // the new database.
            if (_keeperList.Count == 0)
            {
                MessageBox.Show(this, Strings.EmptyStorageError, Strings.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                SetButtonsEnable(false);
                _isConnectToStorage = false;
                return;
            }
            foreach (Guid objectID in _keeperList.Keys)
            {
                keeperListBox.Items.Add(objectID);
            }
            // Moving the selection from -1 to 0 raises SelectedIndexChanged, which loads and shows
            // the first keeper's tags.
            keeperListBox.SelectedIndex = 0;
            SetButtonsEnable(true);
            _isConnectToStorage = true;
        }

        //Обработка событий кнопки "Отключиться"
        private void disconnectToolStripButton_Click(object sender, EventArgs e)
        {
            ClearKeepersData();
            SetButtonsEnable(false);
            _isConnectToStorage = false;
        }

        //Обработка событий кнопки "Описание хранилища"
        private void keeperInfoToolStripButton_Click(object sender, EventArgs e)
        {
            WTStorageInfo storageInfo = new WTStorageInfo();
            using (var wtLongProcess = new LongProcessUI2(Strings.LoadStorageInfo,
                delegate
                    {
                        storageInfo = _storageEditor.GetStorageInfo();
                    }))
            {
                wtLongProcess.Execute();
            }
            // The StorageInfo format gets the newline as its first argument, then the keeper, tag,
            // attribute and point counts, then the Yes text for Archive mode and the No text for
            // any other mode.
            MessageBox.Show(this, String.Format(Strings.StorageInfo, Environment.NewLine,
                storageInfo.KeeperCount, storageInfo.TagCount, storageInfo.AttributeCount, storageInfo.PointCount,
                storageInfo.WorkMode == KeeperWorkMode.Archive ? Strings.YesText : Strings.NoText),
                Strings.StorageInfoText, MessageBoxButtons.OK);
        }
        #endregion
        #region Обработка событий отображения данных

        /// <summary>
        /// In virtual mode the grid keeps no values and asks for each shown cell: column 0 is Name,
        /// 1 is Code and 2 is AttributesCount. RowCount equals the list's Count, so with 3 tags
        /// RowIndex runs only from 0 to 2.
        /// </summary>
        private void tagDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            switch (e.ColumnIndex)
            {
                case 0:
                    e.Value = _loadedKeeper[_selectedKeeper][e.RowIndex].Name;
                    break;
                case 1:
                    e.Value = _loadedKeeper[_selectedKeeper][e.RowIndex].Code;
                    break;
                case 2:
                    e.Value = _loadedKeeper[_selectedKeeper][e.RowIndex].AttributesCount;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("e", "ColumnIndex > 2");
            }
        }

        //Отображение списка тэгов для указанного KeeperID.
        //Если список уже загружался, то берем его сразу, если нет - загружаем и сохраняем.
        private void keeperListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items.Clear in ClearKeepersData sets SelectedIndex to -1 and raises this event, so
            // the handler returns here.
            if (keeperListBox.SelectedIndex < 0) return;
            _selectedKeeper = (Guid) keeperListBox.SelectedItem;
            // Tags load only on a keeper's first selection. Later selections reuse the cache, so
            // changes made elsewhere are seen only after a reconnect.
            if (!_loadedKeeper.ContainsKey(_selectedKeeper))
            {
                using (var wtLongProcess = new LongProcessUI2(Strings.LoadTagList,
                    delegate
                        {
                            _loadedKeeper.Add(_selectedKeeper,
                                              _storageEditor.GetStorageTag(_keeperList[_selectedKeeper]));
                        }))
                {
                    wtLongProcess.Execute();
                }
            }
            // Refresh repaints the grid so every cell is asked for again from the newly selected
            // list.
            if (_loadedKeeper[_selectedKeeper].Count > 0)
            {
                noTagLabel.Visible = false;
                tagDataGridView.Enabled = true;
                tagDataGridView.RowCount = _loadedKeeper[_selectedKeeper].Count;
                tagDataGridView.Refresh();
            }
            else
            {
                // A zero row count stops the grid from asking for cells of an empty list.
                tagDataGridView.RowCount = 0;
                noTagLabel.Visible = true;
                tagDataGridView.Enabled = false;
            }
        }

        #endregion
        #region Обработка событий кнопок

        //Обновление доступности кнопок при смене выделения в таблице тегов
        private void tagDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // One flag drives all six edit and delete controls, both on the toolbar and in the
            // context menu.
            bool status = tagDataGridView.SelectedRows.Count > 0;
            editTagToolStripButton.Enabled = status;
            editTagToolStripMenuItem.Enabled = status;
            deleteTagTroolStripButton.Enabled = status;
            deleteTagToolStripMenuItem.Enabled = status;
            deletePointToolStripButton.Enabled = status;
            deletePointToolStripMenuItem.Enabled = status;
        }

        //Обработка событий кнопки "Удалить теги"
        private void deleteTagTroolStripButton_Click(object sender, EventArgs e)
        {
            // Selected rows are read before RowCount is set to 0, which removes the rows and with
            // them the selection. The objects are kept for removal from the cache and the IDs for
            // the storage call.
            var toDeleteList = new List<KeeperTag>();
            var toDeleteID = new List<int>();
            for (int i = 0; i < tagDataGridView.SelectedRows.Count; i++)
            {
                toDeleteList.Add(_loadedKeeper[_selectedKeeper][tagDataGridView.SelectedRows[i].Index]);
                toDeleteID.Add(_loadedKeeper[_selectedKeeper][tagDataGridView.SelectedRows[i].Index].ID);
            }           
            // The grid is emptied before the cached list shrinks, so virtual mode never asks for
            // an index past its new end.
            tagDataGridView.RowCount = 0;
            using (var wtLongProcess = new LongProcessUI2(Strings.DeleteTags,
                delegate
                    {
                        _storageEditor.DeleteTags(toDeleteID);
                        for (int i = 0; i < toDeleteList.Count; i++)
                        {
                            // Remove finds each entry through KeeperTag's equality; the cache is
                            // changed only after DeleteTags has returned.
                            _loadedKeeper[_selectedKeeper].Remove(toDeleteList[i]);
                        }
                    }
                ))
            {
                wtLongProcess.Execute();
            }
            if (_loadedKeeper[_selectedKeeper].Count > 0)
            {
                noTagLabel.Visible = false;
                tagDataGridView.Enabled = true;
                tagDataGridView.RowCount = _loadedKeeper[_selectedKeeper].Count;
                tagDataGridView.Refresh();
            }
            else
            {
                // RowCount stays at the 0 set before the deletion.
                noTagLabel.Visible = true;
                tagDataGridView.Enabled = false;
            }
        }

        //Обработка событий кнопки "Удалить точки"
        private void deletePointToolStripButton_Click(object sender, EventArgs e)
        {
            // Only points are deleted: the tags stay in the grid and cache, and their shown
            // AttributesCount is not reloaded.
            var toDeleteID = new List<int>();
            for (int i = 0; i < tagDataGridView.SelectedRows.Count; i++)
            {
                toDeleteID.Add(_loadedKeeper[_selectedKeeper][tagDataGridView.SelectedRows[i].Index].ID);
            }
            using (var wtLongProcess = new LongProcessUI2(Strings.DeletePoints,
                delegate
                    {
                        _storageEditor.DeleteAllPoint(toDeleteID);
                    }))
            {
                wtLongProcess.Execute();
            }
        }

        //Обработка событий кнопки "Параметры"
        private void keeperOptionsToolStripButton_Click(object sender, EventArgs e)
        {
            // Options are read without a long-process wrapper and written back only when the
            // dialog returns Yes.
            var options = _storageEditor.GetKeeperOptions(_keeperList[_selectedKeeper]);
            using (KeeperOptionsForm optionsForm = new KeeperOptionsForm(options))
            {
                if (optionsForm.ShowDialog(this) == DialogResult.Yes)
                {
                    _storageEditor.SetKeeperOptions(_keeperList[_selectedKeeper], optionsForm.GetOptions());
                }
            }
        }

        #endregion
        #region Обработка вспомогательных событий

        //Очищение списка и таблицы хранилища
        private void ClearKeepersData()
        {
            // Clearing the items first lets the guard in keeperListBox_SelectedIndexChanged skip
            // the event before the dictionaries are emptied. _keeperList is cleared in place, not
            // replaced.
            keeperListBox.Items.Clear();
            tagDataGridView.RowCount = 0;
            _keeperList.Clear();
            _loadedKeeper.Clear();
        }

        //Установка статуса для кнопок "Отключиться" и "Описание".
        private void SetButtonsEnable(bool newStatus)
        {
            // Toggles the disconnect, info, options, edit and delete buttons together and shows
            // the no-storage label only when they are off.
            disconnectToolStripButton.Enabled = newStatus;
            keeperInfoToolStripButton.Enabled = newStatus;
            keeperOptionsToolStripButton.Enabled = newStatus;
            editTagToolStripButton.Enabled = newStatus;
            deleteTagTroolStripButton.Enabled = newStatus;
            deletePointToolStripButton.Enabled = newStatus;
            noConnectedStorageLabel.Visible = !newStatus;
        }
        #endregion

        /// <summary>
        /// Passed to the connection wizard; the switch in connectToolStripButton_Click builds an
        /// editor only for "MSSQL".
        /// </summary>
        private readonly string[] _supportDMS = new[] { "MSSQL", "ORACLE" };
    }
}
