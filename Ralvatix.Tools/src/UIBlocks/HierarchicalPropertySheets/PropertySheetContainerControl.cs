/*
 * Shows one property sheet control at a time in the right pane of a split view, chosen from a tree
 * on the left whose nodes are built from each sheet's path. Sheets come in through the internal
 * AddPropertySheet overloads, which record each one in a list, in a sheet-to-path map and in the
 * Tag of its tree node; the PropertySheets collection wraps the same list. Tree selection drives
 * the control: BeforeSelect lets the current sheet refuse to be left, and AfterSelect swaps
 * visibility, updates the active sheet and raises SelectedSheetChanged. Validation, applying
 * changes, dirty state and help are passed on to the sheets through the interfaces each one
 * implements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
    public class PropertySheetContainerControl : UserControl
    {
        private readonly PropertySheetCollection   m_propertySheetCollection;
        /// <summary>
        /// Shown in place of a sheet when a tree node with no sheet in its Tag is selected; it
        /// stays in Panel2 for the control's whole lifetime.
        /// </summary>
        private readonly Control                   m_blankPropertySheet;
        /// <summary>
        /// Sheets in order of addition; RemoveSimpleSheet also treats an index into this list as
        /// the index of a top-level tree node.
        /// </summary>
        private readonly IList<Control>            m_propertySheets;
        /// <summary>
        /// Maps each sheet to its tree path, which becomes the prefix of that sheet's validation
        /// messages and is refreshed when its node is renamed.
        /// </summary>
        private readonly IDictionary<Control,String> m_propertySheetToNameMap; 
        private Control                            m_activePropertySheet;
        /// <summary>
        /// When false, OnPropertySheetTreeAfterSelect ignores selection changes; only
        /// RemoveSimpleSheet clears it, and only while a node is being removed.
        /// </summary>
        private Boolean                            m_bUpdateAfterSelect;
        private IContainer                         components;
        private SplitContainer                     m_split;
        private TreeView                           m_propertySheetTree;
        
        public event EventHandler SelectedSheetChanged;

        public PropertySheetContainerControl()
        {
            m_blankPropertySheet = new PropertySheetBlankControl();

            m_propertySheets = new List<Control>();
            m_propertySheetToNameMap = new Dictionary<Control,string>();
            InitializeComponent();
            // The list it wraps is created above, and m_split, used right after this line, exists
            // only once InitializeComponent has run.
            m_propertySheetCollection = new PropertySheetCollection( this, m_propertySheets );

            m_split.Panel2.Controls.Add( m_blankPropertySheet );
            m_blankPropertySheet.Dock  = DockStyle.Fill;
            m_blankPropertySheet.Visible = false;
            m_bUpdateAfterSelect = true;
        }

        public Boolean             IsDirty
		{
			// True as soon as any item reports dirty; the foreach casts each item the collection
			// enumerates to IDirtyState.
			get
			{
	            foreach ( IDirtyState dirty in m_propertySheetCollection )
	            {
	                if( dirty.IsDirty )
	                {
	                    return true;
	                }
	            }

	            return false;
			}
			set
			{
	            foreach ( IDirtyState dirty  in m_propertySheetCollection )
	            {
					dirty.IsDirty = value;
	            }
	        }
        }

        public PropertySheetCollection  PropertySheets
        {
            get
            {
                return m_propertySheetCollection;
            }
        }

        public TreeView PropertySheetTree
        {
            get
            {
                return m_propertySheetTree;
            }
        }

        public Control ActivePropertySheet
        {
            get
            {
                return m_activePropertySheet;
            }
        }

        [DefaultValue( false )]
        public Boolean IsSplitterFixed
        {
            get
            {
                return m_split.IsSplitterFixed;
            }

            set
            {
                m_split.IsSplitterFixed = value;
            }
        }

        /// <summary>
        /// Validates every sheet that implements IPropertySheet and carries on after a failure, so
        /// messages from all sheets reach the caller's list. A message from a sheet registered
        /// under "General" becomes "General : message"; a sheet with no map entry adds its message
        /// alone.
        /// </summary>
        public Boolean Validate(List<String> messages)
        {
            Boolean bValid = true;

            foreach ( Control page in m_propertySheets )
            {
                IPropertySheet sheet = page as IPropertySheet;

                if ( sheet != null )
                {
                    String message;
                    // Saves the first false as the result
                    bValid &= sheet.Validate(out message);

                    if ( !String.IsNullOrEmpty( message ) )
                    {
                        String fullMessage = message;
                        String name;
                        if (m_propertySheetToNameMap.TryGetValue(page, out name))
                        {
                            fullMessage = name + " : " + message;
                        }

                        messages.Add(fullMessage);
                    }
                }
            }

            return bValid;
        }
        
        /// <summary>
        /// Applies only the sheets that report dirty, in the order they were added; an exception
        /// from one sheet stops the loop and reaches the caller, where the dialogs roll back their
        /// undo transaction.
        /// </summary>
        public void ApplyChanges()
        {
            foreach ( Control page in m_propertySheets )
            {
                IPropertySheet sheet = page as IPropertySheet;

                if ( sheet != null && sheet.IsDirty )
                {
                    sheet.ApplyChanges();
                }
            }
        }

        public Boolean IsHelpAvailable()
        {
            if ( m_activePropertySheet != null )
            {
                IHelpAvailable helpAvailable = m_activePropertySheet as IHelpAvailable;
                if ( helpAvailable != null )
                {
                    return helpAvailable.IsHelpAvailable;
                }
            }

            return false;
        }

        public void ShowHelp()
        {
            if ( m_activePropertySheet != null )
            {
                IHelpAvailable helpAvailable = m_activePropertySheet as IHelpAvailable;
                if ( helpAvailable != null )
                {
                    helpAvailable.ShowHelp();
                }
            }
        }

        /// <summary>
        /// Tag is set before the node is selected because AfterSelect reads the sheet from the Tag.
        /// Only the first sheet added gets selected, which makes it active and visible; each later
        /// sheet starts hidden until its node is chosen.
        /// </summary>
        internal void AddPropertySheet( Control propertySheet, String path, Int32 iconId )
        {
            m_propertySheets.Add(propertySheet);
            m_propertySheetToNameMap[ propertySheet ] = path;
            TreeNode node = SearchNode( path );
            node.Tag = propertySheet;
            node.ImageIndex = iconId;
            node.SelectedImageIndex = iconId;
            m_split.SuspendLayout();

            try
            {
                if (m_propertySheets.Count > 1)
                {
                    propertySheet.Visible = false;
                }
                else
                {
                    PropertySheetTree.SelectedNode = node;
                }

                m_split.Panel2.AutoScrollPosition = new Point(0);
                m_split.Panel2.Controls.Add(propertySheet);
            }
            finally
            {
                m_split.ResumeLayout();
            }
        }

        /// <summary>
        /// Adds the icon to the tree's image list, creating a 16x16, 24-bit list on first use, and
        /// passes on the icon's index: with two images already present, the new icon gets index 2.
        /// </summary>
        internal void AddPropertySheet( Control propertySheet, String path, Icon icon )
        {
            if ( PropertySheetTree.ImageList == null )
            {
                PropertySheetTree.ImageList = new ImageList
                                              {
                                                  ColorDepth = ColorDepth.Depth24Bit,
                                                  ImageSize = new Size( 16, 16 )
                                              };
            }

            PropertySheetTree.ImageList.Images.Add( icon );
            AddPropertySheet(propertySheet, path, PropertySheetTree.ImageList.Images.Count - 1);
        }

        /// <summary>
        /// Walks the tree one segment at a time, splitting the path on the tree's PathSeparator. At
        /// each level it takes the first child whose Text matches exactly and creates one when none
        /// does. For "A", separator, "B" with only A present, A is found and B is added under it.
        /// Returns the node for the last segment, so an unknown path gives a new node, not null.
        /// </summary>
        private TreeNode SearchNode( String path )
        {
            TreeNode result = null;

            String[] pathNodes = path.Split( new String[] { PropertySheetTree.PathSeparator }, StringSplitOptions.None);

            TreeNodeCollection nodes = PropertySheetTree.Nodes;
            
            foreach (String nodeName in pathNodes)
            {
                bool bFoundNode = false;
                
                foreach( TreeNode pageNode  in nodes )
                {
                    if ( pageNode.Text.Equals( nodeName ))
                    {
                        nodes = pageNode.Nodes;
                        result = pageNode;
                        bFoundNode = true;
                        break;
                    }
                }

                if (!bFoundNode)
                {
                    result = nodes.Add( nodeName, nodeName );
                    nodes = result.Nodes;
                    // We must expand the added node so that other nodes added will be displayed
                    result.Expand();
                }
            }

            return result;
        }

        /// <summary>
        /// Selecting the node raises BeforeSelect and AfterSelect, so the current sheet can refuse
        /// the switch; a path not yet in the tree gets new nodes with no sheet.
        /// </summary>
        public void SelectPropertySheet( String path )
        {
            Constraints.ParameterNotNullOrEmpty( path, "path" );

            TreeNode node = SearchNode( path );
            PropertySheetTree.SelectedNode = node;
        }

        /// <summary>
        /// The path must lead to a node whose Tag holds a sheet, because that sheet is the map key.
        /// After the rename, FullPath already holds the new text and becomes the sheet's new
        /// message prefix.
        /// </summary>
        public void ChangeProperySheetName(String path, String newName)
        {
            Constraints.ParameterNotNullOrEmpty(path, "path");
            Constraints.ParameterNotNullOrEmpty(newName, "newName");

            TreeNode node = SearchNode(path);
            Control control = (Control)node.Tag;

            node.Text = newName;
            // force update of the property sheet path
            m_propertySheetToNameMap[control] = node.FullPath;
        }

        /// <summary>
        /// The same index picks the sheet from the list and the node among the top-level tree
        /// nodes, so it fits only sheets added at the root in the same order. Disposing the sheet
        /// also removes it from Panel2.
        /// </summary>
        public void RemoveSimpleSheet( Int32 index )
        {
            Control propertySheet = m_propertySheets[index];
            m_propertySheets.RemoveAt(index);
            m_propertySheetToNameMap.Remove(propertySheet);
            if ( propertySheet == m_activePropertySheet )
            {
                m_activePropertySheet = null;
            }
            propertySheet.Dispose();
            // Suppresses both selection handlers while the node is removed. A selection change
            // caused by the removal skips the save check; the resulting selection is shown afterwards.
            m_bUpdateAfterSelect = false;
            m_propertySheetTree.BeforeSelect -= OnPropertySheetTreeBeforeSelect;
            PropertySheetTree.Nodes.RemoveAt( index );
            m_propertySheetTree.BeforeSelect += OnPropertySheetTreeBeforeSelect;
            m_bUpdateAfterSelect = true;
            // The handler was skipped during the removal, so the selection the tree moved to is
            // applied here; if the removed sheet was active it was cleared above, so AfterSelect
            // does not return early.
            if ( PropertySheetTree.SelectedNode != null )
            {
                OnPropertySheetTreeAfterSelect( m_propertySheetTree, new TreeViewEventArgs( PropertySheetTree.SelectedNode ) );
            }
        }

        /// <summary>
        /// Removes the sheet by its list index and then removes its node wherever it sits in the
        /// tree, found by Tag; any parent path nodes stay in the tree.
        /// </summary>
        internal void RemovePropertySheet( Int32 index )
        {
            Control propertySheet = m_propertySheets[index];
            m_propertySheets.RemoveAt(index);
            m_propertySheetToNameMap.Remove(propertySheet);
            m_split.SuspendLayout();

            try
            {
                m_split.Panel2.Controls.Remove(propertySheet);
            }
            finally
            {
                m_split.ResumeLayout();
            }
            if ( propertySheet == m_activePropertySheet )
            {
                m_activePropertySheet = null;
            }
            propertySheet.Dispose();

            RemovePropertySheetFromTree(propertySheet, PropertySheetTree.Nodes );
        }

        /// <summary>
        /// Depth-first search for the node tagged with the sheet. Returning right after Remove
        /// stops the loop from enumerating a collection it has just changed; a removal inside a
        /// child collection leaves this level's loop undisturbed.
        /// </summary>
        private static void RemovePropertySheetFromTree( Control propertySheet, TreeNodeCollection nodeCollection )
        {
            foreach (TreeNode node in nodeCollection)
            {
                if (node.Tag == propertySheet)
                {
                    nodeCollection.Remove(node);
                    return;
                }
                else
                {
                    RemovePropertySheetFromTree(propertySheet, node.Nodes);
                }
            }
        }

        /// <summary>
        /// The new sheet is placed at Panel2's current AutoScrollPosition, which is negative once
        /// the pane has scrolled, so the sheet lines up with the visible area. It is shown before
        /// the previous sheet is hidden. Reselecting the active sheet returns without raising
        /// SelectedSheetChanged.
        /// </summary>
        private void OnPropertySheetTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            if ( !m_bUpdateAfterSelect )
                return;
            
            if (e.Node.Tag != null)
            {
                m_blankPropertySheet.Visible = false;
                Control page = (Control)e.Node.Tag;

                if (page == m_activePropertySheet)
                {
                    return;
                }

                page.Location = m_split.Panel2.AutoScrollPosition;
                page.Visible = true;

                if ( m_activePropertySheet != null )
                {
                    m_activePropertySheet.Visible = false;
                }

                m_activePropertySheet = page;
                
                // A disabled sheet does not stay selected: the first sheet flagged IsInitialSheet
                // is selected instead, which re-enters this handler and raises the event there. If
                // no sheet is flagged, the disabled sheet stays active and the event is raised for
                // it.
                if ( m_activePropertySheet.Enabled )
                {
                    ICheckDependentLists dependentLists = m_activePropertySheet as ICheckDependentLists;
                    if (dependentLists != null)
                    {
                        dependentLists.CheckDependentLists();
                    }
                }
                else
                {
                    foreach (Control sheetPage in m_propertySheets)
                    {
                        IPropertySheetControl propertySheet = sheetPage as IPropertySheetControl;

                        if ( propertySheet != null && propertySheet.IsInitialSheet )
                        {
                            SelectPropertySheet( propertySheet.Path );
                            return;
                        }
                    }
                }

                EventHandler selectedSheetEvent = SelectedSheetChanged;
                if (selectedSheetEvent != null)
                {
                    selectedSheetEvent(this, EventArgs.Empty);
                }
            }
            else
            {
                // Nodes without a sheet, such as intermediate path nodes, show the blank sheet,
                // and the active sheet is left as it is.
                m_blankPropertySheet.Visible = true;
            }
        }

        /// <summary>
        /// When the active sheet's SavePropertySheet returns false, the selection is cancelled and
        /// AfterSelect does not run. Moving to a node without a sheet, or reselecting the active
        /// sheet, asks nothing.
        /// </summary>
        private void OnPropertySheetTreeBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                Control page = (Control)e.Node.Tag;

                if (page == m_activePropertySheet)
                {
                    return;
                }

                if ( m_activePropertySheet != null )
                {
                    IPropertySheetSaving data = m_activePropertySheet as IPropertySheetSaving;
                    if (data != null && !data.SavePropertySheet())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            m_split = new SplitContainer();
            m_propertySheetTree = new TreeView();
            m_split.Panel1.SuspendLayout();
            m_split.SuspendLayout();
            SuspendLayout();

            // m_split
            m_split.Dock = DockStyle.Fill;
            m_split.Location = new Point( 0, 0 );
            m_split.Name = "m_split";
            m_split.Panel1.Controls.Add( m_propertySheetTree );
            m_split.Panel2.AutoScroll = true;
            m_split.Size = new Size( 692, 443 );
            m_split.SplitterDistance = 172;
            m_split.TabIndex = 0;

            // m_propertySheetTree
            m_propertySheetTree.Dock = DockStyle.Fill;
            m_propertySheetTree.HideSelection = false;
            m_propertySheetTree.HotTracking = true;
            m_propertySheetTree.Location = new Point( 0, 0 );
            m_propertySheetTree.Name = "m_propertySheetTree";
            m_propertySheetTree.ShowRootLines = false;
            m_propertySheetTree.Size = new Size( 172, 443 );
            m_propertySheetTree.TabIndex = 0;
            m_propertySheetTree.AfterSelect += OnPropertySheetTreeAfterSelect;
            m_propertySheetTree.BeforeSelect += OnPropertySheetTreeBeforeSelect;

            // PropertySheetContainerControl
            AutoScaleDimensions = new SizeF( 6F, 13F );
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add( m_split );
            Name = "PropertySheetContainerControl";
            Size = new Size( 692, 443 );
            m_split.Panel1.ResumeLayout( false );
            m_split.ResumeLayout( false );
            ResumeLayout( false );
        }
    }
}
