/*
 * Runs a modal dialog that edits two reference lists: assembly files and, when web support is on,
 * web services keyed by GUID. The caller fills Assemblies and WebServices, sets WebSupport and
 * WebOwnerName, and shows the form; after OK it reads both properties back. Assemblies are added
 * from a GAC picker, a file browser or the clipboard through the context menu. Services are added
 * from a picker that offers the known set given to the constructor minus those already listed. The
 * two list views hold all the state, and toolbar and menu enabling is recomputed from their
 * selection and contents.
 */
using Ralvatix.Tools.SystemComponents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Dialogs
{
	/// <summary>
	/// Both list views use List view with MultiSelect off, so each has at most one selected row,
	/// and handlers that read SelectedItems[0] depend on that.
	/// </summary>
	internal class ReferencesForm : Form
	{
		/// <summary>
		/// The help provider and the help button share this id, so F1 and the button open the same
		/// topic.
		/// </summary>
		private const string HelpTopicId = "EditReferenceWindow";

		/// <summary>
		/// The known services, mapping each GUID to its current name; it is used to flag listed
		/// services in red and to work out which services can still be added.
		/// </summary>
		private readonly IDictionary<Guid, string> m_allWebServices;

		/// <summary>
		/// These three items are built in InitContextMenu rather than the designer, so they stay
		/// null until the constructor has called it.
		/// </summary>
		private MenuItem m_cutItem;

		private MenuItem m_copyItem;

		private MenuItem m_pasteItem;

		private IContainer components;

		private Button m_btnCancel;

		private Button m_btnOK;

		private ListView m_assembliesListView;

		private ColumnHeader columnHeader;

		private HelpProvider helpProvider1;

		private SplitContainer m_splitContainer;

		private GroupBox m_groupBoxAssembly;

		private GroupBox m_groupBoxServices;

		private ToolStrip m_toolStripWeb;

		private ToolStripButton m_toolStripButtonAddWeb;

		private ToolStripButton m_toolStripButtonDeleteWeb;

		private ListView m_webListView;

		private ColumnHeader columnHeader1;

		private ToolStrip m_toolStripAssembly;

		private ToolStripButton m_toolStripButtonAddGACAssembly;

		private ToolStripButton m_toolStripButtonBrowserAssembly;

		private ToolStripButton m_toolStripButtonDeleteAssembly;

		private Button helpButton;

		/// <summary>
		/// Created at field initialisation, so it exists before the constructor fills it in
		/// InitContextMenu.
		/// </summary>
		private ContextMenu m_contextMenu = new ContextMenu();

		/// <summary>
		/// Read only in OnLoad, where false collapses the services panel.
		/// </summary>
		public bool WebSupport { get; set; }

		/// <summary>
		/// Passed unchanged to the service picker opened from the web toolbar.
		/// </summary>
		public string WebOwnerName { get; set; }

		public string[] Assemblies
		{
			get
			{
				// The getter returns the Tags in row order, not the displayed file names; an empty
				// list gives an empty array.
				var result = new string[m_assembliesListView.Items.Count];
				for (int i = 0; i < m_assembliesListView.Items.Count; i++)
					result[i] = (string)m_assembliesListView.Items[i].Tag;
				return result;
			}
			set
			{
				// Each new row shows only the file name, while its Tag keeps the combined path.
				ListViewItem[] items;
				if (value != null)
				{
					items = new ListViewItem[value.Length];
					// The setter appends to the list and never clears it; null adds nothing. Each
					// Tag is the name combined with the GAC path, so a relative name like
					// "Foo.dll" comes back from the getter as the full path under the GAC. A
					// rooted path is kept as is, because Path.Combine returns the second part
					// unchanged when it is rooted.
					for (int i = 0; i < value.Length; i++)
						items[i] = new ListViewItem(Path.GetFileName(value[i])) { Tag = Path.Combine(AssemblyCache.GetGACPath()
				  , value[i]) };
                }
                else
                    items = new ListViewItem[0];

                m_assembliesListView.Items.AddRange(items);
            }
        }

        /// <summary>
        /// Each get builds a new dictionary from the rows, so callers get a snapshot that later
        /// edits do not change.
        /// </summary>
        public IDictionary<Guid, string> WebServices  
        {
            get
            {
                // Tags hold GUIDs in "B" form, for example "{…}", which the Guid constructor
                // parses back. Add throws if two items carry the same GUID; the add button offers
                // only services that are not listed yet.
                Dictionary<Guid, string> result = new Dictionary<Guid, string>(m_webListView.Items.Count);
                for (int i = 0; i < m_webListView.Items.Count; i++)
                    result.Add(new Guid(m_webListView.Items[i].Tag.ToString()), m_webListView.Items[i].Text);

                return result;
            }
            set
            {
                // This appends to the current list and does not replace it.
                AddWebServices(value);
            }
        }

        /// <summary>
        /// allServices is the full set of services the user may reference; it decides both what the
        /// add picker offers and which listed services are flagged.
        /// </summary>
        public ReferencesForm(IDictionary<Guid, string> allServices)
        {
            // OnLoad and the web toolbar read this dictionary without a null check, so it is
            // rejected here.
            Constraints.CheckNotNull(allServices, "allServices");

            m_allWebServices = allServices;

            // This must come first, since every control touched below, the help provider included,
            // is created here.
            InitializeComponent();

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            // The image list is shared by both toolbars: index 0 is the plain reference icon, 1 is
            // add and 2 is delete.
            ImageList imageList = new ImageList();
            // The order of these three Add calls fixes the indices 0, 1 and 2 used by both
            // toolbars below.
            imageList.Images.Add(LR.GetIcon("reference.ico"));
            imageList.Images.Add(LR.GetIcon("reference_add.ico"));
            imageList.Images.Add(LR.GetIcon("reference_del.ico"));

            m_toolStripAssembly.ImageList = imageList;
            m_toolStripButtonAddGACAssembly.ImageIndex = 0;
            m_toolStripButtonBrowserAssembly.ImageIndex = 1;
            m_toolStripButtonDeleteAssembly.ImageIndex = 2;
            
            m_toolStripWeb.ImageList = imageList;
            m_toolStripButtonAddWeb.ImageIndex = 1;
            m_toolStripButtonDeleteWeb.ImageIndex = 2;

            // The two minimums are set before MinimumSize, because the height computed below reads
            // them back.
            m_splitContainer.Panel1MinSize = 80;
            m_splitContainer.Panel2MinSize = 80;
            // The minimum height is the two panel minimums plus 100, so 80 + 80 + 100 = 260.
            m_splitContainer.MinimumSize = new Size(m_splitContainer.MinimumSize.Width
                                                    , m_splitContainer.Panel1MinSize + m_splitContainer.Panel2MinSize + 100);

            // The menu is built last, once m_assembliesListView exists to receive it.
            InitContextMenu();
        }
        /// <summary>
        /// Items start disabled; ContextMenu_Popup works out their real state each time the menu
        /// opens.
        /// </summary>
        private void InitContextMenu()
        {
            m_cutItem = new MenuItem(Strings.Cut);
            m_copyItem = new MenuItem(Strings.Copy);
            m_pasteItem = new MenuItem(Strings.Paste);

            m_contextMenu.MenuItems.Add(m_cutItem);
            m_contextMenu.MenuItems.Add(m_copyItem);
            m_contextMenu.MenuItems.Add(m_pasteItem);
               
            m_cutItem.Click   += CutItem_Click;
            m_copyItem.Click  += CopyItem_Click;
            m_pasteItem.Click += PasteItem_Click;

            // The menu is attached to the assemblies list only, so the web list has no cut, copy
            // or paste.
            m_assembliesListView.ContextMenu = m_contextMenu;

            m_cutItem.Enabled = false;
            m_copyItem.Enabled = false;
            m_pasteItem.Enabled = false;

            m_contextMenu.Popup += ContextMenu_Popup;
        }
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // The state is rebuilt on every popup, so it follows the current selection and
            // whatever the clipboard holds now.
            m_cutItem.Enabled = false;
            m_copyItem.Enabled = false;
            m_pasteItem.Enabled = false;

            // Cut and copy need a selected row; the item count check alone would not show that one
            // is selected.
            if (m_assembliesListView.Items.Count > 0 && m_assembliesListView.SelectedItems.Count > 0)
            {
                m_cutItem.Enabled = true;
                m_copyItem.Enabled = true;
            }

            // Paste is offered only when the clipboard holds an assembly entry whose name is not
            // already listed.
            m_pasteItem.Enabled = CanAssemblyPaste();
        }
        /// <summary>
        /// Returns true only when the clipboard holds a non-null AssemblyClipbordInfo whose name is
        /// not listed. For example, a clipboard entry named "A.dll" gives false while a row shows
        /// "A.dll", and true once that row is removed.
        /// </summary>
        private bool CanAssemblyPaste()
        {
            IDataObject iData;
            // GetDataObject throws ExternalException while another process holds the clipboard;
            // this is treated as nothing to paste.
            try
            {
                iData = Clipboard.GetDataObject();
            }
            catch (ExternalException)
            {  
                // ”Как правило, во время копирования или вырезания не удается открыть буфер обмена".
                return false;
            }

            // Any other clipboard content, such as plain text, is rejected before GetData is
            // tried.
            if (iData == null || !IsFormatSupported(iData))
                return false;

            Type type = typeof(AssemblyClipbordInfo);
            if (iData != null)
            {
                AssemblyClipbordInfo f = (AssemblyClipbordInfo)iData.GetData(type);
                // Names are compared by display text, which is the file name. Two assemblies with
                // the same file name in different folders cannot both get in through paste.
                bool isAssembly = f == null || IsAssemblyByName(f.Name);
                if (isAssembly)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// The check is by the AssemblyClipbordInfo type, which is what CopyItem_Click places on
        /// the clipboard.
        /// </summary>
        private bool IsFormatSupported(IDataObject data)
        {
            bool isSupported = data.GetDataPresent(typeof(AssemblyClipbordInfo));
            return isSupported;

        }
        /// <summary>
        /// Adds the clipboard assembly as a new row and selects it, which raises
        /// ItemSelectionChanged and enables the delete button.
        /// </summary>
        private void PasteItem_Click(object sender, EventArgs e)
        {
            try
            {
                IDataObject iData = Clipboard.GetDataObject();

                if (iData != null && IsFormatSupported(iData))
                {

                    Type type = typeof(AssemblyClipbordInfo);
                    AssemblyClipbordInfo f = (AssemblyClipbordInfo)iData.GetData(type);
                    if (f != null)
                    {
                        string name = f.Name;
                        // The path from the clipboard becomes the Tag as it is, with no GAC path
                        // combined as the Assemblies setter does.
                        string path = f.Path;

                        // The clipboard is read afresh here, so the duplicate check is repeated.
                        bool isAssembly = IsAssemblyByName(name);
                        if (!isAssembly)
                        {
                            ListViewItem itemAssembly = m_assembliesListView.Items.Add(new ListViewItem(name) { Tag = path });
                            itemAssembly.Selected = true;
                        }
                    }
                }
            }
            catch (ExternalException)
            {
                // ”Как правило, во время копирования или вырезания не удается открыть буфер обмена".
            }
        }
        /// <summary>
        /// This is an exact, case-sensitive match on the displayed name.
        /// </summary>
        private bool IsAssemblyByName(string name)
        {
            // Every row is scanned; an empty list gives false.
            bool isAssembly = false;

            foreach (ListViewItem it in m_assembliesListView.Items)
            {
                if (it.Text == name)
                {
                    isAssembly = true;
                }
            }
            return isAssembly;
        }
        /// <summary>
        /// Puts the selected row's file name and full path on the clipboard as one
        /// AssemblyClipbordInfo, the type that paste reads back.
        /// </summary>
        private void CopyItem_Click(object sender, EventArgs e)
        {
            if (m_assembliesListView.Items.Count > 0 && m_assembliesListView.SelectedItems.Count > 0)
            {
                // MultiSelect is off, so index 0 is the only selected item.
                ListViewItem item = m_assembliesListView.SelectedItems[0];
                string name = item.Text;
                string path = (string)item.Tag;

                AssemblyClipbordInfo finfo = new AssemblyClipbordInfo(path, name);

                // SetDataObject without the copy flag keeps the data only while this application
                // runs.
                Clipboard.Clear();
                DataObject data = new DataObject(finfo);
                Clipboard.SetDataObject(data);
            }
        }
         /// <summary>
         /// Removes the single selected row; with nothing selected it does nothing.
         /// </summary>
         void CutItem_Click(object sender, EventArgs e)
        {
            if (m_assembliesListView.Items.Count > 0 && m_assembliesListView.SelectedItems.Count > 0)
            {
                 ListViewItem item = m_assembliesListView.SelectedItems[0];
                 m_assembliesListView.Items.Remove(item);
            }
        }
        /// <summary>
        /// Sets the panel and button state from the values filled in before showing, then calls
        /// base.OnLoad, which raises Load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // This is applied at load time, so WebSupport must be set before the form is shown.
            m_splitContainer.Panel2Collapsed = !WebSupport;
            m_toolStripButtonDeleteAssembly.Enabled = m_assembliesListView.SelectedItems.Count > 0;
            m_toolStripButtonDeleteWeb.Enabled = m_webListView.SelectedItems.Count > 0;
            // Add is enabled only while at least one known service is not yet referenced.
            m_toolStripButtonAddWeb.Enabled = m_allWebServices.Keys.Except(WebServices.Keys).Count() > 0;

            base.OnLoad(e);
        }
        /// <summary>
        /// Adds a full path as a row unless the same path string is already a Tag, and in both
        /// cases selects the row. For example, with "C:\x\A.dll" listed, adding it again selects
        /// that row, but adding "D:\y\A.dll" adds a second row also shown as "A.dll".
        /// </summary>
        private void AddAssembly(string name)
        {
            List<string> list = new List<string>(m_assembliesListView.Items.Count);
            // Tags hold full paths, and this list keeps the order of Items, so the index found
            // below points at the matching row. Matching is by exact path string, not by file name
            // as paste does.
            list.AddRange(m_assembliesListView.Items.Cast<ListViewItem>().Select(_item => (string)_item.Tag));

            int index = list.IndexOf(name);
            if (index < 0)
            {
                // The row shows only the file name; the Tag keeps the full path.
                ListViewItem item = m_assembliesListView.Items.Add(new ListViewItem(Path.GetFileName(name)) { Tag = name });
                item.Selected = true;
            }
            else
                m_assembliesListView.Items[index].Selected = true;
        }
        /// <summary>
        /// Appends one row per entry, with the name as text and the GUID as Tag, then selects the
        /// last row. Null adds nothing, but the last existing row is still selected.
        /// </summary>
        private void AddWebServices(IDictionary<Guid, string> addWebServices)
        {
            IList<ListViewItem> items;

            if (addWebServices != null)
            {
                // Count() here is the LINQ extension over the pairs; it only sizes the list.
                items = new List<ListViewItem>(addWebServices.Count());
                foreach (KeyValuePair<Guid, string> kv in addWebServices)
                {
                    Guid key = kv.Key;
                    string name = kv.Value;
                    // The "B" form is what the WebServices getter parses back.
                    ListViewItem item = new ListViewItem(name) { Tag = key.ToString("B") };

                    // A service whose GUID is unknown, or whose name differs from the current one
                    // (case-sensitive), is still added, but in red with a tooltip. This lets the
                    // user see it and delete it.
                    if (!m_allWebServices.Keys.Contains(key) || !m_allWebServices[key].Equals(name))
                    {
                        item.ForeColor = Color.Red;
                        item.ToolTipText = Strings.ErrorRefWebServiceIsInvalid;
                    }
                    items.Add(item);
                }
            }
            else
                items = new List<ListViewItem>();

            // Rows are added in one AddRange after the loop, which then selects the last row of
            // the whole list, not only of the new ones.
            m_webListView.Items.AddRange(items.ToArray());
            // Selecting the last row raises ItemSelectionChanged, which enables the delete button.
            if (m_webListView.Items.Count > 0)
                m_webListView.Items[m_webListView.Items.Count - 1].Selected = true;
        }

        /// <summary>
        /// Closing a modal dialog after DialogResult is set returns OK from ShowDialog.
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            // The OK button has no DialogResult in the designer, unlike Cancel, so it is set here.
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// The buttons are checked one after another rather than with else; each click matches at
        /// most one button.
        /// </summary>
        private void m_toolStripAssembly_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripButton btn = (ToolStripButton)e.ClickedItem;
            if(btn != null)
            {
                if (btn == m_toolStripButtonAddGACAssembly)
                {
                    // The GAC picker is disposed when the block ends, after its SelectedAssembly
                    // has been read.
                    using (AddReferenceForm frm = new AddReferenceForm())
                    {
                        if (frm.ShowDialog() == DialogResult.OK)
                            AddAssembly(frm.SelectedAssembly);
                    }
                }
                if (btn == m_toolStripButtonBrowserAssembly)
                {
                    using (OpenFileDialog openFileDialog = new OpenFileDialog())
                    {
                        openFileDialog.Multiselect = false;
                        // Only .dll files are listed, and FilterIndex 1 picks that single filter.
                        openFileDialog.Filter = Strings.Assemblies + " (*.dll)|*.dll";
                        openFileDialog.FilterIndex = 1;
                        // RestoreDirectory puts the process current directory back after the
                        // dialog closes.
                        openFileDialog.InitialDirectory = Environment.CurrentDirectory;
                        openFileDialog.RestoreDirectory = true;

                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                            AddAssembly(openFileDialog.FileName);
                    }
                }
                // With MultiSelect off, this loop removes at most one row.
                if (btn == m_toolStripButtonDeleteAssembly)
                    if (m_assembliesListView.SelectedItems.Count > 0)
                        foreach (ListViewItem item in m_assembliesListView.SelectedItems)
                            item.Remove();

            }
        }        
        /// <summary>
        /// Handles both web buttons, then recomputes the add button so it is disabled once every
        /// known service is listed.
        /// </summary>
        private void m_toolStripWeb_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == m_toolStripButtonAddWeb)
            {
                // The current rows are read once so the picker offers only services that are not
                // yet listed.
                IDictionary<Guid, string> existingWSs = WebServices;
				// Only services not already referenced are offered, with their names taken from
				// the known set.
				Dictionary<Guid, string> dict = new List<Guid>(m_allWebServices.Keys.Except(existingWSs.Keys))
					.ToDictionary(_guid => _guid, _guid => m_allWebServices[_guid]);
				// The picker receives the unreferenced services and the owner name; on OK its
				// chosen entries are appended through AddWebServices, the same path the
				// WebServices setter uses.
				using (AddWebServiceForm form = new AddWebServiceForm(dict
                                                               , WebOwnerName))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                        AddWebServices(form.SelectedWebServices);
                }
            }
            else if (e.ClickedItem == m_toolStripButtonDeleteWeb)
                if (m_webListView.SelectedItems.Count > 0)
                    foreach (ListViewItem item in m_webListView.SelectedItems)
                        item.Remove();

            // This is recomputed after both add and delete, since either changes which services
            // remain.
            m_toolStripButtonAddWeb.Enabled = m_allWebServices.Keys.Except(WebServices.Keys).Count() > 0;
        }
        /// <summary>
        /// Keeps the delete button in step with selection, including the selection made by
        /// AddAssembly and paste.
        /// </summary>
        private void m_assembliesListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            m_toolStripButtonDeleteAssembly.Enabled = m_assembliesListView.SelectedItems.Count > 0;
            m_assembliesListView.Focus();
        }
        /// <summary>
        /// Same as the assemblies handler, for the web list and its delete button.
        /// </summary>
        private void m_webListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            m_toolStripButtonDeleteWeb.Enabled = m_webListView.SelectedItems.Count > 0;
            m_webListView.Focus();           
        }        
        /// <summary>
        /// Opens the topic given by HelpTopicId, the same one F1 reaches through the help provider.
        /// </summary>
        private void OnHelpButton_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components holds the designer-created components; it is disposed only on an explicit
			// Dispose, and base.Dispose runs in every case.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReferencesForm));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_groupBoxAssembly = new System.Windows.Forms.GroupBox();
            this.m_toolStripAssembly = new System.Windows.Forms.ToolStrip();
            this.m_toolStripButtonAddGACAssembly = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButtonBrowserAssembly = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButtonDeleteAssembly = new System.Windows.Forms.ToolStripButton();
            this.m_assembliesListView = new System.Windows.Forms.ListView();
            this.columnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_groupBoxServices = new System.Windows.Forms.GroupBox();
            this.m_webListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_toolStripWeb = new System.Windows.Forms.ToolStrip();
            this.m_toolStripButtonAddWeb = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButtonDeleteWeb = new System.Windows.Forms.ToolStripButton();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.helpButton = new System.Windows.Forms.Button();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_groupBoxAssembly.SuspendLayout();
            this.m_toolStripAssembly.SuspendLayout();
            this.m_groupBoxServices.SuspendLayout();
            this.m_toolStripWeb.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.AccessibleDescription = null;
            this.m_splitContainer.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.BackgroundImage = null;
            this.m_splitContainer.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_splitContainer, null);
            this.helpProvider1.SetHelpNavigator(this.m_splitContainer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_splitContainer, null);
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.AccessibleDescription = null;
            this.m_splitContainer.Panel1.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer.Panel1, "m_splitContainer.Panel1");
            this.m_splitContainer.Panel1.BackgroundImage = null;
            this.m_splitContainer.Panel1.Controls.Add(this.m_groupBoxAssembly);
            this.m_splitContainer.Panel1.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_splitContainer.Panel1, null);
            this.helpProvider1.SetHelpNavigator(this.m_splitContainer.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_splitContainer.Panel1, null);
            this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel1, ((bool)(resources.GetObject("m_splitContainer.Panel1.ShowHelp"))));
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.AccessibleDescription = null;
            this.m_splitContainer.Panel2.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
            this.m_splitContainer.Panel2.BackgroundImage = null;
            this.m_splitContainer.Panel2.Controls.Add(this.m_groupBoxServices);
            this.m_splitContainer.Panel2.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_splitContainer.Panel2, null);
            this.helpProvider1.SetHelpNavigator(this.m_splitContainer.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel2.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_splitContainer.Panel2, null);
            this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel2, ((bool)(resources.GetObject("m_splitContainer.Panel2.ShowHelp"))));
            this.helpProvider1.SetShowHelp(this.m_splitContainer, ((bool)(resources.GetObject("m_splitContainer.ShowHelp"))));
            // 
            // m_groupBoxAssembly
            // 
            this.m_groupBoxAssembly.AccessibleDescription = null;
            this.m_groupBoxAssembly.AccessibleName = null;
            resources.ApplyResources(this.m_groupBoxAssembly, "m_groupBoxAssembly");
            this.m_groupBoxAssembly.BackgroundImage = null;
            this.m_groupBoxAssembly.Controls.Add(this.m_toolStripAssembly);
            this.m_groupBoxAssembly.Controls.Add(this.m_assembliesListView);
            this.m_groupBoxAssembly.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_groupBoxAssembly, null);
            this.helpProvider1.SetHelpNavigator(this.m_groupBoxAssembly, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_groupBoxAssembly.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_groupBoxAssembly, null);
            this.m_groupBoxAssembly.Name = "m_groupBoxAssembly";
            this.helpProvider1.SetShowHelp(this.m_groupBoxAssembly, ((bool)(resources.GetObject("m_groupBoxAssembly.ShowHelp"))));
            this.m_groupBoxAssembly.TabStop = false;
            // 
            // m_toolStripAssembly
            // 
            this.m_toolStripAssembly.AccessibleDescription = null;
            this.m_toolStripAssembly.AccessibleName = null;
            resources.ApplyResources(this.m_toolStripAssembly, "m_toolStripAssembly");
            this.m_toolStripAssembly.BackColor = System.Drawing.SystemColors.Control;
            this.m_toolStripAssembly.BackgroundImage = null;
            this.m_toolStripAssembly.Font = null;
            this.m_toolStripAssembly.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.helpProvider1.SetHelpKeyword(this.m_toolStripAssembly, null);
            this.helpProvider1.SetHelpNavigator(this.m_toolStripAssembly, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_toolStripAssembly.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_toolStripAssembly, null);
            this.m_toolStripAssembly.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripButtonAddGACAssembly,
            this.m_toolStripButtonBrowserAssembly,
            this.m_toolStripButtonDeleteAssembly});
            this.m_toolStripAssembly.Name = "m_toolStripAssembly";
            this.helpProvider1.SetShowHelp(this.m_toolStripAssembly, ((bool)(resources.GetObject("m_toolStripAssembly.ShowHelp"))));
            this.m_toolStripAssembly.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_toolStripAssembly_ItemClicked);
            // 
            // m_toolStripButtonAddGACAssembly
            // 
            this.m_toolStripButtonAddGACAssembly.AccessibleDescription = null;
            this.m_toolStripButtonAddGACAssembly.AccessibleName = null;
            resources.ApplyResources(this.m_toolStripButtonAddGACAssembly, "m_toolStripButtonAddGACAssembly");
            this.m_toolStripButtonAddGACAssembly.BackgroundImage = null;
            this.m_toolStripButtonAddGACAssembly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButtonAddGACAssembly.Name = "m_toolStripButtonAddGACAssembly";
            // 
            // m_toolStripButtonBrowserAssembly
            // 
            this.m_toolStripButtonBrowserAssembly.AccessibleDescription = null;
            this.m_toolStripButtonBrowserAssembly.AccessibleName = null;
            resources.ApplyResources(this.m_toolStripButtonBrowserAssembly, "m_toolStripButtonBrowserAssembly");
            this.m_toolStripButtonBrowserAssembly.BackgroundImage = null;
            this.m_toolStripButtonBrowserAssembly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButtonBrowserAssembly.Name = "m_toolStripButtonBrowserAssembly";
            // 
            // m_toolStripButtonDeleteAssembly
            // 
            this.m_toolStripButtonDeleteAssembly.AccessibleDescription = null;
            this.m_toolStripButtonDeleteAssembly.AccessibleName = null;
            resources.ApplyResources(this.m_toolStripButtonDeleteAssembly, "m_toolStripButtonDeleteAssembly");
            this.m_toolStripButtonDeleteAssembly.BackgroundImage = null;
            this.m_toolStripButtonDeleteAssembly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButtonDeleteAssembly.Name = "m_toolStripButtonDeleteAssembly";
            // 
            // m_assembliesListView
            // 
            this.m_assembliesListView.AccessibleDescription = null;
            this.m_assembliesListView.AccessibleName = null;
            resources.ApplyResources(this.m_assembliesListView, "m_assembliesListView");
            this.m_assembliesListView.BackgroundImage = null;
            this.m_assembliesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader});
            this.m_assembliesListView.Font = null;
            this.m_assembliesListView.FullRowSelect = true;
            this.m_assembliesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.helpProvider1.SetHelpKeyword(this.m_assembliesListView, null);
            this.helpProvider1.SetHelpNavigator(this.m_assembliesListView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_assembliesListView.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_assembliesListView, null);
            this.m_assembliesListView.MultiSelect = false;
            this.m_assembliesListView.Name = "m_assembliesListView";
            this.helpProvider1.SetShowHelp(this.m_assembliesListView, ((bool)(resources.GetObject("m_assembliesListView.ShowHelp"))));
            this.m_assembliesListView.UseCompatibleStateImageBehavior = false;
            this.m_assembliesListView.View = System.Windows.Forms.View.List;
            this.m_assembliesListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.m_assembliesListView_ItemSelectionChanged);
            // 
            // columnHeader
            // 
            resources.ApplyResources(this.columnHeader, "columnHeader");
            // 
            // m_groupBoxServices
            // 
            this.m_groupBoxServices.AccessibleDescription = null;
            this.m_groupBoxServices.AccessibleName = null;
            resources.ApplyResources(this.m_groupBoxServices, "m_groupBoxServices");
            this.m_groupBoxServices.BackgroundImage = null;
            this.m_groupBoxServices.Controls.Add(this.m_webListView);
            this.m_groupBoxServices.Controls.Add(this.m_toolStripWeb);
            this.m_groupBoxServices.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_groupBoxServices, null);
            this.helpProvider1.SetHelpNavigator(this.m_groupBoxServices, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_groupBoxServices.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_groupBoxServices, null);
            this.m_groupBoxServices.Name = "m_groupBoxServices";
            this.helpProvider1.SetShowHelp(this.m_groupBoxServices, ((bool)(resources.GetObject("m_groupBoxServices.ShowHelp"))));
            this.m_groupBoxServices.TabStop = false;
            // 
            // m_webListView
            // 
            this.m_webListView.AccessibleDescription = null;
            this.m_webListView.AccessibleName = null;
            resources.ApplyResources(this.m_webListView, "m_webListView");
            this.m_webListView.BackgroundImage = null;
            this.m_webListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_webListView.Font = null;
            this.m_webListView.FullRowSelect = true;
            this.m_webListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.helpProvider1.SetHelpKeyword(this.m_webListView, null);
            this.helpProvider1.SetHelpNavigator(this.m_webListView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_webListView.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_webListView, null);
            this.m_webListView.MultiSelect = false;
            this.m_webListView.Name = "m_webListView";
            this.helpProvider1.SetShowHelp(this.m_webListView, ((bool)(resources.GetObject("m_webListView.ShowHelp"))));
            this.m_webListView.ShowItemToolTips = true;
            this.m_webListView.UseCompatibleStateImageBehavior = false;
            this.m_webListView.View = System.Windows.Forms.View.List;
            this.m_webListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.m_webListView_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // m_toolStripWeb
            // 
            this.m_toolStripWeb.AccessibleDescription = null;
            this.m_toolStripWeb.AccessibleName = null;
            resources.ApplyResources(this.m_toolStripWeb, "m_toolStripWeb");
            this.m_toolStripWeb.BackColor = System.Drawing.SystemColors.Control;
            this.m_toolStripWeb.BackgroundImage = null;
            this.m_toolStripWeb.Font = null;
            this.m_toolStripWeb.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.helpProvider1.SetHelpKeyword(this.m_toolStripWeb, null);
            this.helpProvider1.SetHelpNavigator(this.m_toolStripWeb, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_toolStripWeb.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_toolStripWeb, null);
            this.m_toolStripWeb.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripButtonAddWeb,
            this.m_toolStripButtonDeleteWeb});
            this.m_toolStripWeb.Name = "m_toolStripWeb";
            this.helpProvider1.SetShowHelp(this.m_toolStripWeb, ((bool)(resources.GetObject("m_toolStripWeb.ShowHelp"))));
            this.m_toolStripWeb.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_toolStripWeb_ItemClicked);
            // 
            // m_toolStripButtonAddWeb
            // 
            this.m_toolStripButtonAddWeb.AccessibleDescription = null;
            this.m_toolStripButtonAddWeb.AccessibleName = null;
            resources.ApplyResources(this.m_toolStripButtonAddWeb, "m_toolStripButtonAddWeb");
            this.m_toolStripButtonAddWeb.BackgroundImage = null;
            this.m_toolStripButtonAddWeb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButtonAddWeb.Name = "m_toolStripButtonAddWeb";
            // 
            // m_toolStripButtonDeleteWeb
            // 
            this.m_toolStripButtonDeleteWeb.AccessibleDescription = null;
            this.m_toolStripButtonDeleteWeb.AccessibleName = null;
            resources.ApplyResources(this.m_toolStripButtonDeleteWeb, "m_toolStripButtonDeleteWeb");
            this.m_toolStripButtonDeleteWeb.BackgroundImage = null;
            this.m_toolStripButtonDeleteWeb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButtonDeleteWeb.Name = "m_toolStripButtonDeleteWeb";
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.AccessibleDescription = null;
            this.m_btnCancel.AccessibleName = null;
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.BackgroundImage = null;
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_btnCancel, null);
            this.helpProvider1.SetHelpNavigator(this.m_btnCancel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnCancel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_btnCancel, null);
            this.m_btnCancel.Name = "m_btnCancel";
            this.helpProvider1.SetShowHelp(this.m_btnCancel, ((bool)(resources.GetObject("m_btnCancel.ShowHelp"))));
            // 
            // m_btnOK
            // 
            this.m_btnOK.AccessibleDescription = null;
            this.m_btnOK.AccessibleName = null;
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.BackgroundImage = null;
            this.m_btnOK.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_btnOK, null);
            this.helpProvider1.SetHelpNavigator(this.m_btnOK, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnOK.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_btnOK, null);
            this.m_btnOK.Name = "m_btnOK";
            this.helpProvider1.SetShowHelp(this.m_btnOK, ((bool)(resources.GetObject("m_btnOK.ShowHelp"))));
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = null;
            // 
            // helpButton
            // 
            this.helpButton.AccessibleDescription = null;
            this.helpButton.AccessibleName = null;
            resources.ApplyResources(this.helpButton, "helpButton");
            this.helpButton.BackgroundImage = null;
            this.helpButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.helpButton, null);
            this.helpProvider1.SetHelpNavigator(this.helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("helpButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.helpButton, null);
            this.helpButton.Name = "helpButton";
            this.helpProvider1.SetShowHelp(this.helpButton, ((bool)(resources.GetObject("helpButton.ShowHelp"))));
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.OnHelpButton_Click);
            // 
            // ReferencesForm
            // 
            this.AcceptButton = this.m_btnOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.Font = null;
            this.helpProvider1.SetHelpKeyword(this, null);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this, null);
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReferencesForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_groupBoxAssembly.ResumeLayout(false);
            this.m_groupBoxAssembly.PerformLayout();
            this.m_toolStripAssembly.ResumeLayout(false);
            this.m_toolStripAssembly.PerformLayout();
            this.m_groupBoxServices.ResumeLayout(false);
            this.m_groupBoxServices.PerformLayout();
            this.m_toolStripWeb.ResumeLayout(false);
            this.m_toolStripWeb.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
