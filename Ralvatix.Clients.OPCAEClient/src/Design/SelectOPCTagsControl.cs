/*
 * A WinForms control for browsing an OPC AE server: its area tree, the sources under each area,
 * and a list of chosen sources and areas. RefreshAreas shows a modal wait dialog while the worker
 * thread browses areas recursively; the result comes back to the UI thread through BeginInvoke and
 * rebuilds the tree. Selecting a node loads that area's sources lazily on the worker thread,
 * optionally for all sub-areas, and the virtual list view reads its rows from the Area objects on
 * demand. Checked items live in m_selectedTags, which backs the virtual grid and mirrors each
 * Item's IsSelected flag. m_isStop makes worker loops and completion handlers return early during
 * a refresh or after disposal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Clients.OPCAEClient.Resources;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCAEClient.Design
{
	/// <summary>
	/// Hosts the area tree, the source list for the chosen area, and the grid of chosen items, all
	/// fed from the Area/Item model below.
	/// </summary>
	public class SelectOPCTagsControl : UserControl
	{
		#region Data

		// Source in third panel
		private class Item
		{
			#region Data

			/// <summary>
			/// The browse result this row wraps; readonly, so an Item never changes which element
			/// it stands for.
			/// </summary>
			public readonly BrowseElement Tag;
			/// <summary>
			/// Kept in step with membership in m_selectedTags; AddToSelected and RemoveFromSelected
			/// set it, and the list view draws its check state from it.
			/// </summary>
			public bool IsSelected;
			/// <summary>
			/// For a browsed source this is the qualified name of the area it was browsed under;
			/// for an Area it is that area's own qualified name, which is also the root used to
			/// browse its children.
			/// </summary>
			public string ParentNames;
			/// <summary>
			/// Set only through the setter for Source items, which SetSelectedOPCItems does so that
			/// a restored full name wins over the combined form.
			/// </summary>
			private string m_qualifiedName;
			#endregion

			#region Properties

			/// <summary>
			/// Gives a source its full name so restored selections can be matched against freshly
			/// browsed ones. Example: ParentNames "Plant" and Tag.QualifiedName "Pump1" give
			/// "Plant\Pump1" through Path.Combine, which equals a stored "Plant\Pump1".
			/// </summary>
			public string QualifiedName
			{
				get
				{
					if ( !string.IsNullOrEmpty( m_qualifiedName ) )
						return m_qualifiedName;

					if ( Tag.NodeType == OPCAEBrowseType.Source && ParentNames != null )
						return Path.Combine( ParentNames, Tag.QualifiedName );

					return Tag.QualifiedName;
				}
				set
				{
					// Areas ignore the assignment and keep reporting Tag.QualifiedName.
					if ( Tag.NodeType == OPCAEBrowseType.Source )
						m_qualifiedName = value;
				}
			}

			#endregion

			#region Construction

			public Item( BrowseElement item )
			{
				Tag = item;
			}

			/// <summary>
			/// Creates an empty BrowseElement whose fields the caller fills in, as
			/// SetSelectedOPCItems does.
			/// </summary>
			public Item()
			{
				Tag = new BrowseElement();
			}

			public Item( BrowseElement tag, string parentNames )
			{
				Tag = tag;
				ParentNames = parentNames;
			}

			#endregion
		}

		// Area in first panel tree view
		private class Area : Item
		{
			#region Data

			/// <summary>
			/// Node text for the tree, copied from the browse element when the area is built from
			/// one.
			/// </summary>
			public readonly string Name;
			/// <summary>
			/// Null means this area's sources have not been browsed yet; ShowSourcesInArea and
			/// GetAreasNeedRefreshRecursive both use null as the trigger to load.
			/// </summary>
			public List<Item> Items;
			/// <summary>
			/// Both constructors create this list, so recursive walks can enumerate it without a
			/// null check.
			/// </summary>
			public List<Area> Areas;

			#endregion

			#region Construction

			public Area()
				: base( new BrowseElement() )
			{
				Areas = new List<Area>();
			}

			public Area( BrowseElement item )
				: base( item )
			{
				Name = item.Name;
				Areas = new List<Area>();
			}

			#endregion
		}

		/// <summary>
		/// The chosen items in grid order; row i of the grid shows entry i, and each entry has
		/// IsSelected set.
		/// </summary>
		private readonly List<Item> m_selectedTags = new List<Item>();
		/// <summary>
		/// Worker on which all server browsing runs, so the UI thread only receives finished
		/// results.
		/// </summary>
		private WorkerThread m_thread = new WorkerThread( "Ralvatix.Clients.OPCAEClient.Design.SelectOPCTagsControl" );
		/// <summary>
		/// Shared so that the completion handlers can close the dialog that RefreshAreas is blocked
		/// on.
		/// </summary>
		private WaitAsyncOperationDialog m_waitDialog;
		/// <summary>
		/// Replaced on each successful area refresh by an Area that wraps the top-level areas.
		/// </summary>
		private Area m_rootArea = new Area();
		/// <summary>
		/// Read on the worker thread between browse calls and in completion handlers; true while
		/// RefreshAreas is showing its dialog and after Dispose.
		/// </summary>
		private bool m_isStop;
		/// <summary>
		/// Passed as the filter to each area browse; the constructor sets it to null and nothing
		/// else in this class changes it.
		/// </summary>
		private string m_browseFilter;

		/// <summary>
		/// Typed delegates so results can be passed through Control.BeginInvoke to the UI thread.
		/// </summary>
		private delegate void UpdateAreasCompleteHandler( List<Area> areas, Exception e );
		private delegate void RefreshItemsCompleteHandler( List<Area> needRefresh,
			List<List<Item>> allItems, Exception[] e );
		private delegate void ValidateItemsCompleteHandler( List<KeyValuePair<string, int>> results,
			Exception e );

		#endregion

		#region Events

		/// <summary>
		/// Raised after the initial area browse fails, once the wait dialog is closed, so the host
		/// can react.
		/// </summary>
		public event EventHandler OnInitialRefreshCompletedWithError;

		#endregion

		#region Properties

		/// <summary>
		/// Server whose id is used to open a connection for every browse; hidden from the designer
		/// and not serialized.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public OPCServerInfo ServerInfo { get; set; }

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string ComputerName { get; set; }

		#endregion

		#region Construction

		/// <summary>
		/// ComputerName starts empty and is passed as it is to OPCAEServer.Create unless the host
		/// sets it.
		/// </summary>
		public SelectOPCTagsControl()
		{
			m_browseFilter = null;
			ComputerName = string.Empty;
			InitializeComponent();
		}

		#endregion

		#region // Overridden methods

		protected override void OnLoad( EventArgs e )
		{
			// Skips the server browse when the control is hosted in the designer.
			if ( Site == null || Site != null && !Site.DesignMode )
				RefreshAreas();
		}

		#endregion

		#region Private functions

		/// <summary>
		/// Blocks on a modal wait dialog while RefreshAreasAsync runs on the worker thread. The
		/// completion is posted to this control, so it runs inside the dialog's message loop and
		/// closes the dialog, which lets ShowDialog return. m_isStop stays true for that whole
		/// time, so AfterSelect events raised while the tree is cleared and rebuilt do not start
		/// source loads.
		/// </summary>
		private void RefreshAreas()
		{
			m_isStop = true;
			try
			{
				using ( m_waitDialog = new WaitAsyncOperationDialog() )
				{
					m_waitDialog.IsCancelButtonVisible = false;
					m_waitDialog.WaitDescription = Strings.WaitForUpdateOPCAreas;
					// Queued before ShowDialog; the posted completion cannot run until the
					// dialog's message loop starts.
					m_thread.BeginInvoke( new SimpleAction( RefreshAreasAsync ) );
					m_waitDialog.ShowDialog();
				}
			}
			finally
			{
				// Cleared in finally so a throw from the dialog does not leave later handlers
				// disabled.
				m_isStop = false;
			}

			// After a refresh the tree is rebuilt, so the first node is selected if none is;
			// otherwise the selected area's sources are shown in the current mode.
			if ( m_areasTreeView.SelectedNode == null )
			{
				if ( m_areasTreeView.Nodes.Count != 0 )
					m_areasTreeView.SelectedNode = m_areasTreeView.Nodes[0];
			}
			else
			{
				if ( !m_showTagsInSubAreasButton.Pushed )
					ShowSourcesInArea( (Area) m_areasTreeView.SelectedNode.Tag );
				else
					ShowSourcesInAreaThrowAllLevels( (Area) m_areasTreeView.SelectedNode.Tag );
			}
		}

		/// <summary>
		/// With the sub-areas toggle pushed, shows every source under the area and all of its
		/// descendants. Any area still unloaded is browsed first on the worker thread;
		/// RefreshSourcesComplete then calls this method again, and once every area is loaded the
		/// list size becomes the recursive total.
		/// </summary>
		private void ShowSourcesInAreaThrowAllLevels( Area area )
		{
			var needRefresh = new List<Area>();
			GetAreasNeedRefreshRecursive( area, needRefresh );
			if ( needRefresh.Count > 0 )
			{
				m_thread.BeginInvoke( new Action<List<Area>>( RefreshSourcesAsync ), needRefresh );
			}
			else
			{
				UpdateTagsListViewSize( GetItemsCountInAreaThrowAllLevelsRecursive( area ) );
			}
		}

		/// <summary>
		/// Resetting to zero before setting the real count makes the virtual list drop its cached
		/// rows and ask for them again, even when the count has not changed.
		/// </summary>
		private void UpdateTagsListViewSize( int value )
		{
			m_tagsListView.VirtualListSize = 0;
			m_tagsListView.VirtualListSize = value;

			m_tagsLabel.Text = StringUtilities.Format( Strings.OPCTagsCount, value );
		}

		private void OnCommandsToolBar( object sender, ToolBarButtonClickEventArgs e )
		{
			// Commits any pending cell edit in the grid before the selection can change under it.
			m_selectedTagsDataGridView.EndEdit();

			if ( e.Button == m_refreshAllButton )
			{
				// The tree is rebuilt with new nodes, so the current selection is remembered
				// before the refresh and restored after it.
				UpdateTagsTreeUtils.RememberCurrentSelectNode( m_areasTreeView );
				RefreshAreas();
				UpdateTagsTreeUtils.SelectOldCurrentNode( m_areasTreeView );
			}
			else if ( e.Button == m_showTagsInSubAreasButton )
			{
				if ( m_areasTreeView.SelectedNode != null )
				{
					var area = (Area) m_areasTreeView.SelectedNode.Tag;
					if ( !m_showTagsInSubAreasButton.Pushed )
						ShowSourcesInArea( area );
					else
						ShowSourcesInAreaThrowAllLevels( area );
				}
			}
		}

		/// <summary>
		/// Commands that act on the grid of chosen items.
		/// </summary>
		private void OnSelectedTagsToolBar( object sender, ToolBarButtonClickEventArgs e )
		{
			m_selectedTagsDataGridView.EndEdit();

			if ( e.Button == m_selectedTagsSelectByMaskButton )
			{
				using ( var dialog = new EnterWildCardDialog( true ) )
				{
					if ( dialog.ShowDialog() == DialogResult.OK )
					{
						using ( new AutoWaitCursor() )
						{
							// Matches the mask against each chosen item's Tag.QualifiedName and
							// selects or deselects grid row i to match, relying on row i showing
							// m_selectedTags[i].
							for ( int i = 0; i < m_selectedTags.Count; i++ )
								m_selectedTagsDataGridView.Rows[ i ].Selected = RegexUtilities.IsMatchWildCard( dialog.Mask, m_selectedTags[ i ].Tag.QualifiedName, RegexOptions.None );
						}
					}
				}
			}
			else if ( e.Button == m_selectedTagsSelectAllButton )
			{
				using ( new AutoWaitCursor() )
				{
					m_selectedTagsDataGridView.SelectAll();
				}
			}
			else if ( e.Button == m_removeSelectedButton )
			{
				using ( new AutoWaitCursor() )
				{
					// The grid always has one more row than m_selectedTags (see
					// UpdateSelectedTagsListViewSize), so a count of one means nothing is chosen
					// and the extra row is left out of the loop.
					if ( m_selectedTagsDataGridView.Rows.Count > 1 )
					{
						var selectedItems = new List<Item>( m_selectedTags.Count );
						for ( int j = 0; j < m_selectedTagsDataGridView.Rows.Count - 1; j++ )
						{
							if ( m_selectedTagsDataGridView.Rows[ j ].Selected == true )
								selectedItems.Add( m_selectedTags[ j ] );
						}

						// Items are collected first and removed afterwards, because each removal
						// shifts the indices that row positions map to.
						foreach ( Item item in selectedItems )
							RemoveFromSelected( item );
					}
				}

				UpdateSelectedTagsListViewSize();
				m_tagsListView.Invalidate();
				m_selectedTagsDataGridView.Invalidate();
			}
			else if ( e.Button == m_removeAllButton )
			{
				// Flags are cleared before the list is emptied so the source list view draws these
				// rows unchecked.
				for ( int j = 0; j < m_selectedTags.Count; j++ )
					m_selectedTags[ j ].IsSelected = false;

				m_selectedTags.Clear();

				UpdateSelectedTagsListViewSize();
				m_tagsListView.Invalidate();
				m_selectedTagsDataGridView.Invalidate();
			}
			else if ( e.Button == m_validateButton )
			{
				using ( m_waitDialog = new WaitAsyncOperationDialog() )
				{
				}
			}
		}

		/// <summary>
		/// Runs off the UI thread and posts the outcome to ValidateItemsCompleted through
		/// BeginInvoke; results holds a (name, code) pair only for entries whose code is non-zero,
		/// and any exception is passed along with the partial results.
		/// </summary>
		public void ValidateItemsAsync( string[] validateItems )
		{
			var results = new List<KeyValuePair<string, int>>( validateItems.Length );
			try
			{
				int[] errors = new int[1];
				for ( int i = 0; i < validateItems.Length; i++ )
				{
					if ( errors[ i ] != 0 )
						results.Add( new KeyValuePair<string, int>( validateItems[ i ], errors[ i ] ) );
				}

				BeginInvoke( new ValidateItemsCompleteHandler( ValidateItemsCompleted ),
					results, null );
			}
			catch ( Exception ex )
			{
				BeginInvoke( new ValidateItemsCompleteHandler( ValidateItemsCompleted ), results, ex );
			}
		}

		/// <summary>
		/// Closes m_waitDialog on every path except when m_isStop is set. A failure is logged as a
		/// warning; a non-empty result opens the error list dialog, and an empty one shows a
		/// success message.
		/// </summary>
		private void ValidateItemsCompleted( List<KeyValuePair<string, int>> results, Exception e )
		{
			if ( m_isStop )
				return;

			if ( e != null )
			{
				Log.TraceWarning( Log.System,
					new OPCException( Strings.ErrorWhenValidateOPCTags, e ) );
				m_waitDialog.Close();
				return;
			}

			if ( results.Count != 0 )
			{
				using ( var dlg = new ValidateOPCItemErrorsDialog( results ) )
					dlg.ShowDialog();
			}
			else
			{
				MessageBox.Show( Strings.ValidateItemsOK, HostConfiguration.Instance.Name,
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
					UIUtilities.CreateMessageBoxOptions( this ) );
			}

			m_waitDialog.Close();
		}

		/// <summary>
		/// Worker-thread loader for the sources of each area in needRefresh. Each area is browsed
		/// with its ParentNames as the root, and every source is wrapped in an Item that remembers
		/// that root. allItems[i] belongs to needRefresh[i], the pairing RefreshSourcesComplete
		/// relies on.
		/// </summary>
		private void RefreshSourcesAsync( List<Area> needRefresh )
		{
			// The UI changes are posted to the UI thread; while loading, both toolbars are
			// disabled and the marquee runs.
			BeginInvoke( (SimpleAction) ( () =>
			{
				m_updateListProgressBar.Visible = true;
				m_listCommandsToolBar.Enabled = false;
				m_commandsToolBar.Enabled = false;
				m_updateListProgressBar.MarqueeAnimationSpeed = 100;
			} ) );

			var exceptions = new List<Exception>( 10 );
			var allItems = new List<List<Item>>( needRefresh.Count );
			try
			{
				// An early return posts no completion, but finally still re-enables the toolbars.
				if ( m_isStop )
					return;

				foreach ( Area area in needRefresh )
				{
					if ( m_isStop )
						return;

					var currentItems = new List<Item>( 10 );
					allItems.Add( currentItems );

					// A fresh server connection is opened and disposed for each area.
					using ( var serverHelp = OPCAEServer.Create( ServerInfo.Id, ComputerName ) )
					{
						BrowseElement[] opcItems = serverHelp.Browse( area.ParentNames,
							OPCAEBrowseType.Source, string.Empty );
						foreach ( BrowseElement item in opcItems )
						{
							if ( m_isStop )
								return;

							currentItems.Add( new Item( item, area.ParentNames ) );
						}
					}
				}

				BeginInvoke( new RefreshItemsCompleteHandler( RefreshSourcesComplete ), needRefresh,
					allItems, exceptions.ToArray() );
			}
			catch ( Exception ex )
			{
				// On failure allItems can be shorter than needRefresh; RefreshSourcesComplete
				// returns before pairing them whenever any exception is passed.
				exceptions.Add( ex );
				if ( !m_isStop )
				{
					BeginInvoke( new RefreshItemsCompleteHandler( RefreshSourcesComplete ), needRefresh,
						allItems, exceptions.ToArray() );
				}
			}
			finally
			{
				BeginInvoke( (SimpleAction) ( () =>
				{
					m_updateListProgressBar.Visible = false;
					m_listCommandsToolBar.Enabled = true;
					m_commandsToolBar.Enabled = true;
					m_updateListProgressBar.MarqueeAnimationSpeed = 0;
				} ) );
			}
		}

		/// <summary>
		/// On the UI thread: stores each loaded list on its area and then links the loaded items to
		/// the current selection. Any error is logged as one compound warning, and in that case no
		/// area is updated.
		/// </summary>
		private void RefreshSourcesComplete( List<Area> needRefresh, List<List<Item>> allItems,
			Exception[] e )
		{
			if ( m_isStop )
				return;

			if ( e != null && e.Length != 0 )
			{
				Log.TraceWarning( OPCAEClientLog.Trace,
					new OPCException( Strings.ErrorWhenUpdateOPCTags,
						new CompoundException( e ) ) );
				return;
			}

			for ( int i = 0; i < needRefresh.Count; i++ )
			{
				Area area = needRefresh[ i ];
				List<Item> items = allItems[ i ];
				area.Items = items;
			}

			using ( new AutoWaitCursor() )
			{
				// Each loaded item whose QualifiedName equals a chosen entry takes that entry's
				// place in m_selectedTags and is marked selected, so the list and grid share one
				// object. Example: a restored "Plant\Pump1" is swapped for the browsed item with
				// ParentNames "Plant" and tag "Pump1".
				foreach ( List<Item> items in allItems )
				{
					for ( int i = 0; i < items.Count; i++ )
					{
						for ( int j = 0; j < m_selectedTags.Count; j++ )
						{
							if ( items[ i ].QualifiedName.Equals( m_selectedTags[ j ].QualifiedName ) )
							{
								items[ i ].IsSelected = true;
								m_selectedTags[ j ] = items[ i ];
								break;
							}
						}
					}
				}

				if ( !m_showTagsInSubAreasButton.Pushed )
				{
					// In single-area mode the list is redrawn only if the tree still shows the
					// area that was loaded, so a slow load does not overwrite a list the user has
					// since moved away from.
					if ( m_areasTreeView.SelectedNode != null && needRefresh.Count > 0 &&
						 m_areasTreeView.SelectedNode.Tag == needRefresh[ 0 ] )
					{
						ShowSourcesInArea( (Area) m_areasTreeView.SelectedNode.Tag );
					}
				}
				else if ( m_areasTreeView.SelectedNode != null )
				{
					ShowSourcesInAreaThrowAllLevels( (Area) m_areasTreeView.SelectedNode.Tag );
				}
			}
		}

		/// <summary>
		/// Shows the area's sources if they are loaded; otherwise it starts a load, and the list
		/// keeps its current size until RefreshSourcesComplete redraws it.
		/// </summary>
		private void ShowSourcesInArea( Area area )
		{
			if ( area.Items == null )
			{
				var needRefresh = new List<Area> { area };
				m_thread.BeginInvoke( new Action<List<Area>>( RefreshSourcesAsync ), needRefresh );
			}
			else
			{
				UpdateTagsListViewSize( area.Items.Count );
			}
		}

		/// <summary>
		/// Worker-thread entry for the area browse; success or failure is posted to
		/// RefreshAreasCompleted, with whatever areas were gathered before a failure.
		/// </summary>
		private void RefreshAreasAsync()
		{
			var areas = new List<Area>( 10 );
			try
			{
				RefreshAreasAsyncRecursive( areas, string.Empty );
				BeginInvoke( new UpdateAreasCompleteHandler( RefreshAreasCompleted ), areas,
					null );
			}
			catch ( Exception ex )
			{
				BeginInvoke( new UpdateAreasCompleteHandler( RefreshAreasCompleted ), areas, ex );
			}
		}

		/// <summary>
		/// On failure it logs, closes the wait dialog and raises
		/// OnInitialRefreshCompletedWithError, leaving the old tree in place. On success it empties
		/// the source list and rebuilds the tree under a single root node.
		/// </summary>
		private void RefreshAreasCompleted( List<Area> areas, Exception e )
		{
			if ( e != null )
			{
				Log.TraceWarning( OPCAEClientLog.Trace,
					new OPCException( Strings.ErrorWhenUpdateOPCAreas, e ) );
				m_waitDialog.Close();
				EventHandler evenHandler = OnInitialRefreshCompletedWithError;
				evenHandler?.Invoke( this, EventArgs.Empty );
				return;
			}

			UpdateTagsListViewSize( 0 );

			m_areasTreeView.Nodes.Clear();

			// The root gets an empty Items list rather than null, so selecting the root never
			// triggers a source browse of its own.
			m_rootArea = new Area { Items = new List<Item>(), Areas = areas };
			var rootNode = new TreeNode( Strings.Root ) { Tag = m_rootArea };
			m_areasTreeView.Nodes.Add( rootNode );
			AddAreasRecursive( rootNode.Nodes, m_rootArea.Areas );
			rootNode.Expand();

			m_waitDialog.Close();
		}

		/// <summary>
		/// Depth-first walk of the area hierarchy: each area is browsed with its own QualifiedName
		/// as the parent root, and its children are added to its Areas list before its next sibling
		/// is visited. Each level opens its own server connection.
		/// </summary>
		private void RefreshAreasAsyncRecursive( ICollection<Area> areas, string parentNames )
		{
			using ( var serverHelp = OPCAEServer.Create( ServerInfo.Id, ComputerName ) )
			{
				BrowseElement[] opcItems = serverHelp.Browse( parentNames, OPCAEBrowseType.Area,
					m_browseFilter );
				foreach ( BrowseElement item in opcItems )
				{
					var area = new Area( item ) { ParentNames = item.QualifiedName };
					areas.Add( area );

					RefreshAreasAsyncRecursive( area.Areas, area.ParentNames );
				}
			}
		}

		/// <summary>
		/// Commands on the source list; the list and grid are refreshed after any of them runs.
		/// </summary>
		private void OnListCommandsToolBar( object sender, ToolBarButtonClickEventArgs e )
		{
			m_selectedTagsDataGridView.EndEdit();

			if ( e.Button == m_selectByMaskButton )
			{
				using ( var dialog = new EnterWildCardDialog() )
				{
					if ( dialog.ShowDialog() == DialogResult.OK )
					{
						using ( new AutoWaitCursor() )
						{
							// Reading Items[i] on a virtual list raises RetrieveVirtualItem, so
							// the mask is tested against the same text that is displayed.
							ListView.SelectedIndexCollection selected = m_tagsListView.SelectedIndices;
							selected.Clear();
							for ( int i = 0; i < m_tagsListView.VirtualListSize; i++ )
							{
								int subItemIndex = 0;
								// Column 0 holds the short name and column 1 the full path, so the
								// dialog's choice picks which one the mask is matched against.
								if ( !dialog.IsSelectByName )
									subItemIndex = 1;

								if ( RegexUtilities.IsMatchWildCard( dialog.Mask, m_tagsListView.Items[ i ].SubItems[ subItemIndex ].Text, RegexOptions.None ) )
									selected.Add( i );
							}
						}
					}
				}
				m_tagsListView.Focus();
			}
			else if ( e.Button == m_selectAllButton )
			{
				using ( new AutoWaitCursor() )
				{
					ListView.SelectedIndexCollection selected = m_tagsListView.SelectedIndices;
					selected.Clear();
					for ( int i = 0; i < m_tagsListView.VirtualListSize; i++ )
						selected.Add( i );
				}

				m_tagsListView.Focus();
			}
			else if ( e.Button == m_checkSelectedButton )
			{
				using ( new AutoWaitCursor() )
				{
					ListView.SelectedIndexCollection selected = m_tagsListView.SelectedIndices;
					for ( int i = 0; i < selected.Count; i++ )
					{
						var item = (Item) m_tagsListView.Items[ selected[ i ] ].Tag;
						// The IsSelected check keeps AddToSelected, which does not look for
						// duplicates, from adding an item twice.
						if ( !item.IsSelected )
							AddToSelected( item );
					}

					m_tagsListView.Invalidate();
					m_selectedTagsDataGridView.Invalidate();
				}

				m_tagsListView.Focus();
			}
			else if ( e.Button == m_uncheckSelectedButton )
			{
				using ( new AutoWaitCursor() )
				{
					ListView.SelectedIndexCollection selected = m_tagsListView.SelectedIndices;
					for ( int i = 0; i < selected.Count; i++ )
					{
						var item = (Item) m_tagsListView.Items[ selected[ i ] ].Tag;
						if ( item.IsSelected )
							RemoveFromSelected( item );
					}

					m_tagsListView.Invalidate();
					m_selectedTagsDataGridView.Invalidate();
				}

				m_tagsListView.Focus();
			}
			else if ( e.Button == m_checkAllButton )
			{
				using ( new AutoWaitCursor() )
				{
					for ( int i = 0; i < m_tagsListView.VirtualListSize; i++ )
					{
						var item = (Item) m_tagsListView.Items[ i ].Tag;
						if ( !item.IsSelected )
							AddToSelected( item );
					}

					m_tagsListView.Invalidate();
					m_selectedTagsDataGridView.Invalidate();
				}

				m_tagsListView.Focus();
			}
			else if ( e.Button == m_uncheckAllButton )
			{
				using ( new AutoWaitCursor() )
				{
					for ( int i = 0; i < m_tagsListView.VirtualListSize; i++ )
					{
						var item = (Item) m_tagsListView.Items[ i ].Tag;
						if ( item.IsSelected )
							RemoveFromSelected( item );
					}
				}

				m_tagsListView.Focus();
			}

			UpdateSelectedTagsListViewSize();
			m_selectedTagsDataGridView.Invalidate();
			m_tagsListView.Invalidate();
		}

		/// <summary>
		/// Refuses an empty name in column 0 of a row that maps to a chosen item; the extra
		/// trailing row is not checked.
		/// </summary>
		private void OnSelectedTagsDataGridViewCellValidating( object sender,
			DataGridViewCellValidatingEventArgs e )
		{
			if ( e.RowIndex >= m_selectedTags.Count )
				return;

			if ( e.ColumnIndex == 0 && ( (string) e.FormattedValue ).Length == 0 )
			{
				MessageBox.Show( Strings.ErrorEnterTagName, HostConfiguration.Instance.Name,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
					UIUtilities.CreateMessageBoxOptions( this ) );

				e.Cancel = true;
			}
		}

		private void OnAreasTreeViewAfterSelect( object sender, TreeViewEventArgs e )
		{
			// Ignored while RefreshAreas rebuilds the tree, since the nodes being added would
			// otherwise each start a load.
			if ( m_isStop )
				return;

			var area = (Area) e.Node.Tag;
			if ( !m_showTagsInSubAreasButton.Pushed )
				ShowSourcesInArea( area );
			else
				ShowSourcesInAreaThrowAllLevels( area );
		}

		/// <summary>
		/// e.Item must be set on every call, so a row with two blank cells is assigned first and
		/// replaced only when the index resolves to an item. The state image index and Checked both
		/// come from IsSelected, where 1 is the checked image.
		/// </summary>
		private void OnTagsListViewRetrieveVirtualItem( object sender, RetrieveVirtualItemEventArgs e )
		{
			e.Item = new ListViewItem( new[] {
				"", ""
			} );
			if ( m_areasTreeView.SelectedNode == null )
				return;

			var area = (Area) m_areasTreeView.SelectedNode.Tag;
			if ( area.Items == null )
				return;

			Item item = null;
			if ( !m_showTagsInSubAreasButton.Pushed )
			{
				if ( e.ItemIndex < area.Items.Count )
					item = area.Items[ e.ItemIndex ];
			}
			else
			{
				if ( !FindItemByIndexInAreaThrowAllLevels( area, e.ItemIndex, out item ) )
					item = null;
			}

			if ( item != null )
			{
				e.Item = new ListViewItem( new[] {
					item.Tag.Name, string.Format( "{0}\\{1}", item.ParentNames, item.Tag.QualifiedName )
				} ) {
					Tag = item,
					StateImageIndex = item.IsSelected ? 1 : 0,
					Checked = item.IsSelected
				};
			}
		}

		/// <summary>
		/// Toggles selection only when the click lands on a row's state image; clicks on the text
		/// just select the row.
		/// </summary>
		private void OnTagsListViewClick( object sender, EventArgs e )
		{
			ListViewHitTestInfo info = m_tagsListView.HitTest(
				m_tagsListView.PointToClient( Control.MousePosition ) );

			if ( info.Location == ListViewHitTestLocations.StateImage && info.Item != null && info.Item.Tag != null )
			{
				ListViewItem item = info.Item;
				var tag = (Item) item.Tag;
				if ( tag.IsSelected )
					RemoveFromSelected( tag );
				else
					AddToSelected( tag );

				UpdateSelectedTagsListViewSize();
				m_tagsListView.Invalidate( item.Bounds );
				m_selectedTagsDataGridView.Invalidate();
			}
		}

		/// <summary>
		/// Double-clicking a node's label adds or removes the Area itself, since Area is an Item,
		/// as a chosen entry.
		/// </summary>
		private void OnAreasTreeView_DoubleClick( object sender, EventArgs e )
		{
			TreeViewHitTestInfo info =
				m_areasTreeView.HitTest( m_areasTreeView.PointToClient( Control.MousePosition ) );

			if ( info.Location == TreeViewHitTestLocations.Label && info.Node != null )
			{
				TreeNode item = info.Node;
				var tag = (Item) item.Tag;
				if ( tag.IsSelected )
					RemoveFromSelected( tag );
				else
					AddToSelected( tag );

				UpdateSelectedTagsListViewSize();
				m_areasTreeView.Invalidate( item.Bounds );
				m_selectedTagsDataGridView.Invalidate();
			}
		}

		/// <summary>
		/// Column 0 shows a source as ParentNames\tag name when a parent is known, otherwise the
		/// stored name alone, which is what restored entries show. Column 1 shows the node type.
		/// The trailing extra row gets no value.
		/// </summary>
		private void OnSelectedTagsDataGridViewCellValueNeeded( object sender,
			DataGridViewCellValueEventArgs e )
		{
			if ( e.RowIndex < m_selectedTags.Count )
			{
				Item item = m_selectedTags[ e.RowIndex ];
				if ( e.ColumnIndex == 0 )
				{
					if ( item.Tag.NodeType == OPCAEBrowseType.Source )
					{
						e.Value = !string.IsNullOrEmpty( m_selectedTags[ e.RowIndex ].ParentNames )
							? string.Format( "{0}\\{1}", m_selectedTags[ e.RowIndex ].ParentNames,
								m_selectedTags[ e.RowIndex ].Tag.QualifiedName )
							: m_selectedTags[ e.RowIndex ].Tag.QualifiedName;
					}
					else
					{
						e.Value = m_selectedTags[ e.RowIndex ].Tag.QualifiedName;
					}
				}

				if ( e.ColumnIndex == 1 )
					e.Value = item.Tag.NodeType;
			}
		}

		private void OnSelectedTagsDataGridViewCellValuePushed( object sender,
			DataGridViewCellValueEventArgs e )
		{
		}

		private void OnSelectedTagsDataGridViewCellBeginEdit( object sender,
			DataGridViewCellCancelEventArgs e )
		{
		}

		private void OnSelectedTagsDataGridViewDefaultValuesNeeded( object sender,
			DataGridViewRowEventArgs e )
		{
			// A new row starts with an empty name, so the validation cast in CellValidating has a
			// string to work on.
			e.Row.Cells[ 0 ].Value = string.Empty;
		}

		private void OnSelectedTagsDataGridViewUserAddedRow( object sender, DataGridViewRowEventArgs e )
		{
		}

		/// <summary>
		/// Keeps m_selectedTags in step with rows the user deletes. Deleting the extra trailing row
		/// removes the last chosen entry instead, unless none exist.
		/// </summary>
		private void OnSelectedTagsDataGridViewUserDeletingRow( object sender,
			DataGridViewRowCancelEventArgs e )
		{
			if ( e.Row.Index < m_selectedTags.Count )
				RemoveFromSelected( m_selectedTags[ e.Row.Index ] );

			else if ( e.Row.Index == m_selectedTags.Count && e.Row.Index != 0 )
				RemoveFromSelected( m_selectedTags[ e.Row.Index - 1 ] );
		}

		/// <summary>
		/// Subscribing to DataError, even with an empty body, stops the grid from showing its
		/// default data error dialog.
		/// </summary>
		private void OnSelectedTagsDataGridViewDataError( object sender,
			DataGridViewDataErrorEventArgs e )
		{
		}

		/// <summary>
		/// Collects the area and every descendant whose Items is still null, parents before
		/// children.
		/// </summary>
		private static void GetAreasNeedRefreshRecursive( Area area, ICollection<Area> needRefresh )
		{
			if ( area.Items == null )
				needRefresh.Add( area );

			foreach ( Area subArea in area.Areas )
				GetAreasNeedRefreshRecursive( subArea, needRefresh );
		}

		/// <summary>
		/// Sums loaded items over the area and all descendants; an unloaded area counts as zero.
		/// The result is the list size used in sub-area mode.
		/// </summary>
		private static int GetItemsCountInAreaThrowAllLevelsRecursive( Area area )
		{
			int sum = area.Items == null ? 0 : area.Items.Count;
			foreach ( Area subArea in area.Areas )
				sum += GetItemsCountInAreaThrowAllLevelsRecursive( subArea );

			return sum;
		}

		/// <summary>
		/// Maps a flat list index to an item in the same order the count is taken: the area's own
		/// items first, then each sub-area depth-first. Example: root with 2 items, sub-area A with
		/// 3 and B with 1 gives a count of 6, and index 4 resolves to A.Items[2].
		/// </summary>
		private static bool FindItemByIndexInAreaThrowAllLevels( Area area, int index,
			out Item item )
		{
			int currentIndex = 0;
			return FindItemByIndexInAreaThrowAllLevelsRecursive( area, index, ref currentIndex,
				out item );
		}

		private static bool FindItemByIndexInAreaThrowAllLevelsRecursive( Area area, int index,
			ref int currentIndex, out Item item )
		{
			// An area whose sources are not loaded yet has null Items and contributes no rows, the
			// same as in the count.
			for ( int i = 0; area.Items != null && i < area.Items.Count; i++ )
			{
				if ( currentIndex == index )
				{
					item = area.Items[ i ];
					return true;
				}

				currentIndex++;
			}

			// currentIndex is shared by reference, so it keeps counting across sibling sub-areas.
			foreach ( Area subArea in area.Areas )
			{
				if ( FindItemByIndexInAreaThrowAllLevelsRecursive( subArea, index, ref currentIndex,
					out item ) )
				{
					return true;
				}
			}

			// On a miss, item gets an empty placeholder; callers go by the return value.
			item = new Item();
			return false;
		}

		/// <summary>
		/// Mirrors the Area tree as tree nodes, each tagged with its Area so selection handlers can
		/// cast Node.Tag back.
		/// </summary>
		private static void AddAreasRecursive( TreeNodeCollection nodes, IEnumerable<Area> areas )
		{
			foreach ( Area item in areas )
			{
				var node = new TreeNode( item.Name ) { Tag = item };
				nodes.Add( node );

				AddAreasRecursive( node.Nodes, item.Areas );
			}
		}

		/// <summary>
		/// Does not check for duplicates; callers test IsSelected first.
		/// </summary>
		private void AddToSelected( Item item )
		{
			item.IsSelected = true;
			m_selectedTags.Add( item );
		}

		/// <summary>
		/// Entries are matched on Tag.QualifiedName rather than the combined QualifiedName; only
		/// the first match is removed, and the passed item's flag is cleared.
		/// </summary>
		private void RemoveFromSelected( Item item )
		{
			for ( int i = 0; i < m_selectedTags.Count; i++ )
			{
				if ( m_selectedTags[ i ].Tag.QualifiedName != null && m_selectedTags[ i ].Tag.QualifiedName.Equals( item.Tag.QualifiedName ) )
				{
					item.IsSelected = false;
					m_selectedTags.RemoveAt( i );
					return;
				}
			}
		}

		#endregion

		#region Public functions

		/// <summary>
		/// Returns one pair per chosen entry in grid order: (full source name, "") for a source,
		/// ("", area name) for an area. Example: source "Plant\Pump1" yields ("Plant\Pump1", "").
		/// </summary>
		public IList<KeyValuePair<string,string>> GetSelectedSources()
		{
			var sources = new List<KeyValuePair<string, string>>();
			foreach ( Item item in m_selectedTags )
			{
				BrowseElement tagItem = item.Tag;
				string source = string.Empty;
				string area = string.Empty;
				if ( tagItem.NodeType == OPCAEBrowseType.Source )
					source = item.QualifiedName;

				if ( tagItem.NodeType == OPCAEBrowseType.Area )
					area = item.QualifiedName;

				sources.Add( new KeyValuePair<string, string>( source, area ) );
			}

			return sources;
		}

		/// <summary>
		/// Replaces the selection with placeholder items built from saved names, sources first and
		/// then areas. They are swapped for browsed items when an area containing them is loaded.
		/// </summary>
		public void SetSelectedOPCItems( string[] sources, string[] areas )
		{
			Constraints.CheckNotNull( sources, "sources" );

			m_selectedTags.Clear();
			m_selectedTags.Capacity = sources.Length + areas.Length;
			for ( int i = 0; i < sources.Length; i++ )
			{
				var item = new Item();
				string source = sources[ i ];
				item.Tag.NodeType = OPCAEBrowseType.Source;
				item.Tag.QualifiedName = source;
				// Stored through the setter so the full saved name is kept for matching; for areas
				// the setter ignores it and the getter returns Tag.QualifiedName, which holds the
				// same string.
				item.QualifiedName = source;
				item.Tag.Name = source;
				item.IsSelected = true;
				m_selectedTags.Add( item );
			}

			for ( int i = 0; i < areas.Length; i++ )
			{
				var item = new Item();
				string area = areas[ i ];
				item.Tag.NodeType = OPCAEBrowseType.Area;
				item.Tag.QualifiedName = area;
				item.QualifiedName = area;
				item.Tag.Name = area;
				item.IsSelected = true;
				m_selectedTags.Add( item );
			}

			UpdateSelectedTagsListViewSize();
			m_selectedTagsDataGridView.Invalidate();
		}

		/// <summary>
		/// Rebuilds the virtual grid with one row per chosen entry plus one trailing row, and
		/// updates the count label. Failures are logged, not thrown.
		/// </summary>
		private void UpdateSelectedTagsListViewSize()
		{
			try
			{
				m_selectedTagsDataGridView.Rows.Clear();
				m_selectedTagsDataGridView.RowCount = m_selectedTags.Count + 1;
				m_selectedTagsLabel.Text = StringUtilities.Format( Strings.SelectedOPCTagsCount, m_selectedTags.Count );
			}
			catch ( Exception ex )
			{
				OPCAEClientLog.Trace.TraceData( TraceEventType.Error, 0, ex );
			}
		}

		#endregion

		#region // Overridden methods

		/// <summary>
		/// Setting m_isStop first makes a running worker loop and any queued completion handlers
		/// stop before the worker thread is disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				m_isStop = true;

				if ( m_thread != null )
				{
					m_thread.Dispose();
					m_thread = null;
				}

				if ( components != null )
					components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Designer-built layout: a group box with a main split. The left side holds a tree/list
		/// split, with the area tree and its refresh and sub-areas toolbar on one side and the
		/// virtual source list with its command toolbar and marquee bar on the other. The right
		/// side holds the virtual chosen-items grid and its toolbar. All three toolbars share one
		/// image list.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SelectOPCTagsControl ) );
			this.m_mainSplit = new System.Windows.Forms.SplitContainer();
			this.m_treeAndListSplit = new System.Windows.Forms.SplitContainer();
			this.m_areasTreeView = new System.Windows.Forms.TreeView();
			this.m_commandsToolbarPanel = new System.Windows.Forms.Panel();
			this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
			this.m_refreshAllButton = new System.Windows.Forms.ToolBarButton();
			this.m_separator1 = new System.Windows.Forms.ToolBarButton();
			this.m_showTagsInSubAreasButton = new System.Windows.Forms.ToolBarButton();
			this.m_commandsToolBarImageList = new System.Windows.Forms.ImageList( this.components );
			this.m_banchesLabel = new System.Windows.Forms.Label();
			this.m_tagsListView = new System.Windows.Forms.ListView();
			this.m_nameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_fullNameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_tagsListStateImageList = new System.Windows.Forms.ImageList( this.components );
			this.m_listCommandsToolbarPanel = new System.Windows.Forms.Panel();
			this.m_updateListProgressBar = new System.Windows.Forms.ProgressBar();
			this.m_listCommandsToolBar = new System.Windows.Forms.ToolBar();
			this.m_selectByMaskButton = new System.Windows.Forms.ToolBarButton();
			this.m_selectAllButton = new System.Windows.Forms.ToolBarButton();
			this.m_seperator2 = new System.Windows.Forms.ToolBarButton();
			this.m_checkSelectedButton = new System.Windows.Forms.ToolBarButton();
			this.m_uncheckSelectedButton = new System.Windows.Forms.ToolBarButton();
			this.m_seperator4 = new System.Windows.Forms.ToolBarButton();
			this.m_checkAllButton = new System.Windows.Forms.ToolBarButton();
			this.m_uncheckAllButton = new System.Windows.Forms.ToolBarButton();
			this.m_tagsLabel = new System.Windows.Forms.Label();
			this.m_selectedTagsDataGridView = new System.Windows.Forms.DataGridView();
			this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_typeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_selectedTagsToolbarPanel = new System.Windows.Forms.Panel();
			this.m_selectedTagsToolBar = new System.Windows.Forms.ToolBar();
			this.m_selectedTagsSelectByMaskButton = new System.Windows.Forms.ToolBarButton();
			this.m_selectedTagsSelectAllButton = new System.Windows.Forms.ToolBarButton();
			this.m_separator5 = new System.Windows.Forms.ToolBarButton();
			this.m_removeSelectedButton = new System.Windows.Forms.ToolBarButton();
			this.m_removeAllButton = new System.Windows.Forms.ToolBarButton();
			this.m_separator4 = new System.Windows.Forms.ToolBarButton();
			this.m_validateButton = new System.Windows.Forms.ToolBarButton();
			this.m_selectedTagsLabel = new System.Windows.Forms.Label();
			this.m_groupBox = new System.Windows.Forms.GroupBox();
			this.m_mainSplit.Panel1.SuspendLayout();
			this.m_mainSplit.Panel2.SuspendLayout();
			this.m_mainSplit.SuspendLayout();
			this.m_treeAndListSplit.Panel1.SuspendLayout();
			this.m_treeAndListSplit.Panel2.SuspendLayout();
			this.m_treeAndListSplit.SuspendLayout();
			this.m_commandsToolbarPanel.SuspendLayout();
			this.m_listCommandsToolbarPanel.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize) ( this.m_selectedTagsDataGridView ) ).BeginInit();
			this.m_selectedTagsToolbarPanel.SuspendLayout();
			this.m_groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_mainSplit
			// 
			resources.ApplyResources( this.m_mainSplit, "m_mainSplit" );
			this.m_mainSplit.Name = "m_mainSplit";
			// 
			// m_mainSplit.Panel1
			// 
			this.m_mainSplit.Panel1.Controls.Add( this.m_treeAndListSplit );
			// 
			// m_mainSplit.Panel2
			// 
			this.m_mainSplit.Panel2.Controls.Add( this.m_selectedTagsDataGridView );
			this.m_mainSplit.Panel2.Controls.Add( this.m_selectedTagsToolbarPanel );
			this.m_mainSplit.Panel2.Controls.Add( this.m_selectedTagsLabel );
			// 
			// m_treeAndListSplit
			// 
			resources.ApplyResources( this.m_treeAndListSplit, "m_treeAndListSplit" );
			this.m_treeAndListSplit.Name = "m_treeAndListSplit";
			// 
			// m_treeAndListSplit.Panel1
			// 
			this.m_treeAndListSplit.Panel1.Controls.Add( this.m_areasTreeView );
			this.m_treeAndListSplit.Panel1.Controls.Add( this.m_commandsToolbarPanel );
			this.m_treeAndListSplit.Panel1.Controls.Add( this.m_banchesLabel );
			// 
			// m_treeAndListSplit.Panel2
			// 
			this.m_treeAndListSplit.Panel2.Controls.Add( this.m_tagsListView );
			this.m_treeAndListSplit.Panel2.Controls.Add( this.m_listCommandsToolbarPanel );
			this.m_treeAndListSplit.Panel2.Controls.Add( this.m_tagsLabel );
			// 
			// m_areasTreeView
			// 
			resources.ApplyResources( this.m_areasTreeView, "m_areasTreeView" );
			this.m_areasTreeView.HideSelection = false;
			this.m_areasTreeView.Name = "m_areasTreeView";
			this.m_areasTreeView.PathSeparator = ".";
			this.m_areasTreeView.DoubleClick += new System.EventHandler( this.OnAreasTreeView_DoubleClick );
			this.m_areasTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.OnAreasTreeViewAfterSelect );
			// 
			// m_commandsToolbarPanel
			// 
			this.m_commandsToolbarPanel.Controls.Add( this.m_commandsToolBar );
			resources.ApplyResources( this.m_commandsToolbarPanel, "m_commandsToolbarPanel" );
			this.m_commandsToolbarPanel.Name = "m_commandsToolbarPanel";
			// 
			// m_commandsToolBar
			// 
			resources.ApplyResources( this.m_commandsToolBar, "m_commandsToolBar" );
			this.m_commandsToolBar.Buttons.AddRange( new System.Windows.Forms.ToolBarButton[] {
            this.m_refreshAllButton,
            this.m_separator1,
            this.m_showTagsInSubAreasButton} );
			this.m_commandsToolBar.Divider = false;
			this.m_commandsToolBar.ImageList = this.m_commandsToolBarImageList;
			this.m_commandsToolBar.Name = "m_commandsToolBar";
			this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler( this.OnCommandsToolBar );
			// 
			// m_refreshAllButton
			// 
			resources.ApplyResources( this.m_refreshAllButton, "m_refreshAllButton" );
			this.m_refreshAllButton.Name = "m_refreshAllButton";
			// 
			// m_separator1
			// 
			this.m_separator1.Name = "m_separator1";
			this.m_separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_showTagsInSubAreasButton
			// 
			resources.ApplyResources( this.m_showTagsInSubAreasButton, "m_showTagsInSubAreasButton" );
			this.m_showTagsInSubAreasButton.Name = "m_showTagsInSubAreasButton";
			this.m_showTagsInSubAreasButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// m_commandsToolBarImageList
			// 
			this.m_commandsToolBarImageList.ImageStream = ( (System.Windows.Forms.ImageListStreamer) ( resources.GetObject( "m_commandsToolBarImageList.ImageStream" ) ) );
			this.m_commandsToolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_commandsToolBarImageList.Images.SetKeyName( 0, "Refresh.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 1, "ShowAsGroup.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 2, "EditMask.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 3, "SelectAll.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 4, "CheckOne.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 5, "UnCheck.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 6, "CheckAll.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 7, "UnCheckAll.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 8, "DeleteItem.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 9, "Delete.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 10, "check.ico" );
			this.m_commandsToolBarImageList.Images.SetKeyName( 11, "Type.ico" );
			// 
			// m_banchesLabel
			// 
			resources.ApplyResources( this.m_banchesLabel, "m_banchesLabel" );
			this.m_banchesLabel.Name = "m_banchesLabel";
			// 
			// m_tagsListView
			// 
			this.m_tagsListView.CheckBoxes = true;
			this.m_tagsListView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.m_nameColumnHeader,
            this.m_fullNameColumnHeader} );
			resources.ApplyResources( this.m_tagsListView, "m_tagsListView" );
			this.m_tagsListView.FullRowSelect = true;
			this.m_tagsListView.GridLines = true;
			this.m_tagsListView.HideSelection = false;
			this.m_tagsListView.Name = "m_tagsListView";
			this.m_tagsListView.ShowItemToolTips = true;
			this.m_tagsListView.StateImageList = this.m_tagsListStateImageList;
			this.m_tagsListView.UseCompatibleStateImageBehavior = false;
			this.m_tagsListView.View = System.Windows.Forms.View.Details;
			this.m_tagsListView.VirtualMode = true;
			this.m_tagsListView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler( this.OnTagsListViewRetrieveVirtualItem );
			this.m_tagsListView.Click += new System.EventHandler( this.OnTagsListViewClick );
			// 
			// m_nameColumnHeader
			// 
			resources.ApplyResources( this.m_nameColumnHeader, "m_nameColumnHeader" );
			// 
			// m_fullNameColumnHeader
			// 
			resources.ApplyResources( this.m_fullNameColumnHeader, "m_fullNameColumnHeader" );
			// 
			// m_tagsListStateImageList
			// 
			this.m_tagsListStateImageList.ImageStream = ( (System.Windows.Forms.ImageListStreamer) ( resources.GetObject( "m_tagsListStateImageList.ImageStream" ) ) );
			this.m_tagsListStateImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_tagsListStateImageList.Images.SetKeyName( 0, "UnCheck.ico" );
			this.m_tagsListStateImageList.Images.SetKeyName( 1, "CheckOne.ico" );
			// 
			// m_listCommandsToolbarPanel
			// 
			this.m_listCommandsToolbarPanel.Controls.Add( this.m_updateListProgressBar );
			this.m_listCommandsToolbarPanel.Controls.Add( this.m_listCommandsToolBar );
			resources.ApplyResources( this.m_listCommandsToolbarPanel, "m_listCommandsToolbarPanel" );
			this.m_listCommandsToolbarPanel.Name = "m_listCommandsToolbarPanel";
			// 
			// m_updateListProgressBar
			// 
			resources.ApplyResources( this.m_updateListProgressBar, "m_updateListProgressBar" );
			this.m_updateListProgressBar.Name = "m_updateListProgressBar";
			this.m_updateListProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// m_listCommandsToolBar
			// 
			resources.ApplyResources( this.m_listCommandsToolBar, "m_listCommandsToolBar" );
			this.m_listCommandsToolBar.Buttons.AddRange( new System.Windows.Forms.ToolBarButton[] {
            this.m_selectByMaskButton,
            this.m_selectAllButton,
            this.m_seperator2,
            this.m_checkSelectedButton,
            this.m_uncheckSelectedButton,
            this.m_seperator4,
            this.m_checkAllButton,
            this.m_uncheckAllButton} );
			this.m_listCommandsToolBar.Divider = false;
			this.m_listCommandsToolBar.ImageList = this.m_commandsToolBarImageList;
			this.m_listCommandsToolBar.Name = "m_listCommandsToolBar";
			this.m_listCommandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler( this.OnListCommandsToolBar );
			// 
			// m_selectByMaskButton
			// 
			resources.ApplyResources( this.m_selectByMaskButton, "m_selectByMaskButton" );
			this.m_selectByMaskButton.Name = "m_selectByMaskButton";
			// 
			// m_selectAllButton
			// 
			resources.ApplyResources( this.m_selectAllButton, "m_selectAllButton" );
			this.m_selectAllButton.Name = "m_selectAllButton";
			// 
			// m_seperator2
			// 
			this.m_seperator2.Name = "m_seperator2";
			this.m_seperator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_checkSelectedButton
			// 
			resources.ApplyResources( this.m_checkSelectedButton, "m_checkSelectedButton" );
			this.m_checkSelectedButton.Name = "m_checkSelectedButton";
			// 
			// m_uncheckSelectedButton
			// 
			resources.ApplyResources( this.m_uncheckSelectedButton, "m_uncheckSelectedButton" );
			this.m_uncheckSelectedButton.Name = "m_uncheckSelectedButton";
			// 
			// m_seperator4
			// 
			this.m_seperator4.Name = "m_seperator4";
			this.m_seperator4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_checkAllButton
			// 
			resources.ApplyResources( this.m_checkAllButton, "m_checkAllButton" );
			this.m_checkAllButton.Name = "m_checkAllButton";
			// 
			// m_uncheckAllButton
			// 
			resources.ApplyResources( this.m_uncheckAllButton, "m_uncheckAllButton" );
			this.m_uncheckAllButton.Name = "m_uncheckAllButton";
			// 
			// m_tagsLabel
			// 
			resources.ApplyResources( this.m_tagsLabel, "m_tagsLabel" );
			this.m_tagsLabel.Name = "m_tagsLabel";
			// 
			// m_selectedTagsDataGridView
			// 
			this.m_selectedTagsDataGridView.AllowUserToAddRows = false;
			this.m_selectedTagsDataGridView.AllowUserToResizeRows = false;
			this.m_selectedTagsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_selectedTagsDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.m_selectedTagsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_selectedTagsDataGridView.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.m_nameColumn,
            this.m_typeColumn} );
			resources.ApplyResources( this.m_selectedTagsDataGridView, "m_selectedTagsDataGridView" );
			this.m_selectedTagsDataGridView.Name = "m_selectedTagsDataGridView";
			this.m_selectedTagsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_selectedTagsDataGridView.VirtualMode = true;
			this.m_selectedTagsDataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler( this.OnSelectedTagsDataGridViewUserDeletingRow );
			this.m_selectedTagsDataGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler( this.OnSelectedTagsDataGridViewCellBeginEdit );
			this.m_selectedTagsDataGridView.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler( this.OnSelectedTagsDataGridViewUserAddedRow );
			this.m_selectedTagsDataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler( this.OnSelectedTagsDataGridViewCellValueNeeded );
			this.m_selectedTagsDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler( this.OnSelectedTagsDataGridViewCellValidating );
			this.m_selectedTagsDataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler( this.OnSelectedTagsDataGridViewDefaultValuesNeeded );
			this.m_selectedTagsDataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler( this.OnSelectedTagsDataGridViewCellValuePushed );
			this.m_selectedTagsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler( this.OnSelectedTagsDataGridViewDataError );
			// 
			// m_nameColumn
			// 
			resources.ApplyResources( this.m_nameColumn, "m_nameColumn" );
			this.m_nameColumn.Name = "m_nameColumn";
			// 
			// m_typeColumn
			// 
			resources.ApplyResources( this.m_typeColumn, "m_typeColumn" );
			this.m_typeColumn.Name = "m_typeColumn";
			// 
			// m_selectedTagsToolbarPanel
			// 
			this.m_selectedTagsToolbarPanel.Controls.Add( this.m_selectedTagsToolBar );
			resources.ApplyResources( this.m_selectedTagsToolbarPanel, "m_selectedTagsToolbarPanel" );
			this.m_selectedTagsToolbarPanel.Name = "m_selectedTagsToolbarPanel";
			// 
			// m_selectedTagsToolBar
			// 
			resources.ApplyResources( this.m_selectedTagsToolBar, "m_selectedTagsToolBar" );
			this.m_selectedTagsToolBar.Buttons.AddRange( new System.Windows.Forms.ToolBarButton[] {
            this.m_selectedTagsSelectByMaskButton,
            this.m_selectedTagsSelectAllButton,
            this.m_separator5,
            this.m_removeSelectedButton,
            this.m_removeAllButton,
            this.m_separator4,
            this.m_validateButton} );
			this.m_selectedTagsToolBar.Divider = false;
			this.m_selectedTagsToolBar.ImageList = this.m_commandsToolBarImageList;
			this.m_selectedTagsToolBar.Name = "m_selectedTagsToolBar";
			this.m_selectedTagsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler( this.OnSelectedTagsToolBar );
			// 
			// m_selectedTagsSelectByMaskButton
			// 
			resources.ApplyResources( this.m_selectedTagsSelectByMaskButton, "m_selectedTagsSelectByMaskButton" );
			this.m_selectedTagsSelectByMaskButton.Name = "m_selectedTagsSelectByMaskButton";
			// 
			// m_selectedTagsSelectAllButton
			// 
			resources.ApplyResources( this.m_selectedTagsSelectAllButton, "m_selectedTagsSelectAllButton" );
			this.m_selectedTagsSelectAllButton.Name = "m_selectedTagsSelectAllButton";
			// 
			// m_separator5
			// 
			this.m_separator5.Name = "m_separator5";
			this.m_separator5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_removeSelectedButton
			// 
			resources.ApplyResources( this.m_removeSelectedButton, "m_removeSelectedButton" );
			this.m_removeSelectedButton.Name = "m_removeSelectedButton";
			// 
			// m_removeAllButton
			// 
			resources.ApplyResources( this.m_removeAllButton, "m_removeAllButton" );
			this.m_removeAllButton.Name = "m_removeAllButton";
			// 
			// m_separator4
			// 
			this.m_separator4.Name = "m_separator4";
			this.m_separator4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			resources.ApplyResources( this.m_separator4, "m_separator4" );
			// 
			// m_validateButton
			// 
			resources.ApplyResources( this.m_validateButton, "m_validateButton" );
			this.m_validateButton.Name = "m_validateButton";
			// 
			// m_selectedTagsLabel
			// 
			resources.ApplyResources( this.m_selectedTagsLabel, "m_selectedTagsLabel" );
			this.m_selectedTagsLabel.Name = "m_selectedTagsLabel";
			// 
			// m_groupBox
			// 
			this.m_groupBox.BackColor = System.Drawing.Color.Transparent;
			this.m_groupBox.Controls.Add( this.m_mainSplit );
			resources.ApplyResources( this.m_groupBox, "m_groupBox" );
			this.m_groupBox.Name = "m_groupBox";
			this.m_groupBox.TabStop = false;
			// 
			// SelectOPCTagsControl
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.m_groupBox );
			this.Name = "SelectOPCTagsControl";
			this.m_mainSplit.Panel1.ResumeLayout( false );
			this.m_mainSplit.Panel2.ResumeLayout( false );
			this.m_mainSplit.ResumeLayout( false );
			this.m_treeAndListSplit.Panel1.ResumeLayout( false );
			this.m_treeAndListSplit.Panel2.ResumeLayout( false );
			this.m_treeAndListSplit.ResumeLayout( false );
			this.m_commandsToolbarPanel.ResumeLayout( false );
			this.m_commandsToolbarPanel.PerformLayout();
			this.m_listCommandsToolbarPanel.ResumeLayout( false );
			this.m_listCommandsToolbarPanel.PerformLayout();
			( (System.ComponentModel.ISupportInitialize) ( this.m_selectedTagsDataGridView ) ).EndInit();
			this.m_selectedTagsToolbarPanel.ResumeLayout( false );
			this.m_selectedTagsToolbarPanel.PerformLayout();
			this.m_groupBox.ResumeLayout( false );
			this.ResumeLayout( false );

		}
        /// <summary>
        /// Controls created in InitializeComponent; their events are wired to the handlers above.
        /// </summary>
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox m_groupBox;
		private System.Windows.Forms.ToolBar m_commandsToolBar;
		private System.Windows.Forms.ToolBar m_selectedTagsToolBar;
		private System.Windows.Forms.SplitContainer m_mainSplit;
		private System.Windows.Forms.SplitContainer m_treeAndListSplit;
		private System.Windows.Forms.TreeView m_areasTreeView;
		private System.Windows.Forms.DataGridView m_selectedTagsDataGridView;
		private System.Windows.Forms.Label m_banchesLabel;
		private System.Windows.Forms.Label m_tagsLabel;
		private System.Windows.Forms.Label m_selectedTagsLabel;
		private System.Windows.Forms.ListView m_tagsListView;
		private System.Windows.Forms.ColumnHeader m_nameColumnHeader;
		private System.Windows.Forms.ColumnHeader m_fullNameColumnHeader;
        private System.Windows.Forms.ToolBarButton m_refreshAllButton;
        private System.Windows.Forms.ToolBarButton m_showTagsInSubAreasButton;
        private System.Windows.Forms.ToolBarButton m_separator1;
        private System.Windows.Forms.Panel m_commandsToolbarPanel;
        private System.Windows.Forms.ImageList m_commandsToolBarImageList;
        private System.Windows.Forms.Panel m_selectedTagsToolbarPanel;
        private System.Windows.Forms.ToolBarButton m_selectedTagsSelectAllButton;
		private System.Windows.Forms.ToolBarButton m_removeSelectedButton;
        private System.Windows.Forms.Panel m_listCommandsToolbarPanel;
		private System.Windows.Forms.ToolBar m_listCommandsToolBar;
		private System.Windows.Forms.ToolBarButton m_selectByMaskButton;
		private System.Windows.Forms.ToolBarButton m_checkSelectedButton;
		private System.Windows.Forms.ToolBarButton m_selectAllButton;
        private System.Windows.Forms.ToolBarButton m_uncheckSelectedButton;
        private System.Windows.Forms.ToolBarButton m_seperator2;
        private System.Windows.Forms.ProgressBar m_updateListProgressBar;
        private System.Windows.Forms.ToolBarButton m_selectedTagsSelectByMaskButton;
        private System.Windows.Forms.ToolBarButton m_checkAllButton;
		private System.Windows.Forms.ToolBarButton m_uncheckAllButton;
        private System.Windows.Forms.ToolBarButton m_seperator4;
        private System.Windows.Forms.ImageList m_tagsListStateImageList;
        private System.Windows.Forms.ToolBarButton m_removeAllButton;
        private System.Windows.Forms.ToolBarButton m_separator4;
        private System.Windows.Forms.ToolBarButton m_validateButton;
        private System.Windows.Forms.ToolBarButton m_separator5;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_typeColumn;
		#endregion
	}
}
