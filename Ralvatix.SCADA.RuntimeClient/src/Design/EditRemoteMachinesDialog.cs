/*
 * Lets the user maintain an ordered list of remote project connection settings in a read-only
 * grid, with add, edit, remove and move up or down. The grid never holds the settings themselves:
 * after each change UpdateListProjects rebuilds UserVisualizationHelper display rows from
 * m_listSettings and hands them to the binding source. Toolbar clicks are dispatched by
 * OnToolBarButton, and UpdateUI sets the edit, remove, up and down buttons from the current
 * selection. The list lives in a static field, so callers read the result through the static
 * ListSettings property.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows.Forms;

using Ralvatix.SCADA.RuntimeClient.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.SCADA.RuntimeClient.Design
{
    internal partial class EditRemoteMachinesDialog : Form
    {
        /// <summary>
        /// Topic key shared by the help provider set up in the constructor and by the Help button.
        /// </summary>
        private const string HelpTopicId = "Edit_list_net_project";
        /// <summary>
        /// Set while a move rebinds the grid, so SelectionChanged events raised by the rebind skip
        /// UpdateUI; the move calls UpdateUI itself once the new selection is set.
        /// </summary>
        private bool m_moveUpDown = false;
        /// <summary>
        /// Static, so it is shared across instances; the constructor replaces it with the caller's
        /// list, and each move replaces it again with a new list.
        /// </summary>
        public static List<ConnectionSettings> m_listSettings;

        #region ctor
        /// <summary>
        /// Keeps the caller's list by reference, so add and remove act on it directly; the binding
        /// source bound here is only filled in OnLoad.
        /// </summary>
        public EditRemoteMachinesDialog(List<ConnectionSettings> settings)
        {
            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            m_listSettings = settings;
            m_listDataGridView.DataSource = m_bindingSource;                  
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this exists when the constructor
        /// assigns it as the grid's data source.
        /// </summary>
        private readonly BindingSource m_bindingSource = new BindingSource();
        #endregion

        #region Event handlers
        /// <summary>
        /// Fills the grid before subscribing to SelectionChanged, so the first bind does not run
        /// UpdateUI; it then selects the first row and sets the buttons once.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            UpdateListProjects();
            m_listDataGridView.SelectionChanged += OnListViewSelectedIndexChanged;
            SelectFirstItem();
            UpdateUI();
        }

        private void OnListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_moveUpDown == false)
                UpdateUI();           
        }

        private void OnListDataGridViewDoubleClick(object sender, EventArgs e)
        {
            EditRemoteProject();
        }

        void UpdateUI()
        {
            if(m_listDataGridView.SelectedRows.Count > 0)
            {                
                m_editButton.Enabled = true;
                m_removeBarButton.Enabled = true;
            }
            else
            {
                m_editButton.Enabled = false;
                m_removeBarButton.Enabled = false;
            }

            // Up and down need their own checks because a selection on the first or last row
            // cannot move further.
            m_upButton.Enabled = UpButtonState();
            m_downButton.Enabled = DownButtonState();            
        }


        //Проверка нужно ли отключать кнопку DOWN.
        private bool DownButtonState()
        {
           // Compares the last selected row with the grid's last row; with 3 rows and row 2
           // selected, 2 >= 2 gives false. With nothing selected it falls through to false.
           if(m_listDataGridView.SelectedRows.Count > 0)           
            {
                int indexLastSevable = m_listDataGridView.Rows[m_listDataGridView.Rows.Count - 1].Index;
                int indexActive = m_listDataGridView.SelectedRows[m_listDataGridView.SelectedRows.Count - 1].Index;                
                
                if (indexActive >= indexLastSevable)
                    return false;                 
            }

            if (m_listDataGridView.SelectedRows.Count > 0)
                return true;            

            return false;
        }


        //Проверка нужно ли отключать кнопку UP.
        private bool UpButtonState()
        {
            // Any selected row at index 0 disables Up; otherwise Up is enabled only when something
            // is selected.
            for (int i = 0; i < m_listDataGridView.SelectedRows.Count; i++)
            {
                if (m_listDataGridView.SelectedRows[i].Index <= 0)
                    return false;                    
            }

            if(m_listDataGridView.SelectedRows.Count > 0)
                return true;       

            return false;
        }

        private void SelectFirstItem()
        {
            if(m_listDataGridView.Rows.Count > 0)
                m_listDataGridView.Rows[0].Selected = true;
        }

        private void OnHelpButton(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        private void OnToolBarButton(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are told apart by reference; the separators match no branch and do nothing.
            if (e.Button == m_addButton)
            {
                AddRemoteProject();
            }
            else if (e.Button == m_editButton)
            {
                EditRemoteProject();
            }
            else if (e.Button == m_removeBarButton)
            {
                RemoveSelectedRemoteProjects();
            }
            else if (e.Button == m_upButton)
            {
                MoveRemoteProjectUp();
            }
            else if (e.Button == m_downButton)
            {
                MoveRemoteProjectDown();
            }
        }
        #endregion

        #region Add edit remove list sectings
        private void AddRemoteProject()
        {
            // Appends the child dialog's settings to the end of the list only on OK, then rebuilds
            // the grid rows.
            using (EditRemoteMachineDialog dlg = new EditRemoteMachineDialog())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    m_listSettings.Add(dlg.Settings);
                    UpdateListProjects();
                }
            }
        }

        private void EditRemoteProject()
        {
            if (m_listDataGridView.SelectedRows.Count > 0)
            {
                // Grid rows map onto m_listSettings by index, since each rebuild makes one row per
                // entry in list order. On OK only the grid is rebuilt; the list is not touched
                // here.
                int index = m_listDataGridView.SelectedRows[0].Index;
                using (EditRemoteMachineDialog dlg = new EditRemoteMachineDialog(m_listSettings[index], index))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        UpdateListProjects();
                    }
                }
            }
        }

        private void RemoveSelectedRemoteProjects()
        {
            if (MessageBox.Show(Strings.RemoveSelectedProjectsQuestion, HostConfiguration.Instance.Name,MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
            {                
                // Walks the selection from its end, removing each entry from the list and its row
                // from the grid by the row's index; nothing is removed unless the user answered
                // Yes.
                for (int i = m_listDataGridView.SelectedRows.Count-1; i >= 0 ; i--)
                {
                    m_listSettings.RemoveAt(m_listDataGridView.SelectedRows[i].Index);
                    m_listDataGridView.Rows.RemoveAt(m_listDataGridView.SelectedRows[i].Index);
                }
            }
        }

       
        /// <summary>
        /// Rebuilds the order in an array the size of the list: each selected entry goes one slot
        /// above its row, then unselected entries fill the free slots in grid order. Example: [A,
        /// B, C] with B selected puts B in slot 0; A, starting at slot 0, takes the first free slot
        /// 1; C takes slot 2, giving [B, A, C] with row 0 selected afterwards.
        /// </summary>
        private void MoveRemoteProjectUp()
        {
            m_moveUpDown = true;
            var listSettingsEqual = new ConnectionSettings[m_listSettings.Count];
            int finishIndex = 0;            

            for (int i = 0; i < m_listDataGridView.SelectedRows.Count; i++)
            {               
                DataGridViewRow row = m_listDataGridView.SelectedRows[i];
                var conSettings = m_listSettings[row.Index];
                listSettingsEqual[row.Index - 1] = conSettings;
                finishIndex = row.Index - 1;                
            }

            for (int i = 0; i < m_listDataGridView.Rows.Count; i++)
            {
                DataGridViewRow row = m_listDataGridView.Rows[i];
                var conSettings = m_listSettings[row.Index];
              
                if (!row.Selected)
                    InsertItemUp(listSettingsEqual, conSettings, i);                
            }

            // Replaces the list object, so the list passed to the constructor no longer follows
            // the order; ListSettings returns this new one.
            m_listSettings = new List<ConnectionSettings>(listSettingsEqual);
            
            UpdateListProjects();
            // finishIndex holds the new slot of the last selected row handled.
            m_listDataGridView.Rows[finishIndex].Selected = true;
            m_moveUpDown = false;            
            UpdateUI();
        }

        /// <summary>
        /// Puts the item in the first empty slot at or after index; if no slot is empty the item is
        /// not placed.
        /// </summary>
        private static void InsertItemUp(ConnectionSettings[] list, ConnectionSettings item, int index)
        {
            for (int i = index; i < list.Length; i++)
            {
                if (list[i] == null)
                {
                    list[i] = item;
                    return;
                }
            }          
        }

        /// <summary>
        /// Mirror of MoveRemoteProjectUp: selected entries go one slot below their row, and
        /// unselected ones search downward for a free slot. Example: [A, B, C] with B selected puts
        /// B in slot 2; A takes slot 0; C finds slot 2 taken and takes slot 1, giving [A, C, B].
        /// </summary>
        private void MoveRemoteProjectDown()
        {
            m_moveUpDown = true;
            var listSettingsEqual = new ConnectionSettings[m_listSettings.Count];
            int finishIndex = 0;

            for (int i = 0; i < m_listDataGridView.SelectedRows.Count; i++)
            {                
                DataGridViewRow row = m_listDataGridView.SelectedRows[i];
                var conSettings = m_listSettings[row.Index];
                listSettingsEqual[row.Index+1] = conSettings;
                finishIndex = row.Index+1;
            }

            for (int i = 0; i < m_listDataGridView.Rows.Count; i++)
            {
                DataGridViewRow row = m_listDataGridView.Rows[i];               
                var conSettings = m_listSettings[row.Index];

                if (!row.Selected)
                    InsertItemDown(listSettingsEqual, conSettings, i);
            }

            m_listSettings = new List<ConnectionSettings>(listSettingsEqual);

            UpdateListProjects();
            m_listDataGridView.Rows[finishIndex].Selected = true;
            m_moveUpDown = false;                     
            UpdateUI();
        }

        /// <summary>
        /// Searches from index down to 0 for the first empty slot; if none is empty the item is not
        /// placed.
        /// </summary>
        private static void InsertItemDown(ConnectionSettings[] list, ConnectionSettings item, int index)
        {
            for (int i = index; i >= 0; i--)
            {
                if (list[i] == null)
                {
                    list[i] = item;
                    return;
                }
            }
        }


        /// <summary>
        /// Builds fresh display rows on every call; the UseReservation column shows the text from
        /// LBooleanConverter.ToString rather than the bool value.
        /// </summary>
        private void UpdateListProjects()
        {
            var userVisualizationHelper = new List<UserVisualizationHelper>();

            foreach (var setting in m_listSettings)
            {
                var visuHelper = new UserVisualizationHelper(setting.ProjectName, setting.Address, LBooleanConverter.ToString(setting.UseReservation), setting.ReservedAddress);
                userVisualizationHelper.Add(visuHelper);
            }
                        
            m_bindingSource.DataSource = userVisualizationHelper;            
            
        }
        #endregion

        #region UI Interaction
        
        /// <summary>
        /// With the toolbar focused, Return is reported as unhandled, so the base class does not
        /// treat it as a click on the OK accept button that closes the dialog.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if(m_toolBar.Focused && keyData == Keys.Return)
            {
                return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        #endregion

        #region Public interface
        /// <summary>
        /// Read after the dialog closes; after any move it is a different list object from the one
        /// passed in.
        /// </summary>
        public static List<ConnectionSettings> ListSettings
        {
            get
            {
                return (m_listSettings);
            }
        }
        #endregion
    }


    /// <summary>
    /// Display row for the grid; its property names match the columns' DataPropertyName values,
    /// which is how the binding fills each column.
    /// </summary>
    public class UserVisualizationHelper
    {
        public UserVisualizationHelper(string name, string address, string useReservation, string reservedAddress)
        {
            ProjectName = name;
            Address = address;
            UseReservation = useReservation;
            ReservedAddress = reservedAddress;
        }
                                                  
        public string ProjectName { get; set; }

        public string Address { get; set; }

        public string UseReservation { get; set; }

        public string ReservedAddress { get; set; }
    }
}
