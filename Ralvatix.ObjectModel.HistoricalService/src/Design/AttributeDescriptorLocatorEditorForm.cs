/*
 * Runs a modal dialog in which the user picks either one attribute of a tag or a history source
 * (pen), and hands the result back as an AttributeDescriptorLocator. The constructor only stores
 * the incoming locator or pen. OnLoad then validates that input in CheckInputData, shows either
 * the project tree or the library tree in Initialiaze, and preselects the old node. After that,
 * every selection change goes through ValidateData, CheckSelectedAttribute and
 * CreateLocatorForSelectedAttribute into UpdateUI, which share m_selectedItem, m_locator and
 * m_historySource. Tree expansion state, window bounds and splitter distance are restored on load
 * and saved on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.Binding.Settings;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	public class AttributeDescriptorLocatorEditorForm : Form
	{
		/// <summary>
		/// Property-grid object with a single editable PathType property. It answers
		/// IPathTypeService queries by deferring to TagDescriptorLocator for the tag and context it
		/// was built with.
		/// </summary>
		private class PathTypeCustomTypeDescriptorWrapper : CustomTypeDescriptorWrapper, IServiceProvider, Ralvatix.Tools.Binding.IPathTypeService
		{
			private readonly TagDescriptor m_tag;

			private readonly object m_context;

			/// <summary>
			/// The base gets no wrapped target and becomes read-only when the context implements
			/// IReadOnlyState and reports IsReadOnly. PathType starts as the given locator's path
			/// type, or as the preferred type for the tag and context when the locator is null. A
			/// descriptor for the wrapper's own PathType property is then registered with the
			/// wrapper as owner, so grid edits land on this instance.
			/// </summary>
			[ReflectionPermission(SecurityAction.LinkDemand, MemberAccess = true)]
			public PathTypeCustomTypeDescriptorWrapper(Locator locator, TagDescriptor tag, object context)
				: base(null, context is IReadOnlyState && ((IReadOnlyState)context).IsReadOnly, (PropertiesStrategyBase)new MutablePropertiesStrategy())
			{
				PathType = locator?.PathType ?? TagDescriptorLocator.GetPreferredPathType(tag, context);
				m_tag = tag;
				m_context = context;
				MutablePropertiesStrategy mutablePropertiesStrategy = (MutablePropertiesStrategy)base.PropertiesStrategy;
				PropertyDescriptor oldPropertyDescriptor = TypeDescriptor.CreateProperty(base.GetType(), "PathType", typeof(Ralvatix.Tools.Binding.PathType));
				mutablePropertiesStrategy.Properties.Add(new PropertyDescriptorWrapper(oldPropertyDescriptor, this, base.IsReadOnly));
			}

			[Resources.LDisplayName("PathType")]
			[Resources.LCategory("DataExchange_category")]
			[Resources.LDescription("PathType_description")]
			public Ralvatix.Tools.Binding.PathType PathType { get; set; }

			/// <summary>
			/// Wrapped descriptors report their stored owner, which for the PathType descriptor is
			/// this wrapper; any other descriptor falls back to the wrapper itself.
			/// </summary>
			public override object GetPropertyOwner(PropertyDescriptor pd)
			{
				PropertyDescriptorWrapper propertyDescriptorWrapper = pd as PropertyDescriptorWrapper;
				if (propertyDescriptorWrapper != null)
				{
					return propertyDescriptorWrapper.Owner;
				}
				return this;
			}

			/// <summary>
			/// Only IPathTypeService is served; every other service type yields null.
			/// </summary>
			public object GetService(Type serviceType)
			{
				if (serviceType == typeof(Ralvatix.Tools.Binding.IPathTypeService))
				{
					return this;
				}
				return null;
			}

			public bool IsPathTypeSupported(Ralvatix.Tools.Binding.PathType pathType)
			{
				return TagDescriptorLocator.IsPathTypeSupported(m_tag, m_context, pathType);
			}
		}

		/// <summary>
		/// Which kind of node the current selection is. It decides what UpdateUI shows and how the
		/// AttributeDescriptorLocator getter builds its result.
		/// </summary>
		private enum SelectedItem
		{
			None,
			Tag,
			Pen
		}

		private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.ProjectViewerControl";

		private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.LibraryViewerControl";

		/// <summary>
		/// Holds the same text that GetDefaultSectionName returns as the configuration section
		/// name.
		/// </summary>
		public const string SectionName = "АttributeDescriptorLocatorEditor";

		/// <summary>
		/// None until a tag or a pen has been recognised; ValidateData resets it on every selection
		/// change.
		/// </summary>
		private AttributeDescriptorLocatorEditorForm.SelectedItem m_selectedItem;

		/// <summary>
		/// Working result: the validated input locator at first, then rebuilt from the current
		/// selection.
		/// </summary>
		private AttributeDescriptorLocator m_locator;

		/// <summary>
		/// Locator passed in by the caller. It stays unchanged so the dialog can tell "edit" from
		/// "create" and can enable the Clear button.
		/// </summary>
		private readonly AttributeDescriptorLocator m_oldLocator;

		/// <summary>
		/// Pen chosen in the project tree. The incoming pen is kept here only if its locator
		/// resolved in CheckInputData.
		/// </summary>
		private IHistorySource m_historySource;

		private readonly IHistorySource m_oldHistorySource;

		private readonly object m_context;

		/// <summary>
		/// Whichever of the two browser controls SetCurrentViewer made visible. All selection reads
		/// go through this field.
		/// </summary>
		private ProjectBrowserControl m_currentProjectViewer;

		private string m_helpString;

		/// <summary>
		/// True when the library tree is in use; it changes the hint shown for an unresolved tag
		/// attribute.
		/// </summary>
		private bool m_isLibrary;

		/// <summary>
		/// When set, UpdateUI always ends with the OK and Clear buttons disabled, whatever the
		/// selection.
		/// </summary>
		private readonly bool _isReadOnly;

#pragma warning disable CA2213 // Disposable fields should be disposed
		private IContainer components;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Panel m_bottomPanel;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private PictureBox m_hintPathPictureBox;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private TextBox m_hintPath;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Label m_bottomLabel;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Button m_helpButton;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Button m_cancelButton;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Button m_OKButton;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private SplitContainer m_splitContainer;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Label m_selectTagLabel;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private ProjectBrowserControl m_librariesViewerControl;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private ProjectBrowserControl m_projectViewerControl;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Label m_selectAttributeLabel;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private PropertyGrid m_locatorProperties;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private Button m_ClearButton;
#pragma warning restore CA2213 // Disposable fields should be disposed

#pragma warning disable CA2213 // Disposable fields should be disposed
		private AttributeSelectorControl m_attributeSelectorControl;
#pragma warning restore CA2213 // Disposable fields should be disposed

		/// <summary>
		/// Bitmaps converted once from icon resources and owned by the form; Dispose releases them.
		/// </summary>
		private readonly Bitmap m_OKIcon = Resources.LR.GetIcon("Ok_small.ico").ToBitmap();

		private readonly Bitmap m_errorIcon = Resources.LR.GetIcon("exclamation_small.ico").ToBitmap();

#pragma warning disable CA2213 // Disposable fields should be disposed
		private HelpProvider helpProvider1;
#pragma warning restore CA2213 // Disposable fields should be disposed

		/// <summary>
		/// Turns the pen into a locator through GetHistorySourceAttributeLocator and delegates to
		/// the locator constructor. It then records the pen, so the dialog opens in pen mode.
		/// </summary>
		public AttributeDescriptorLocatorEditorForm(IHistorySource pen, object context, bool isReadOnly)
			: this(GetHistorySourceAttributeLocator(pen, context), context, isReadOnly)
		{
			m_oldHistorySource = pen;
		}

		/// <summary>
		/// The designer sets MultiSelect to true on both viewers; it is switched off here so each
		/// viewer yields a single SelectedNode.
		/// </summary>
		public AttributeDescriptorLocatorEditorForm(AttributeDescriptorLocator locator, object context, bool isReadOnly)
		{
			InitializeComponent();
			m_projectViewerControl.MultiSelect = false;
			m_librariesViewerControl.MultiSelect = false;
			m_oldLocator = locator;
			m_context = context;
			_isReadOnly = isReadOnly;
		}

		/// <summary>
		/// Accepts the old locator only if it still finds a TagDescriptor that has an attribute
		/// with the stored name. Example: if the locator names attribute "Value" and the tag no
		/// longer has it, IndexByName returns -1 and m_locator stays null.
		/// </summary>
		private void CheckInputData()
		{
			if ((object)m_oldLocator != null && m_oldLocator.Find(m_context) is TagDescriptor tagDescriptor && tagDescriptor.AttributeDescriptors.IndexByName(m_oldLocator.AttributeDescriptorName) != -1)
			{
				m_locator = m_oldLocator;
			}
			// An incoming pen counts only when its locator resolved, so a pen whose tag or
			// attribute is gone leads CheckInitialPenState to report it as not found.
			m_historySource = (((object)m_locator == null) ? null : m_oldHistorySource);
		}

		public AttributeDescriptorLocator AttributeDescriptorLocator
		{
			// The getter has side effects: it overwrites m_locator from the current selection
			// before returning it.
			get
			{
				switch (m_selectedItem)
				{
				case SelectedItem.Tag:
					// Rebuilds from the selected attribute and the PathType currently in the
					// property grid, so path-type edits made after selecting take effect here.
					return m_locator = CreateLocatorForSelectedAttribute();
				// A pen is turned into a locator the same way the pen constructor does it.
				case SelectedItem.Pen:
					m_locator = GetHistorySourceAttributeLocator(m_historySource, m_context);
					break;
				}
				return m_locator;
			}
		}

		public Guid HistorySettingsGroupId
		{
			get
			{
				// Only meaningful for a pen selection; tag selections and no selection give
				// Guid.Empty.
				if (m_selectedItem != SelectedItem.Pen)
				{
					return Guid.Empty;
				}
				return m_historySource.SettingsGroupId;
			}
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// Pens can be picked only in the project tree; the library tree offers tags alone.
			m_projectViewerControl.SetShowTypes(new Type[2]
			{
				typeof(TagDescriptor),
				typeof(HistorySource)
			});
			m_librariesViewerControl.SetShowTypes(new Type[1]
			{
				typeof(TagDescriptor)
			});
			// Restores saved expansion state before any node is preselected.
			TreeViewState.GetState("Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.ProjectViewerControl").Update(m_projectViewerControl.TreeBuilder.TreeView);
			TreeViewState.GetState("Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.LibraryViewerControl").Update(m_librariesViewerControl.TreeBuilder.TreeView);
			// This test runs before CheckInputData, so m_historySource is still its default here
			// and the title depends on whether a locator or a source was passed in.
			if (m_oldLocator == null && m_oldHistorySource == null)
			{
				Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CreatePen;
				m_helpString = "334TrendAddPens";
			}
			else
			{
				Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.EditPen;
				m_helpString = "336TrendPenLink";
			}
			HelpUtilities.InitHelpProvider(ref helpProvider1, this, m_helpString);
			// CheckInputData must run before Initialiaze, because the preselection and the
			// CheckInitial*State methods read the m_locator and m_historySource it sets. Window
			// bounds are applied last from the per-user section, if one exists.
			CheckInputData();
			Initialiaze();
			LoadState(GetConfigurationSection(LoadConfiguration(), create: false));
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			// Tree state and window layout are persisted on every close, whether OK or Cancel.
			TreeViewState.GetState("Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.ProjectViewerControl").Save(m_projectViewerControl.TreeBuilder.TreeView);
			TreeViewState.GetState("Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.LibraryViewerControl").Save(m_librariesViewerControl.TreeBuilder.TreeView);
			SaveState();
		}

		private void OnSelectedItemChanged(object sender, EventArgs e)
		{
			ValidateData();
		}

		private void OnProjectViewerValidated(object sender, EventArgs e)
		{
			ValidateData();
		}

		/// <summary>
		/// Changing the attribute choice keeps the current selection mode and only recomputes the
		/// locator and the hint.
		/// </summary>
		private void OnSelectedAttributesChanged(object sender, EventArgs e)
		{
			CheckSelectedAttribute();
			UpdateUI();
		}

		private void CheckSelectedAttribute()
		{
			// Does nothing unless a tag node is selected.
			if (!(m_currentProjectViewer.SelectedNode is TagDescriptor tagDescriptor))
			{
				return;
			}
			// A fresh wrapper with no locator resets PathType to the preferred type for this tag.
			// CreateLocatorForSelectedAttribute reads that wrapper next.
			m_locatorProperties.SelectedObject = new PathTypeCustomTypeDescriptorWrapper(null, tagDescriptor, m_context);
			m_locator = CreateLocatorForSelectedAttribute();
			if (m_locator == null)
			{
				// With no valid attribute the grid is emptied, so no path type can be edited until
				// one is chosen.
				m_locatorProperties.SelectedObject = null;
			}
		}

		private void OnHelpButton(object sender, EventArgs e)
		{
			HelpUtilities.ShowTopic(this, m_helpString);
		}

		private void OnClearButtonClick(object sender, EventArgs e)
		{
			// WinForms copies the button's DialogResult (OK, set in the designer) to the form
			// before Click runs. Answering No sets it back to None so the dialog stays open.
			// Answering Yes unbinds the attribute selector and closes with OK.
			if (MessageBox.Show(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.DeleteAttributeLocatorQuestion, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				m_attributeSelectorControl.SelectProjectItemBoundObject((ProjectItemBoundObject)null, (List<AttributeSelectorControl.AttributeInfo>)null);
				base.DialogResult = DialogResult.OK;
			}
			else
			{
				base.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Resets the mode, picks the visible tree and preselects the old pen or tag. The selection
		/// handlers are attached only afterwards, so the programmatic preselection cannot reach
		/// ValidateData through them.
		/// </summary>
		private void Initialiaze()
		{
			m_selectedItem = SelectedItem.None;
			SetCurrentViewer();
			if (m_oldHistorySource != null)
			{
				// A pen carries no attribute choice, so the attribute label is blanked.
				m_selectAttributeLabel.Text = string.Empty;
				SelectNodeForPen();
			}
			else
			{
				SelectNodeForTag();
			}
			m_currentProjectViewer.SelectedItemChanged += OnSelectedItemChanged;
			m_currentProjectViewer.Validated += OnProjectViewerValidated;
			UpdateUI();
		}

		/// <summary>
		/// Clears the locator, the grid and the mode first, so nothing from the previous selection
		/// survives. Then it classifies the new node as tag, pen or neither.
		/// </summary>
		private void ValidateData()
		{
			m_locator = null;
			m_locatorProperties.SelectedObject = null;
			m_selectedItem = SelectedItem.None;
			if (m_currentProjectViewer.SelectedNode is TagDescriptor tagDescriptor)
			{
				m_selectedItem = SelectedItem.Tag;
				CheckSelectedAttribute();
				// The attribute list is refilled only when no locator came out of the current
				// choice; otherwise the existing list and its selection are kept.
				if (m_locator == null)
				{
					List<AttributeSelectorControl.AttributeInfo> list = new List<AttributeSelectorControl.AttributeInfo>();
					foreach (AttributeDescriptor attributeDescriptor in tagDescriptor.AttributeDescriptors)
					{
						// Each entry carries the attribute's name, its user-facing name and its
						// value type as text.
						list.Add(new AttributeSelectorControl.AttributeInfo(attributeDescriptor.Name, attributeDescriptor.UserName, attributeDescriptor.ValueType.ToString()));
					}
					m_attributeSelectorControl.SelectProjectItemBoundObject(tagDescriptor, list);
				}
				m_selectAttributeLabel.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.SelectAttribute;
			}
			else
			{
				m_attributeSelectorControl.AttributeListView.Items.Clear();
				m_selectAttributeLabel.Text = string.Empty;
				// A node that is neither a tag nor a pen leaves the mode at None, which disables
				// OK.
				if (m_currentProjectViewer.SelectedNode is HistorySource historySource)
				{
					m_historySource = historySource;
					m_selectedItem = SelectedItem.Pen;
				}
			}
			UpdateUI();
		}

		private void SelectNodeForPen()
		{
			m_currentProjectViewer.SelectedNode = m_oldHistorySource;
			m_selectedItem = SelectedItem.Pen;
			CheckInitialPenState();
		}

		private void SelectNodeForTag()
		{
			// If the old locator no longer finds its tag, nothing is preselected and the mode
			// stays None.
			if (m_oldLocator != null)
			{
				TagDescriptor tagDescriptor = (TagDescriptor)m_oldLocator.Find(m_context);
				if (tagDescriptor != null)
				{
					m_currentProjectViewer.SelectedNode = tagDescriptor;
					List<AttributeSelectorControl.AttributeInfo> list = new List<AttributeSelectorControl.AttributeInfo>();
					foreach (AttributeDescriptor attributeDescriptor in tagDescriptor.AttributeDescriptors)
					{
						list.Add(new AttributeSelectorControl.AttributeInfo(attributeDescriptor.Name, attributeDescriptor.UserName, attributeDescriptor.ValueType.ToString()));
					}
					// Preselects the old attribute by name. The wrapper is built from the old
					// locator so its path type is shown, not the preferred one.
					m_attributeSelectorControl.SelectProjectItemBoundObject(tagDescriptor, list, new string[] { m_oldLocator.AttributeDescriptorName });
					m_locatorProperties.SelectedObject = new PathTypeCustomTypeDescriptorWrapper(m_oldLocator, tagDescriptor, m_context);
					m_selectedItem = SelectedItem.Tag;
				}
			}
			CheckInitialTagState();
		}

		private void SetCurrentViewer()
		{
			// The context is adjusted to its tree node. A primary node selects the project tree
			// and a library node selects the library tree; both fields are left untouched for any
			// other node type.
			ObjectTreeNode objectTreeNode = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), m_context);
			if (objectTreeNode is TaggedObjectPrimaryTreeNode)
			{
				m_currentProjectViewer = m_projectViewerControl;
				m_projectViewerControl.Visible = true;
				m_librariesViewerControl.Visible = false;
				m_isLibrary = false;
			}
			else if (objectTreeNode is TaggedObjectLibraryTreeNode)
			{
				m_currentProjectViewer = m_librariesViewerControl;
				m_projectViewerControl.Visible = false;
				m_librariesViewerControl.Visible = true;
				m_isLibrary = true;
			}
		}

		private void UpdateUI()
		{
			switch (m_selectedItem)
			{
			case SelectedItem.Pen:
				CheckIUStateForPen();
				break;
			case SelectedItem.Tag:
				CheckIUStateForTag();
				break;
			case SelectedItem.None:
				m_hintPath.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.SelectTagOrPen;
				m_ClearButton.Enabled = false;
				m_OKButton.Enabled = false;
				m_hintPathPictureBox.Image = null;
				break;
			}
			// Read-only is applied after the switch, so it overrides whatever the current mode
			// enabled.
			if (_isReadOnly)
			{
				m_ClearButton.Enabled = false;
				m_OKButton.Enabled = false;
			}
		}

		private void CheckIUStateForPen()
		{
			if (m_historySource != null)
			{
				// Produces the PenFound text, the node's saved hint path, then tag and attribute
				// joined by dots; for tag "T" and attribute "A" it ends in ".T.A".
				m_hintPath.Text = string.Format(CultureInfo.InvariantCulture, "{0} - {1}.{2}.{3}", Ralvatix.ObjectModel.HistoricalService.Resources.Strings.PenFound, m_historySource.Node.SavedHintPath, m_historySource.Tag, m_historySource.Attribute);
				m_hintPathPictureBox.Image = m_OKIcon;
			}
			// Clear is offered only when a pen was passed in; OK needs a pen to be currently
			// chosen.
			m_ClearButton.Enabled = (m_oldHistorySource != null);
			m_OKButton.Enabled = (m_historySource != null);
		}

		private void CheckInitialPenState()
		{
			// Runs once at load: no input means nothing to report, and an input pen that
			// CheckInputData rejected is flagged with the error icon.
			if (m_oldHistorySource == null)
			{
				m_hintPath.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.NoPenAssigned;
				m_hintPathPictureBox.Image = null;
			}
			else if (m_historySource == null)
			{
				m_hintPath.Text = string.Format(CultureInfo.InvariantCulture, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.PenNotFoundInPath);
				m_hintPathPictureBox.Image = m_errorIcon;
			}
			m_OKButton.Enabled = (m_historySource != null);
		}

		private void CheckIUStateForTag()
		{
			if (m_locator == null)
			{
				if (!(m_currentProjectViewer.SelectedNode is TagDescriptor))
				{
					m_hintPath.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.Object_not_tag;
					m_hintPathPictureBox.Image = null;
				}
				else
				{
					m_hintPathPictureBox.Image = m_errorIcon;
					// The "tag in another group" hint appears only in the library tree when an
					// attribute is selected yet no locator could be built. Every other unresolved
					// tag case gets "attribute not selected".
					if ((m_attributeSelectorControl.GetSelectedAttributes().Length != 0) & m_isLibrary)
					{
						m_hintPath.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.TagInAnotherGroup;
					}
					else
					{
						m_hintPath.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.AttributeNotSelected;
					}
				}
			}
			// Checked separately so that a resolved locator always replaces any message set above
			// with its hint path and the OK icon.
			if (m_locator != null)
			{
				m_hintPath.Text = string.Format(CultureInfo.InvariantCulture, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.AttributeFoundInPath, m_locator.GetHintPath(m_context));
				m_hintPathPictureBox.Image = m_OKIcon;
			}
			// Clear needs an input locator; OK needs a current one.
			m_ClearButton.Enabled = (m_oldLocator != null);
			m_OKButton.Enabled = (m_locator != null);
		}

		/// <summary>
		/// Runs once at load: no input locator shows "none assigned", and one that failed
		/// CheckInputData shows its stale hint path with the error icon.
		/// </summary>
		private void CheckInitialTagState()
		{
			if (m_oldLocator == null)
			{
				m_hintPath.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.NoLocatorAssigned;
				m_hintPathPictureBox.Image = null;
			}
			else if (m_locator == null)
			{
				m_hintPath.Text = string.Format(CultureInfo.InvariantCulture, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.AttributeNotFoundInPath, m_oldLocator.GetHintPath(m_context));
				m_hintPathPictureBox.Image = m_errorIcon;
			}
			m_OKButton.Enabled = (m_locator != null);
		}

		/// <summary>
		/// Returns null for a non-tag node, an empty attribute choice, an unsupported path type or
		/// a failed Load. The first three need no further message here; the last two write their
		/// reason into the hint box. It relies on the grid holding a
		/// PathTypeCustomTypeDescriptorWrapper.
		/// </summary>
		private AttributeDescriptorLocator CreateLocatorForSelectedAttribute()
		{
			if (!(m_currentProjectViewer.SelectedNode is TagDescriptor tagDescriptor))
			{
				return null;
			}
			string[] selectedAttributes = m_attributeSelectorControl.GetSelectedAttributes();
			// The designer sets the selector to single selection, so only the first entry is used
			// below.
			if (selectedAttributes == null || selectedAttributes.Length == 0)
			{
				return null;
			}
			// The chosen path type is checked against the wrapper's supported set before
			// loading, so an unsupported type shows a message instead of failing inside Load.
			Ralvatix.Tools.Binding.PathType preferredPathType = ((PathTypeCustomTypeDescriptorWrapper)m_locatorProperties.SelectedObject).PathType;
			if (!((PathTypeCustomTypeDescriptorWrapper)m_locatorProperties.SelectedObject).IsPathTypeSupported(preferredPathType))
			{
				m_hintPath.Text = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.InvalidPathType;
				m_hintPathPictureBox.Image = m_errorIcon;
				return null;
			}
			try
			{
				return AttributeDescriptorLocator.Load(tagDescriptor, selectedAttributes[0], m_context, ((PathTypeCustomTypeDescriptorWrapper)m_locatorProperties.SelectedObject).PathType);
			}
			catch (Exception ex)
			{
				m_hintPath.Text = ex.Message;
				m_hintPathPictureBox.Image = m_errorIcon;
			}
			return null;
		}

		/// <summary>
		/// Resolves the pen to its primary tree node, that node's tagged object and then the tag
		/// the pen names. It returns null as soon as any step comes back null, and otherwise loads
		/// a locator for the pen's attribute with the preferred path type.
		/// </summary>
		private static AttributeDescriptorLocator GetHistorySourceAttributeLocator(IHistorySource pen, object context)
		{
			if (pen == null)
			{
				return null;
			}
			TaggedObjectPrimaryTreeNode taggedObjectPrimaryTreeNode = (TaggedObjectPrimaryTreeNode)pen.Node.Find(pen);
			if (taggedObjectPrimaryTreeNode == null)
			{
				return null;
			}
			ITaggedObject taggedObject = taggedObjectPrimaryTreeNode.PeekObject();
			if (taggedObject == null)
			{
				return null;
			}
			TagDescriptor tagDescriptor = taggedObject.TagDescriptors[pen.Tag];
			if (tagDescriptor == null)
			{
				return null;
			}
			return AttributeDescriptorLocator.Load(tagDescriptor, pen.Attribute, context, TagDescriptorLocator.GetPreferredPathType(tagDescriptor, context));
		}

		/// <summary>
		/// Fixed identifier used both as the key of this form's control element and for the
		/// section's ActiveTabId and FormId.
		/// </summary>
		private static Guid FormId => new Guid("{84C59544-3492-424a-89D6-1A5483EB73A0}");

		public static Configuration LoadConfiguration()
		{
			Configuration result;
			// Opening the per-user roaming and local assembly configuration is wrapped in a
			// FileSync scope named by a fixed identifier.
			using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				result = HostConfiguration.Instance.OpenAssemblyConfiguration("Ralvatix.ObjectModel.BindingWindows", ConfigurationUserLevel.PerUserRoamingAndLocal);
			}
			return result;
		}

		/// <summary>
		/// Reopens the configuration, creating the section if needed, writes the form's layout into
		/// it and saves.
		/// </summary>
		public void SaveState()
		{
			Configuration configuration = LoadConfiguration();
			ObjectBindingFormConfigurationSection configurationSection = GetConfigurationSection(configuration, create: true);
			SaveState(configurationSection);
			SaveConfiguration(configuration, this);
		}

		public static void SaveConfiguration(Configuration configuration, IWin32Window window)
		{
			try
			{
				// A failed save is logged against the given window and not rethrown, so closing
				// the form goes on.
				configuration.Save();
			}
			catch (Exception e)
			{
				Log.TraceError(ObjectModelLog.Trace, e, window);
			}
		}

		public static string GetDefaultSectionName()
		{
			return "АttributeDescriptorLocatorEditor";
		}

		public static ObjectBindingFormConfigurationSection GetConfigurationSection(Configuration configuration, bool create, string sectionName)
		{
#pragma warning disable BCA0011 // Missing cast
			ObjectBindingFormConfigurationSection objectBindingFormConfigurationSection = (ObjectBindingFormConfigurationSection)configuration.GetSection(sectionName);
#pragma warning restore BCA0011 // Missing cast
			// Returns null when the section is absent and create is false; LoadState treats null
			// as "nothing saved yet".
			if (objectBindingFormConfigurationSection == null & create)
			{
				objectBindingFormConfigurationSection = new ObjectBindingFormConfigurationSection();
				configuration.Sections.Add(sectionName, objectBindingFormConfigurationSection);
			}
			return objectBindingFormConfigurationSection;
		}

		public static ObjectBindingFormConfigurationSection GetConfigurationSection(Configuration configuration, bool create)
		{
			return GetConfigurationSection(configuration, create, GetDefaultSectionName());
		}

		public void SaveState(ObjectBindingFormConfigurationSection section)
		{
			SaveControlsState(section);
			section.WindowLocation = base.Location;
			section.WindowSize = base.Size;
			section.WindowState = base.WindowState;
			section.ActiveTabId = FormId;
			section.FormId = FormId;
		}

		public void LoadState(ObjectBindingFormConfigurationSection section)
		{
			// On first use there is no section, and the designer's layout stays in place.
			if (section != null)
			{
				base.Location = section.WindowLocation;
				base.Size = section.WindowSize;
				base.WindowState = section.WindowState;
				LoadControlsState(section);
			}
		}

		private void LoadControlsState(ObjectBindingFormConfigurationSection section)
		{
			// Only the main splitter distance is read back, from the element keyed by FormId's
			// string form.
			ObjectBindingControlConfigurationElement objectBindingControlConfigurationElement = section.Controls[FormId.ToString()];
			if (objectBindingControlConfigurationElement != null)
			{
				m_splitContainer.SplitterDistance = objectBindingControlConfigurationElement.MainSplitterDistance;
			}
		}

		private void SaveControlsState(ObjectBindingFormConfigurationSection section)
		{
			// Writes the main splitter distance and the current viewer's splitter distance into
			// the element keyed by FormId, creating the element if absent.
			ObjectBindingControlConfigurationElement objectBindingControlConfigurationElement = section.Controls[FormId.ToString()];
			if (objectBindingControlConfigurationElement == null)
			{
				objectBindingControlConfigurationElement = new ObjectBindingControlConfigurationElement();
				objectBindingControlConfigurationElement.ControlId = FormId;
				objectBindingControlConfigurationElement.MainSplitterDistance = m_splitContainer.SplitterDistance;
				objectBindingControlConfigurationElement.SecondarySplitterDistance = m_currentProjectViewer.GetSplitterDistance();
				section.Controls.Add(objectBindingControlConfigurationElement);
			}
			else
			{
				objectBindingControlConfigurationElement.ControlId = FormId;
				objectBindingControlConfigurationElement.MainSplitterDistance = m_splitContainer.SplitterDistance;
				objectBindingControlConfigurationElement.SecondarySplitterDistance = m_currentProjectViewer.GetSplitterDistance();
				section.Controls.Add(objectBindingControlConfigurationElement);
			}
		}

		/// <summary>
		/// Removes the Validated handler from the active viewer, disposes both viewers and the
		/// form's components, and releases the two bitmaps built from icons.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_currentProjectViewer != null)
				{
					m_currentProjectViewer.Validated -= OnProjectViewerValidated;
				}
				m_projectViewerControl.Dispose();
				m_librariesViewerControl.Dispose();
				components?.Dispose();
				m_OKIcon.Dispose();
				m_errorIcon.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the control tree; text, layout and help flags come from the form's resources. OK
		/// and Clear both carry DialogResult.OK and Cancel carries Cancel. The MultiSelect values
		/// set here are overridden by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(AttributeDescriptorLocatorEditorForm));
			m_splitContainer = new SplitContainer();
			m_projectViewerControl = new ProjectBrowserControl();
			m_librariesViewerControl = new ProjectBrowserControl();
			m_selectTagLabel = new Label();
			m_locatorProperties = new PropertyGrid();
			m_attributeSelectorControl = new AttributeSelectorControl();
			m_selectAttributeLabel = new Label();
			m_bottomPanel = new Panel();
			m_ClearButton = new Button();
			m_hintPathPictureBox = new PictureBox();
			m_hintPath = new TextBox();
			m_bottomLabel = new Label();
			m_helpButton = new Button();
			m_cancelButton = new Button();
			m_OKButton = new Button();
			helpProvider1 = new HelpProvider();
			m_splitContainer.Panel1.SuspendLayout();
			m_splitContainer.Panel2.SuspendLayout();
			m_splitContainer.SuspendLayout();
			m_bottomPanel.SuspendLayout();
			((ISupportInitialize)m_hintPathPictureBox).BeginInit();
			SuspendLayout();
			componentResourceManager.ApplyResources(m_splitContainer, "m_splitContainer");
			m_splitContainer.Name = "m_splitContainer";
			m_splitContainer.Panel1.Controls.Add(m_projectViewerControl);
			m_splitContainer.Panel1.Controls.Add(m_librariesViewerControl);
			m_splitContainer.Panel1.Controls.Add(m_selectTagLabel);
			helpProvider1.SetShowHelp(m_splitContainer.Panel1, (bool)componentResourceManager.GetObject("m_splitContainer.Panel1.ShowHelp"));
			m_splitContainer.Panel2.Controls.Add(m_attributeSelectorControl);
			m_splitContainer.Panel2.Controls.Add(m_selectAttributeLabel);
			m_splitContainer.Panel2.Controls.Add(m_locatorProperties);
			helpProvider1.SetShowHelp(m_splitContainer.Panel2, (bool)componentResourceManager.GetObject("m_splitContainer.Panel2.ShowHelp"));
			helpProvider1.SetShowHelp(m_splitContainer, (bool)componentResourceManager.GetObject("m_splitContainer.ShowHelp"));
			componentResourceManager.ApplyResources(m_projectViewerControl, "m_projectViewerControl");
			m_projectViewerControl.HideList = false;
			m_projectViewerControl.MultiSelect = true;
			m_projectViewerControl.Name = "m_projectViewerControl";
			m_projectViewerControl.ProjectBrowserType = ProjectBrowserType.Viewer;
			m_projectViewerControl.ProjectItemType = ProjectItemType.Normal;
			m_projectViewerControl.SelectedNode = null;
			helpProvider1.SetShowHelp(m_projectViewerControl, (bool)componentResourceManager.GetObject("m_projectViewerControl.ShowHelp"));
			componentResourceManager.ApplyResources(m_librariesViewerControl, "m_librariesViewerControl");
			m_librariesViewerControl.HideList = false;
			m_librariesViewerControl.MultiSelect = true;
			m_librariesViewerControl.Name = "m_librariesViewerControl";
			m_librariesViewerControl.ProjectBrowserType = ProjectBrowserType.Viewer;
			m_librariesViewerControl.ProjectItemType = ProjectItemType.Library;
			m_librariesViewerControl.SelectedNode = null;
			helpProvider1.SetShowHelp(m_librariesViewerControl, (bool)componentResourceManager.GetObject("m_librariesViewerControl.ShowHelp"));
			componentResourceManager.ApplyResources(m_selectTagLabel, "m_selectTagLabel");
			m_selectTagLabel.Name = "m_selectTagLabel";
			helpProvider1.SetShowHelp(m_selectTagLabel, (bool)componentResourceManager.GetObject("m_selectTagLabel.ShowHelp"));
			componentResourceManager.ApplyResources(m_locatorProperties, "m_locatorProperties");
			m_locatorProperties.Name = "m_locatorProperties";
			helpProvider1.SetShowHelp(m_locatorProperties, (bool)componentResourceManager.GetObject("m_locatorProperties.ShowHelp"));
			componentResourceManager.ApplyResources(m_attributeSelectorControl, "m_attributeSelectorControl");
			m_attributeSelectorControl.IsSingleSelection = true;
			m_attributeSelectorControl.Name = "m_attributeSelectorControl";
			helpProvider1.SetShowHelp(m_attributeSelectorControl, (bool)componentResourceManager.GetObject("m_attributeSelectorControl.ShowHelp"));
			m_attributeSelectorControl.SelectedAttributesChanged += OnSelectedAttributesChanged;
			componentResourceManager.ApplyResources(m_selectAttributeLabel, "m_selectAttributeLabel");
			m_selectAttributeLabel.Name = "m_selectAttributeLabel";
			helpProvider1.SetShowHelp(m_selectAttributeLabel, (bool)componentResourceManager.GetObject("m_selectAttributeLabel.ShowHelp"));
			m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
			m_bottomPanel.Controls.Add(m_ClearButton);
			m_bottomPanel.Controls.Add(m_hintPathPictureBox);
			m_bottomPanel.Controls.Add(m_hintPath);
			m_bottomPanel.Controls.Add(m_bottomLabel);
			m_bottomPanel.Controls.Add(m_helpButton);
			m_bottomPanel.Controls.Add(m_cancelButton);
			m_bottomPanel.Controls.Add(m_OKButton);
			componentResourceManager.ApplyResources(m_bottomPanel, "m_bottomPanel");
			m_bottomPanel.Name = "m_bottomPanel";
			helpProvider1.SetShowHelp(m_bottomPanel, (bool)componentResourceManager.GetObject("m_bottomPanel.ShowHelp"));
			componentResourceManager.ApplyResources(m_ClearButton, "m_ClearButton");
			m_ClearButton.DialogResult = DialogResult.OK;
			m_ClearButton.Name = "m_ClearButton";
			helpProvider1.SetShowHelp(m_ClearButton, (bool)componentResourceManager.GetObject("m_ClearButton.ShowHelp"));
			m_ClearButton.Click += OnClearButtonClick;
			componentResourceManager.ApplyResources(m_hintPathPictureBox, "m_hintPathPictureBox");
			m_hintPathPictureBox.Name = "m_hintPathPictureBox";
			helpProvider1.SetShowHelp(m_hintPathPictureBox, (bool)componentResourceManager.GetObject("m_hintPathPictureBox.ShowHelp"));
			m_hintPathPictureBox.TabStop = false;
			componentResourceManager.ApplyResources(m_hintPath, "m_hintPath");
			m_hintPath.BorderStyle = BorderStyle.None;
			m_hintPath.Name = "m_hintPath";
			m_hintPath.ReadOnly = true;
			helpProvider1.SetShowHelp(m_hintPath, (bool)componentResourceManager.GetObject("m_hintPath.ShowHelp"));
			componentResourceManager.ApplyResources(m_bottomLabel, "m_bottomLabel");
			m_bottomLabel.BorderStyle = BorderStyle.Fixed3D;
			m_bottomLabel.Name = "m_bottomLabel";
			helpProvider1.SetShowHelp(m_bottomLabel, (bool)componentResourceManager.GetObject("m_bottomLabel.ShowHelp"));
			componentResourceManager.ApplyResources(m_helpButton, "m_helpButton");
			m_helpButton.Name = "m_helpButton";
			helpProvider1.SetShowHelp(m_helpButton, (bool)componentResourceManager.GetObject("m_helpButton.ShowHelp"));
			m_helpButton.Click += OnHelpButton;
			componentResourceManager.ApplyResources(m_cancelButton, "m_cancelButton");
			m_cancelButton.DialogResult = DialogResult.Cancel;
			m_cancelButton.Name = "m_cancelButton";
			helpProvider1.SetShowHelp(m_cancelButton, (bool)componentResourceManager.GetObject("m_cancelButton.ShowHelp"));
			componentResourceManager.ApplyResources(m_OKButton, "m_OKButton");
			m_OKButton.DialogResult = DialogResult.OK;
			m_OKButton.Name = "m_OKButton";
			helpProvider1.SetShowHelp(m_OKButton, (bool)componentResourceManager.GetObject("m_OKButton.ShowHelp"));
			base.AcceptButton = m_OKButton;
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = m_cancelButton;
			base.Controls.Add(m_splitContainer);
			base.Controls.Add(m_bottomPanel);
			helpProvider1.SetHelpNavigator(this, (HelpNavigator)componentResourceManager.GetObject("$this.HelpNavigator"));
			base.MinimizeBox = false;
			base.Name = "AttributeDescriptorLocatorEditorForm";
			helpProvider1.SetShowHelp(this, (bool)componentResourceManager.GetObject("$this.ShowHelp"));
			base.ShowInTaskbar = false;
			base.SizeGripStyle = SizeGripStyle.Show;
			base.Load += OnLoad;
			base.FormClosing += OnFormClosing;
			m_splitContainer.Panel1.ResumeLayout(false);
			m_splitContainer.Panel2.ResumeLayout(false);
			m_splitContainer.ResumeLayout(false);
			m_bottomPanel.ResumeLayout(false);
			m_bottomPanel.PerformLayout();
			((ISupportInitialize)m_hintPathPictureBox).EndInit();
			ResumeLayout(false);
		}
	}
}
