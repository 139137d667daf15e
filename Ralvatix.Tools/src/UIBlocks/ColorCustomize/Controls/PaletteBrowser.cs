/*
 * A TreeView that lists palette files from a fixed folder and a user folder, plus a built-in
 * default entry, and turns node selection into palette events. LoadPaletteList rebuilds the whole
 * tree recursively from disk. AddNewPaletteFile and DeletePalette change it one node at a time:
 * paths under UserPalettesPath go into the user subtree, and other paths are added as top-level
 * nodes. The Tag of each node added here is a FileTreeNodeTag holding its kind, path and
 * fixed/user kind, which the handlers use to swap folder icons and to raise BeforeSelectPalette
 * (cancellable) and AfterSelectPalette. The fPrgmSelecting flag keeps AfterSelectPalette from
 * firing for selections made in code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
	public class PaletteBrowser : TreeView
	{
		/// <summary>
		/// Folder nodes use the one-argument constructor, so their Name is null and their
		/// PaletteKind is the default, Fixed.
		/// </summary>
		internal class FileTreeNodeTag
		{
			public enum NodeKinds
			{
				Folder,
				PaletteFile
			}

			public enum PaletteKinds
			{
				Fixed,
				User
			}

			private NodeKinds nodeKind;
			public NodeKinds NodeKind
			{
				get { return nodeKind; }
			}

			private PaletteKinds paletteKind;
			public PaletteKinds PaletteKind
			{
				get { return paletteKind; }
			}

			/// <summary>
			/// For file nodes this is the full path; for the default node it is the display text.
			/// </summary>
			private string name;
			public string Name
			{
				get { return name; }
			}

			public FileTreeNodeTag(NodeKinds nodeKind)
			{
				this.nodeKind = nodeKind;
			}

			public FileTreeNodeTag(NodeKinds nodeKind, string name,
				PaletteKinds paletteKind)
			{
				this.nodeKind = nodeKind;
				this.name = name;
				this.paletteKind = paletteKind;
			}
		}

		private enum ImageIndexes
		{
			ClosedFolder,
			OpenFolder,
			File
		}

		/// <summary>
		/// Set just before code assigns SelectedNode. AfterSelect clears it and returns without
		/// raising AfterSelectPalette. When the handle exists, the caller clears it right after the
		/// assignment, because by then AfterSelect has run or will not run.
		/// </summary>
		private bool fPrgmSelecting;
		/// <summary>
		/// Given without the dot; AddDirectoryNode searches with "*." plus this value.
		/// </summary>
		private string paletteFileExt = "palette";
		
		private string fixedPalettesPath = "";
		private string userPalettesPath = "";
		/// <summary>
		/// Root node of the user subtree; AddNewUserPaletteFileNode recreates it when it is missing
		/// or when Nodes.Clear has detached it from this tree.
		/// </summary>
		private TreeNode tnodeUserPalettes;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imglistNodes;

		public event BeforeSelectPaletteEventHandler BeforeSelectPalette;
		public event AfterSelectPaletteEventHandler AfterSelectPalette;
		
		public string PaletteFileExtension
		{
			get { return paletteFileExt; }
			set { paletteFileExt = value; }
		}

		public string FixedPalettesPath
		{
			get { return fixedPalettesPath; }
			set { fixedPalettesPath = value; }
		}

		public string UserPalettesPath
		{
			get { return userPalettesPath; }
			set { userPalettesPath = value; }
		}

		public PaletteBrowser()
		{
			InitializeComponent();

			ShowNodeToolTips = true;
			ImageList = imglistNodes;
		}

		public void LoadPaletteList()
		{
			// Nodes are added in this order: fixed group, user group, then the default node last.
			// A folder that does not exist is skipped without notice.
			Nodes.Clear();

			if (Directory.Exists(fixedPalettesPath))
			{
				AddFixedPalettesNodes(fixedPalettesPath);
			}
			if (Directory.Exists(userPalettesPath))
			{
				AddUserPalettesNodes(userPalettesPath);
			}
			AddDefaultPaletteNode();
		}

		public void AddNewPaletteFile(string palettePath)
		{
			string s = UserPalettesPath;
			// UserPalettesPath must be non-empty. The trailing separator stops a sibling folder
			// from matching; for example, a user folder "Pal" would otherwise match a file in
			// "PalOld".
			if (UserPalettesPath[UserPalettesPath.Length - 1] != Path.DirectorySeparatorChar)
				s += Path.DirectorySeparatorChar;

			if (palettePath.StartsWith(s))
			{
				// Example: user path "P" and palettePath "P/Warm/sun.palette" give relativePath
				// "Warm/sun.palette", using the platform separator.
				string relativePath = palettePath.Substring(s.Length);

				AddNewUserPaletteFileNode(relativePath);
			}
			else
			{
				AddNewExternalPaletteFileNode(palettePath);
			}
		}

		public void SelectDefaultPalette()
		{
			foreach (TreeNode tnode in this.Nodes)
			{
				// Only top-level nodes are checked, which is where AddDefaultPaletteNode places
				// the default entry.
				if (tnode.Text == Resources.Strings.DefaultPalette)
				{
					fPrgmSelecting = true;
					SelectedNode = tnode;
					// With a handle, AfterSelect has run by now or will not run (same node, or
					// cancelled); without one, the selection waits for the handle and the flag too.
					if (IsHandleCreated) fPrgmSelecting = false;
					return;
				}
			}
		}

		public void DeletePalette(string palettePath)
		{
			RemovePaletteNode(palettePath,null);
		}

		private void AddFixedPalettesNodes(string path)
		{
			string s = Strings.FixedPalettes;
			TreeNode tnode = new TreeNode(s,(int)ImageIndexes.ClosedFolder,(int)ImageIndexes.ClosedFolder);
			tnode.Tag = new FileTreeNodeTag(FileTreeNodeTag.NodeKinds.Folder);
			Nodes.Add(tnode);

			// Passing false puts the directory's contents straight under the group node, without
			// an extra folder node named after the directory.
			AddDirectoryNode(path,tnode,FileTreeNodeTag.PaletteKinds.Fixed,false);
		}

		private void AddUserPalettesNodes(string path)
		{
			string s = Strings.UsersPalettes;
			tnodeUserPalettes = new TreeNode(s,(int)ImageIndexes.ClosedFolder,(int)ImageIndexes.ClosedFolder);
			tnodeUserPalettes.Tag = new FileTreeNodeTag(FileTreeNodeTag.NodeKinds.Folder);
			Nodes.Add(tnodeUserPalettes);

			AddDirectoryNode(path,tnodeUserPalettes,FileTreeNodeTag.PaletteKinds.User,false);
		}

		private void AddDefaultPaletteNode()
		{
			string s = Strings.DefaultPalette;
			TreeNode tnode = new TreeNode(s,(int)ImageIndexes.File,(int)ImageIndexes.File);
			// The default node's Name is its display text rather than a path, and it counts as
			// fixed, so the selection events report it as fixed.
			tnode.Tag = new FileTreeNodeTag(FileTreeNodeTag.NodeKinds.PaletteFile,s,FileTreeNodeTag.PaletteKinds.Fixed);
			Nodes.Add(tnode);
		}


		private void AddDirectoryNode(string path,TreeNode tnodeDest,FileTreeNodeTag.PaletteKinds paletteKind,bool createNew)
		{
			TreeNode newTnodeDestChild;

			if (createNew)
			{
				newTnodeDestChild = AddFolderNode(path,tnodeDest,paletteKind);
			}
			else
			{
				newTnodeDestChild = tnodeDest;
			}
			
			// Subdirectories are added before files, so in each folder node the subfolders are
			// listed before the palette files.
			string[] s = Directory.GetDirectories(path);
			foreach (string str in s)
				AddDirectoryNode(str,newTnodeDestChild,paletteKind,true);

			string[] tfiles = Directory.GetFiles(path,"*."+paletteFileExt);
			AddPaletteFileNodes(tfiles,newTnodeDestChild,paletteKind);
		}

		private TreeNode AddFolderNode(string path,TreeNode tnodeDest,FileTreeNodeTag.PaletteKinds paletteKind)
		{
			string s = Path.GetFileName(path);
			TreeNode tnodeNewNode = new TreeNode(s,(int)ImageIndexes.ClosedFolder,(int)ImageIndexes.ClosedFolder);
			tnodeNewNode.Tag = new FileTreeNodeTag(FileTreeNodeTag.NodeKinds.Folder);
			if (tnodeDest == null)
			{
				Nodes.Add(tnodeNewNode);
			}
			else
			{
				tnodeDest.Nodes.Add(tnodeNewNode);
			}
			return tnodeNewNode;
		}

		private void AddPaletteFileNodes(string[] files,TreeNode tnodeDest,FileTreeNodeTag.PaletteKinds paletteKind)
		{
			foreach (string file in files)
				AddPaletteFileNode(file,tnodeDest,paletteKind);
		}

		private TreeNode AddPaletteFileNode(string file,TreeNode tnodeDest,FileTreeNodeTag.PaletteKinds paletteKind)
		{
			string s = Path.GetFileNameWithoutExtension(file);
			TreeNode tnodeNewFile = new TreeNode(s,(int)ImageIndexes.File,(int)ImageIndexes.File);
			// The full path is stored as Name so that SearchFileNode and RemovePaletteNode can
			// match nodes by path; callers must pass paths in the same form for a match.
			tnodeNewFile.Tag = new FileTreeNodeTag(
				FileTreeNodeTag.NodeKinds.PaletteFile,
				Path.GetFullPath(file),paletteKind);
			if (tnodeDest == null)
			{
				Nodes.Add(tnodeNewFile);
			}
			else
			{
				tnodeDest.Nodes.Add(tnodeNewFile);
			}
			return tnodeNewFile;
		}

		private void AddNewUserPaletteFileNode(string relativePath)
		{
			// Each segment is matched against the existing folder nodes, and missing folders are
			// created. The last segment is treated as the file, and the
			// walk stops there.
			string[] nodes = relativePath.Split(Path.DirectorySeparatorChar);

			// Trace for "Warm/sun.palette": the first pass gives curPath P/Warm, which is not the
			// target, so the folder node "Warm" is found or created; the second pass reaches
			// P/Warm/sun.palette, which equals the target, so the file node is found or added and
			// then selected.
			string curPath = userPalettesPath;
			if (tnodeUserPalettes == null || tnodeUserPalettes.TreeView != this)
				AddUserPalettesNodes(userPalettesPath);
			TreeNode parent = tnodeUserPalettes;

			foreach (string s in nodes)
			{
				curPath = Path.Combine(curPath, s);

				string nodeFilename = Path.GetFileName(curPath);


				if (curPath == Path.Combine(userPalettesPath, relativePath)) // If file
				{
					parent.Expand();
					TreeNode tnodeExisting = SearchFileNode(parent.Nodes,curPath);
					if (tnodeExisting == null)
					{
						tnodeExisting = AddPaletteFileNode(curPath,parent,FileTreeNodeTag.PaletteKinds.User);
					}
					fPrgmSelecting = true;
					SelectedNode = tnodeExisting; // Auto call PaletteBrowser_AfterSelect
					if (IsHandleCreated) fPrgmSelecting = false;
					break;
				}

				// Folders are matched by display text among direct children only.
				TreeNode tnodeExistingFolder = SearchFolderNode(parent.Nodes,nodeFilename);
				if (tnodeExistingFolder != null)
				{
					parent.Expand();
					parent = tnodeExistingFolder;
				}
				else
				{
					// A newly created folder becomes the parent for the next segment, so the
					// following segments are built beneath it.
					parent = AddFolderNode(curPath,parent,FileTreeNodeTag.PaletteKinds.User);
				}
			}
		}

		private void AddNewExternalPaletteFileNode(string palettePath)
		{
			bool found = false;
			foreach (TreeNode us_tnode in this.Nodes)
			{
				// Only top-level nodes are searched, since external files are placed there. The
				// cast expects every top-level node to carry a FileTreeNodeTag, as all nodes this
				// class adds do.
				FileTreeNodeTag us_ftag = (FileTreeNodeTag)us_tnode.Tag;
				if (us_ftag.Name == palettePath && us_ftag.NodeKind == FileTreeNodeTag.NodeKinds.PaletteFile)
				{
					found = true;

					fPrgmSelecting = true;
					SelectedNode = us_tnode; // Auto call PaletteBrowser_AfterSelect
					if (IsHandleCreated) fPrgmSelecting = false;
					
					break;
				}
			}
			if (!found)
			{
				TreeNode tnodeNewPalette = AddPaletteFileNode(palettePath,null,FileTreeNodeTag.PaletteKinds.User);
				// The tooltip shows the full path because the node text is only the file name and
				// the node sits outside both folder groups; the constructor turns ShowNodeToolTips
				// on.
				tnodeNewPalette.ToolTipText = palettePath;

				fPrgmSelecting = true;
				SelectedNode = tnodeNewPalette; // Auto call PaletteBrowser_AfterSelect
				if (IsHandleCreated) fPrgmSelecting = false;
			}
		}

		private bool RemovePaletteNode(string palettePath, TreeNode tnode)
		{
			// Depth-first search: file children at this level are checked first, then folder
			// children are searched recursively. It stops after the first removal and returns
			// whether a node was removed.
			TreeNodeCollection cur_tnodes = (tnode == null) ? Nodes : tnode.Nodes;

			TreeNode tnodeMatch = SearchFileNode(cur_tnodes, palettePath);

			if (tnodeMatch != null)
			{
				cur_tnodes.Remove(tnodeMatch);
				return true;
			}
			foreach (TreeNode s_tnode in cur_tnodes)
			{
				FileTreeNodeTag s_ftag = (FileTreeNodeTag)s_tnode.Tag;
				if (s_ftag.NodeKind == FileTreeNodeTag.NodeKinds.Folder)
				{
					if (RemovePaletteNode(palettePath, s_tnode))
						return true;
				}
			}
			return false;
		}

		private TreeNode SearchFileNode(TreeNodeCollection nodes,string palettePath)
		{
			foreach (TreeNode tnode in nodes)
			{
				FileTreeNodeTag ftag = (FileTreeNodeTag)tnode.Tag;
				if (ftag.Name == palettePath && ftag.NodeKind == FileTreeNodeTag.NodeKinds.PaletteFile)
				{
					return tnode;
				}
			}
			return null;
		}

		private TreeNode SearchFolderNode(TreeNodeCollection nodes,string folderName)
		{
			foreach (TreeNode tnode in nodes)
			{
				FileTreeNodeTag ftag = (FileTreeNodeTag)tnode.Tag;
				if (tnode.Text == folderName && ftag.NodeKind == FileTreeNodeTag.NodeKinds.Folder)
				{
					return tnode;
				}
			}
			return null;
		}

		// Events

		private void PaletteBrowser_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			FileTreeNodeTag ftag = e.Node.Tag as FileTreeNodeTag;
			// Only folder icons switch between open and closed; the 'as' cast lets untagged nodes
			// pass without an error.
			if (ftag != null && ftag.NodeKind == FileTreeNodeTag.NodeKinds.Folder)
				e.Node.ImageIndex = e.Node.SelectedImageIndex = (int)ImageIndexes.OpenFolder;
		}

		private void PaletteBrowser_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			FileTreeNodeTag ftag = e.Node.Tag as FileTreeNodeTag;
			if (ftag != null && ftag.NodeKind == FileTreeNodeTag.NodeKinds.Folder)
				e.Node.ImageIndex = e.Node.SelectedImageIndex = (int)ImageIndexes.ClosedFolder;
		}

		private void PaletteBrowser_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			FileTreeNodeTag ftag = e.Node.Tag as FileTreeNodeTag;
			if (ftag != null)
			{
				if (ftag.NodeKind == FileTreeNodeTag.NodeKinds.PaletteFile)
				{
					if (BeforeSelectPalette != null)
					{
						// The second argument is true for fixed palettes, the default entry
						// included. Folder nodes never raise this event.
						BeforeSelectPaletteEventArgs args = 
							new BeforeSelectPaletteEventArgs(ftag.Name, ftag.PaletteKind == FileTreeNodeTag.PaletteKinds.Fixed);
						BeforeSelectPalette(this, args);
						// A handler that sets Cancel stops the selection, and AfterSelect then
						// does not run for that node.
						e.Cancel = args.Cancel;
					}
				}
			}
		}

		private void PaletteBrowser_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (fPrgmSelecting)
			{
				// The flag is consumed by exactly one AfterSelect, so the next user selection
				// raises the event again.
				fPrgmSelecting = false;
				return;
			}

			FileTreeNodeTag ftag = e.Node.Tag as FileTreeNodeTag;
			if (ftag != null)
			{
				if (ftag.NodeKind == FileTreeNodeTag.NodeKinds.PaletteFile &&
					AfterSelectPalette != null)
				{
					AfterSelectPalette(this, 
						new AfterSelectPaletteEventArgs(ftag.Name,ftag.PaletteKind == FileTreeNodeTag.PaletteKinds.Fixed));
				}
			}
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is released only on explicit disposal, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaletteBrowser));
			this.imglistNodes = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// imglistNodes
			// 
			this.imglistNodes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglistNodes.ImageStream")));
			this.imglistNodes.TransparentColor = System.Drawing.Color.Transparent;
			this.imglistNodes.Images.SetKeyName(0, "ClosedFolder.ico");
			this.imglistNodes.Images.SetKeyName(1, "OpenFolder.ico");
			this.imglistNodes.Images.SetKeyName(2, "PaletteFile.ico");
			// 
			// PaletteBrowser
			// 
			this.HotTracking = true;
			this.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.PaletteBrowser_BeforeExpand);
			this.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.PaletteBrowser_BeforeCollapse);
			this.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.PaletteBrowser_BeforeSelect);
			this.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.PaletteBrowser_AfterSelect);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
