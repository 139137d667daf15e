/*
 * Lets the user pick one tag in a project or library tree and edit, in a property grid, how the
 * pen limits in a PenLimitBindingsCollection are bound to that tag's attributes. OnLoad limits
 * both trees to tags and restores their saved tree state. It then shows the tree that matches
 * where the edited object's owner lives and refreshes the hint line. Each selection change
 * rebuilds the grid object through BindTargetTag and re-enables OK only while a tag is bound.
 * OnFormClosed writes the tree state back under the same keys.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Ralvatix.ObjectModel.ObjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ProjectManaging.Design;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.HistoricalService.Model.Design;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design {
	/// <summary>
	/// Editor form that binds pen limits to the attributes of a tag.
	/// </summary>
	public class LimitToAttributeGroupBinderEditorForm : Form {
		/// <summary>
		/// Keys under which each tree's state is fetched on load and saved on close; changing them
		/// loses state saved earlier.
		/// </summary>
		private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design.LimitBindingToAttributeGroupEditorForm.ProjectEditorControlEx";
		private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design.LimitBindingToAttributeGroupEditorForm.LibraryViewerControl";
		private const string HelpTopicId = "336TrendPenLink";

		/// <summary>
		/// Collection being edited; its Parent is handed to the binder and also starts the owner
		/// chain that ShowActualTreeView walks.
		/// </summary>
		private readonly PenLimitBindingsCollection _limitBindingPropsSet;
		/// <summary>
		/// Tag chosen in the visible tree; null until a tag is selected, and while null the OK
		/// button stays disabled.
		/// </summary>
		private TagDescriptor _bindTargetTag;
		/// <summary>
		/// Points at whichever browser ShowActualTreeView made visible; stays null until OnLoad
		/// runs, so selection events before then are ignored.
		/// </summary>
		private ProjectBrowserControl _currentProjectViewer;

		public LimitToAttributeGroupBinderEditorForm(PenLimitBindingsCollection penLimitBindingPropsSet) {
			if (penLimitBindingPropsSet == null) {
				throw new ArgumentNullException("penLimitBindingPropsSet");
			}
			_limitBindingPropsSet = penLimitBindingPropsSet;

			InitializeComponent();
			//
			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

			// Designer code sets MultiSelect to true, so this must follow InitializeComponent to
			// restrict the choice to a single tag.
			m_projectViewerControl.MultiSelect = false;
			m_libraryViewerControl.MultiSelect = false;
		}

		#region Handlers
		private void OnLoad(object sender, EventArgs e) {
			// 1. Configure project viewer controls.
			m_projectViewerControl.SetShowTypes(new Type[] { typeof(TagDescriptor) });
			m_libraryViewerControl.SetShowTypes(new Type[] { typeof(TagDescriptor) });

			// 2. Configure projectviewer control before next state inition operation.
			TreeViewState projectState = TreeViewState.GetState(ProjectViewerControlStateKey);
			// Applies the state stored under the key to the tree; the matching Save happens in
			// OnFormClosed.
			projectState.Update(m_projectViewerControl.TreeBuilder.TreeView);
			TreeViewState libraryState = TreeViewState.GetState(LibraryViewerControlStateKey);
			libraryState.Update(m_libraryViewerControl.TreeBuilder.TreeView);

			// Has to run before any UpdateUI(false), because that overload reads
			// _currentProjectViewer. UpdateUI(true) below does not.
			ShowActualTreeView();

			// 5. Update UI.
			UpdateUI(true);
		}

		private void OnFormClosed(object sender, FormClosedEventArgs e) {
			// Save running state;
			TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectViewerControl.TreeBuilder.TreeView);
			TreeViewState.GetState(LibraryViewerControlStateKey).Save(m_libraryViewerControl.TreeBuilder.TreeView);
		}
		
		private void OnSelectedItemChanged(object sender, EventArgs e) {
			if(_currentProjectViewer == null) {
				return;
			}

			// The as-cast gives null for any node that is not a tag, which clears the grid and
			// disables OK.
			TagDescriptor SelectedTag = (_currentProjectViewer.SelectedNode as TagDescriptor);;
			BindTargetTag = SelectedTag;
			
			UpdateUI();
		}

		/// <summary>
		/// Write-only: a non-null tag gets a fresh binder over the collection, the tag and the
		/// collection's Parent, wrapped so the property grid can show it. Null empties the grid.
		/// </summary>
		private TagDescriptor BindTargetTag {
			set {
				_bindTargetTag = value;
				if(_bindTargetTag != null) {
					LimitToAttributeGroupBinder objForDesigner = new LimitToAttributeGroupBinder(_limitBindingPropsSet, _bindTargetTag, _limitBindingPropsSet.Parent);
					m_limitBindedAttributesGrid.SelectedObject = new CustomTypeDescriptorWrapper(objForDesigner);
				} else {
					m_limitBindedAttributesGrid.SelectedObject = null;
				}
			}
		}
		#endregion

		private void ShowActualTreeView() {
			bool showPrimary = true;

			// Four Owner steps up from the collection's Parent; the direct cast throws
			// InvalidCastException if a non-null object of another type sits there.
			ProjectItemBoundObject pib = (ProjectItemBoundObject)_limitBindingPropsSet.Parent.Owner.Owner.Owner.Owner;

			// Keeps the primary tree when the chain is short or its grand-owner is neither node
			// type.
			if (pib != null && pib.Owner != null && pib.Owner.Owner != null) {
				if (pib.Owner.Owner is TaggedObjectPrimaryTreeNode) {
					showPrimary = true;
				} else if (pib.Owner.Owner is TaggedObjectLibraryTreeNode) {
					showPrimary = false;
				}
			}

			if (showPrimary) {
				_currentProjectViewer = m_projectViewerControl;

				m_projectViewerControl.Visible = true;

				m_libraryViewerControl.Visible = false;
			} else {
				_currentProjectViewer = m_libraryViewerControl;

				m_projectViewerControl.Visible = false;
				m_libraryViewerControl.Visible = true;
			}
		}

		private void UpdateUI() {
			UpdateUI(false);
		}

		/// <summary>
		/// With isInitialCheck true the hint text is left as designed; only the OK state is
		/// computed.
		/// </summary>
		private void UpdateUI(bool isInitialCheck) {
			// Hint path
			// Check for Hint path of selected item
			bool HintPathIsCorrect = true;
			// HintPathIsCorrect is never set to false here, so OK depends only on whether a tag is
			// bound.
			if (!isInitialCheck) {
				if (_bindTargetTag == null) {
					TagDescriptor SelectedTag = (_currentProjectViewer.SelectedNode as TagDescriptor);
					if (SelectedTag == null) {
						// Non-tag selection: show the message and drop any earlier OK icon.
						m_hintPathTextBox.Text = Strings.Object_not_tag;
						m_hintPathPictureBox.Image = null;
					}
				} else {
					// Strings.Bind_ok is a format string whose first placeholder receives the
					// tag's hint path.
					m_hintPathTextBox.Text = string.Format(CultureInfo.InvariantCulture, Strings.Bind_ok, TagDescriptorLocator.GetHintPathFromItem(_bindTargetTag));
					m_hintPathPictureBox.Image = m_imageList.Images["Ok_small.ico"];
				}
			}

			// OK enable/disable
			m_OKButton.Enabled = HintPathIsCorrect && _bindTargetTag != null;
		}

		#region Handlers
		private void OnHelpButton_Click(object sender, EventArgs e) {
			HelpUtilities.ShowTopic(this, HelpTopicId);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The two viewers are disposed explicitly, but only when the components container
			// exists.
			if(disposing) {
				if(components != null) {
					components.Dispose();

					m_projectViewerControl.Dispose();
					m_libraryViewerControl.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LimitToAttributeGroupBinderEditorForm));
			this.m_bottomPanel = new System.Windows.Forms.Panel();
			this.m_hintPathPictureBox = new System.Windows.Forms.PictureBox();
			this.m_hintPathTextBox = new System.Windows.Forms.TextBox();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_leftPanel = new System.Windows.Forms.Panel();
			this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
			this.m_libraryViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
			this.m_selectTagLabel = new System.Windows.Forms.Label();
			this.m_splitter = new System.Windows.Forms.Splitter();
			this.m_rightPanel = new System.Windows.Forms.Panel();
			this.m_limitBindedAttributesGrid = new System.Windows.Forms.PropertyGrid();
			this.m_limitBindingsLabel = new System.Windows.Forms.Label();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_bottomPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).BeginInit();
			this.m_leftPanel.SuspendLayout();
			this.m_rightPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_bottomPanel
			// 
			this.m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_bottomPanel.Controls.Add(this.m_hintPathPictureBox);
			this.m_bottomPanel.Controls.Add(this.m_hintPathTextBox);
			this.m_bottomPanel.Controls.Add(this.m_bottomLabel);
			this.m_bottomPanel.Controls.Add(this.m_helpButton);
			this.m_bottomPanel.Controls.Add(this.m_cancelButton);
			this.m_bottomPanel.Controls.Add(this.m_OKButton);
			resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
			this.m_bottomPanel.Name = "m_bottomPanel";
			this.helpProvider1.SetShowHelp(this.m_bottomPanel, ((bool)(resources.GetObject("m_bottomPanel.ShowHelp"))));
			// 
			// m_hintPathPictureBox
			// 
			resources.ApplyResources(this.m_hintPathPictureBox, "m_hintPathPictureBox");
			this.m_hintPathPictureBox.Name = "m_hintPathPictureBox";
			this.helpProvider1.SetShowHelp(this.m_hintPathPictureBox, ((bool)(resources.GetObject("m_hintPathPictureBox.ShowHelp"))));
			this.m_hintPathPictureBox.TabStop = false;
			// 
			// m_hintPathTextBox
			// 
			resources.ApplyResources(this.m_hintPathTextBox, "m_hintPathTextBox");
			this.m_hintPathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_hintPathTextBox.Name = "m_hintPathTextBox";
			this.m_hintPathTextBox.ReadOnly = true;
			this.helpProvider1.SetShowHelp(this.m_hintPathTextBox, ((bool)(resources.GetObject("m_hintPathTextBox.ShowHelp"))));
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Name = "m_bottomLabel";
			this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
			// 
			// m_helpButton
			// 
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
			this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
			this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton_Click);
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
			// 
			// m_leftPanel
			// 
			this.m_leftPanel.Controls.Add(this.m_projectViewerControl);
			this.m_leftPanel.Controls.Add(this.m_libraryViewerControl);
			this.m_leftPanel.Controls.Add(this.m_selectTagLabel);
			resources.ApplyResources(this.m_leftPanel, "m_leftPanel");
			this.m_leftPanel.Name = "m_leftPanel";
			this.helpProvider1.SetShowHelp(this.m_leftPanel, ((bool)(resources.GetObject("m_leftPanel.ShowHelp"))));
			// 
			// m_projectViewerControl
			// 
			resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
			this.m_projectViewerControl.HideList = false;
			this.m_projectViewerControl.MultiSelect = true;
			this.m_projectViewerControl.Name = "m_projectViewerControl";
			this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Primary;
			this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Undefined;
			this.m_projectViewerControl.SelectedNode = null;
			this.helpProvider1.SetShowHelp(this.m_projectViewerControl, ((bool)(resources.GetObject("m_projectViewerControl.ShowHelp"))));
			this.m_projectViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
			// 
			// m_libraryViewerControl
			// 
			resources.ApplyResources(this.m_libraryViewerControl, "m_libraryViewerControl");
			this.m_libraryViewerControl.HideList = false;
			this.m_libraryViewerControl.MultiSelect = true;
			this.m_libraryViewerControl.Name = "m_libraryViewerControl";
			this.m_libraryViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Library;
			this.m_libraryViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Undefined;
			this.m_libraryViewerControl.SelectedNode = null;
			this.helpProvider1.SetShowHelp(this.m_libraryViewerControl, ((bool)(resources.GetObject("m_libraryViewerControl.ShowHelp"))));
			this.m_libraryViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
			// 
			// m_selectTagLabel
			// 
			resources.ApplyResources(this.m_selectTagLabel, "m_selectTagLabel");
			this.m_selectTagLabel.Name = "m_selectTagLabel";
			this.helpProvider1.SetShowHelp(this.m_selectTagLabel, ((bool)(resources.GetObject("m_selectTagLabel.ShowHelp"))));
			// 
			// m_splitter
			// 
			resources.ApplyResources(this.m_splitter, "m_splitter");
			this.m_splitter.Name = "m_splitter";
			this.helpProvider1.SetShowHelp(this.m_splitter, ((bool)(resources.GetObject("m_splitter.ShowHelp"))));
			this.m_splitter.TabStop = false;
			// 
			// m_rightPanel
			// 
			this.m_rightPanel.Controls.Add(this.m_limitBindedAttributesGrid);
			this.m_rightPanel.Controls.Add(this.m_limitBindingsLabel);
			resources.ApplyResources(this.m_rightPanel, "m_rightPanel");
			this.m_rightPanel.Name = "m_rightPanel";
			this.helpProvider1.SetShowHelp(this.m_rightPanel, ((bool)(resources.GetObject("m_rightPanel.ShowHelp"))));
			// 
			// m_limitBindedAttributesGrid
			// 
			resources.ApplyResources(this.m_limitBindedAttributesGrid, "m_limitBindedAttributesGrid");
			this.m_limitBindedAttributesGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_limitBindedAttributesGrid.Name = "m_limitBindedAttributesGrid";
			this.m_limitBindedAttributesGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.helpProvider1.SetShowHelp(this.m_limitBindedAttributesGrid, ((bool)(resources.GetObject("m_limitBindedAttributesGrid.ShowHelp"))));
			this.m_limitBindedAttributesGrid.ToolbarVisible = false;
			// 
			// m_limitBindingsLabel
			// 
			resources.ApplyResources(this.m_limitBindingsLabel, "m_limitBindingsLabel");
			this.m_limitBindingsLabel.Name = "m_limitBindingsLabel";
			this.helpProvider1.SetShowHelp(this.m_limitBindingsLabel, ((bool)(resources.GetObject("m_limitBindingsLabel.ShowHelp"))));
			// 
			// m_imageList
			// 
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imageList.Images.SetKeyName(0, "Ok_small.ico");
			this.m_imageList.Images.SetKeyName(1, "exclamation_small.ico");
			// 
			// LimitToAttributeGroupBinderEditorForm
			// 
			this.AcceptButton = this.m_OKButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.m_cancelButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_rightPanel);
			this.Controls.Add(this.m_splitter);
			this.Controls.Add(this.m_leftPanel);
			this.Controls.Add(this.m_bottomPanel);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MinimizeBox = false;
			this.Name = "LimitToAttributeGroupBinderEditorForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnLoad);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
			this.m_bottomPanel.ResumeLayout(false);
			this.m_bottomPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).EndInit();
			this.m_leftPanel.ResumeLayout(false);
			this.m_rightPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fields created and laid out by InitializeComponent.
		/// </summary>
		private Panel m_bottomPanel;
		private PictureBox m_hintPathPictureBox;
		private TextBox m_hintPathTextBox;
		private Label m_bottomLabel;
		private Button m_helpButton;
		private Button m_cancelButton;
		private Button m_OKButton;
		private Panel m_leftPanel;
		private ProjectBrowserControl m_projectViewerControl;
		private ProjectBrowserControl m_libraryViewerControl;
		private Label m_selectTagLabel;
		private Splitter m_splitter;
		private Panel m_rightPanel;
		private PropertyGrid m_limitBindedAttributesGrid;
		private Label m_limitBindingsLabel;
		private ImageList m_imageList;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.ComponentModel.IContainer components;
	}
}
