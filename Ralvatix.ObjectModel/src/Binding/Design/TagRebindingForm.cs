/*
 * A modal dialog that retargets the tag bindings of the tagged objects under one tree node, in one
 * of two modes. In the same-object mode it walks the node's subtree and rewrites every bound
 * locator whose tag name starts with a source sub-name so that it uses a destination sub-name
 * instead. Unresolved results are collected for an errors dialog. In the other-object mode it
 * first finds the object the subtree is bound to now, then matches that object's tags to tags of a
 * user-picked object by leaf name and depth, and repoints each matching binder. Both modes group
 * their changes in one undo sequence. They set DialogResult to None when the form should stay open
 * after a failure.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding.Design
{
	public partial class TagRebindingForm : Form
	{
		#region Fields
		/// <summary>
		/// The node whose subtree is rebound; every locator is resolved against it and its undo
		/// policy wraps the changes.
		/// </summary>
		private readonly ObjectTreeNode m_node = null;
        /// <summary>
        /// Object picked with the Browse button; null whenever the other-object mode is off or a
        /// match attempt found nothing.
        /// </summary>
        private ObjectTreeNode m_rebindNode = null;
		private ObjectTreeNode m_bindNode = null;
		/// <summary>
		/// Tags whose renamed locator did not resolve, keyed by the renamed hint path and shown by
		/// ShowResults.
		/// </summary>
		private readonly Dictionary<string, TagDescriptor> m_oldTagDescriptors = null;

		private readonly Dictionary<string, TagDescriptor> m_rebindObjectTagDescriptors = null;

		/// <summary>
		/// Filtered pools built by SelectOnlyFiltredTags. FindRebindingTags removes matched rebind
		/// tags from the rebind pool.
		/// </summary>
		private readonly Dictionary<string, TagDescriptor> m_selRebindObjectTagDescriptors = null; 

		/// <summary>
		/// Second, unfiltered copy of the picked object's tags, used by RebindTag for lookups so
		/// that removals from the filtered pool never hide a target.
		/// </summary>
		private readonly Dictionary<string, TagDescriptor> m_rebindDescriptors = null;
		
		private readonly Dictionary<string, TagDescriptor> m_bindObjectTagDescriptors = null;

		private readonly Dictionary<string, TagDescriptor> m_selBindObjectTagDescriptors = null;

		private readonly Dictionary<string, TagDescriptor> m_selectedObjectTagDescriptors = null;
		
		/// <summary>
		/// Maps the full name of a tag on the currently bound object to the full name of the
		/// matching tag on the picked object.
		/// </summary>
		private readonly Dictionary<string, string> m_compatibilityTagsName = null;

		private string m_destSubName = null;
		private string m_sourceSubName = null;
		/// <summary>
		/// Read by FindRebindTag to decide whether the bind leaf name is translated before
		/// comparing.
		/// </summary>
		private bool m_useRebindSubNames = true;
		private int m_rebindCount = 0;
		/// <summary>
		/// Distinct host objects found by FindOldBindObject, keyed by full name.
		/// </summary>
		private readonly Dictionary<string, ObjectTreeNode> m_BindObjects = null;
		#endregion

        private const string HelpTopicID = "RebindingTags";

		#region Constructor
		public TagRebindingForm(ObjectTreeNode node)
		{
			// Same-object mode is the initial choice, and that mode always uses sub-names, so the
			// checkbox starts checked and locked. Browse stays off until the other-object mode is
			// chosen.
			InitializeComponent();

			RebindingNamesCheckBox.Checked = true;
			RebindingNamesCheckBox.Enabled = false;
			BrowseObjectBtn.Enabled = false;
			m_useRebindSubNames = true;

			m_node = node;
			Text = Text + " - " + m_node.Name;

			m_oldTagDescriptors = new Dictionary<string, TagDescriptor>();
			m_rebindObjectTagDescriptors = new Dictionary<string, TagDescriptor>();
			m_selRebindObjectTagDescriptors = new Dictionary<string, TagDescriptor>();
			m_rebindDescriptors = new Dictionary<string, TagDescriptor>();
			m_selectedObjectTagDescriptors = new Dictionary<string, TagDescriptor>();
			m_bindObjectTagDescriptors = new Dictionary<string, TagDescriptor>();
			m_selBindObjectTagDescriptors = new Dictionary<string, TagDescriptor>();
			m_compatibilityTagsName = new Dictionary<string, string>();
			m_BindObjects = new Dictionary<string, ObjectTreeNode>();
		}
		#endregion

		#region Events Handlers
		/// <summary>
		/// Leaving the other-object mode drops the picked object so a stale choice can't be used
		/// later.
		/// </summary>
		private void AnotherObjectRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
	        if (AnotherObjectRadioBtn.Checked)
	        {
		        ObjectNameTextBox.Enabled = true;
		        BrowseObjectBtn.Enabled = true;
	        }
			else
			{
				ObjectNameTextBox.Enabled = false;
				BrowseObjectBtn.Enabled = false;
				ObjectNameTextBox.Text = "";
				m_rebindNode = null;
			}
        }

        /// <summary>
        /// Renaming within one object needs both sub-names, so the checkbox is forced on and locked
        /// in this mode.
        /// </summary>
        private void SameObjectRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
	        if (SameObjectRadioBtn.Checked)
	        {
		        RebindingNamesCheckBox.Checked = true;
		        RebindingNamesCheckBox.Enabled = false;
	        }
	        else
		        RebindingNamesCheckBox.Enabled = true;
        }

        private void BrowseObjectBtn_Click(object sender, EventArgs e)
        {
            // Single selection limited to TaggedObject. Objects come from the library when the
            // dialog's node is a library node, and from the project otherwise.
            using (PeekProjectElementForm form = new PeekProjectElementForm())
            {
                form.IsMultySelect = false;
                form.Text = Strings.RebindSelectRebindObject;

                if (m_node is TaggedObjectLibraryTreeNode) 
                    form.CurrentPeekStyle = PeekStyle.PeekFromLibrary;
                else 
                    form.CurrentPeekStyle = PeekStyle.PeekFromProject;

                form.SetTypesToSelect(new Type[] { typeof(TaggedObject) });
                if(form.ShowDialog() == DialogResult.OK)
                {
                	ObjectTreeNode node = (ObjectTreeNode) form.SelectedItem;
                	m_rebindNode = node;
                    ObjectNameTextBox.Text = node.FullName;
                }
            }
        }

		/// <summary>
		/// Also feeds m_useRebindSubNames, which CheckParms can later reset on a validation
		/// failure.
		/// </summary>
		private void RebindingNamesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (RebindingNamesCheckBox.Checked)
			{
				m_sourceNameTextBox.Enabled = true;
				m_destinationNameTextBox.Enabled = true;
				m_useRebindSubNames = true;
			}
            else
            {
                m_sourceNameTextBox.Enabled = false;
                m_destinationNameTextBox.Enabled = false;
				m_useRebindSubNames = false;
            }
		}

		/// <summary>
		/// RebindBtn carries DialogResult.OK, so the form closes after this handler unless a branch
		/// below sets DialogResult to None.
		/// </summary>
		private void RebindBtn_Click(object sender, EventArgs e)
        {
	        if(SameObjectRadioBtn.Checked)
				RebindFromSameObject();
	       
			if(AnotherObjectRadioBtn.Checked)
				RebindFromAnotherObject();
        }

        private void HelpBtn_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }
		#endregion

		#region Methods
		/// <summary>
		/// Both sub-names must be non-empty and must differ under string.Compare, which is
		/// culture-sensitive and case-sensitive. On any failure a warning is shown and the form
		/// stays open.
		/// </summary>
		private void RebindFromSameObject()
        {
	        string msg = "";
	        // проверить записи на корректность. Если запись не корректна, показать MessageBox и вернуть на форму.
	        if (m_sourceNameTextBox.Text.Length != 0 && m_destinationNameTextBox.Text.Length != 0)
	        {
	        	if (string.Compare(m_sourceNameTextBox.Text, m_destinationNameTextBox.Text) != 0)
	        	{
	        		m_destSubName = m_destinationNameTextBox.Text;
	        		m_sourceSubName = m_sourceNameTextBox.Text;
	        		m_rebindCount = 0;

	        		// Reset so that a second click reports only the unresolved tags of this run.
	        		if (m_oldTagDescriptors != null && m_oldTagDescriptors.Count!=0) m_oldTagDescriptors.Clear();

					// undo for end process
					object token = null;
					// The token stays null when undo is unavailable; it is still handed to Commit
					// or Rollback.
					if(m_node.UndoPolicy.CanUndo())
						token = m_node.UndoPolicy.BeginTransactionSequence(Strings.RebindTagsTreeObject);

					// A failure part way through rolls back every binder already replaced, then
					// the exception propagates.
					try
					{
						RecursiveRebindTags(m_node);
					}
					catch
					{
						m_node.UndoPolicy.RollbackTransactionSequence(token);
						throw;
					}
				
					m_node.UndoPolicy.CommitTransactionSequence(token);

		        	ShowResults();
	        	}
	        	else
	        	{
	        		msg = Strings.RebindInvalidParms;
	        		m_sourceNameTextBox.Text = "";
	        		m_destinationNameTextBox.Text = "";
                }
	        }
	        else
	        {
		        msg = Strings.RebindTagsNotParms;
	        }

            if (msg != "")
            {
                string caption = Strings.RebindTagsMessageTitle;
                MessageBoxButtons button = MessageBoxButtons.OK;
                MessageBox.Show(msg, caption, button, MessageBoxIcon.Exclamation);
                DialogResult = DialogResult.None;
            }
        }

		/// <summary>
		/// When any renamed locator failed to resolve, only the errors dialog is shown, and
		/// DialogResult keeps the value set by RebindBtn. Otherwise a count message is shown: for
		/// example, three rebound tags give RebindResultOk formatted with 3 and close the form.
		/// Zero rebound tags keep the form open.
		/// </summary>
		void ShowResults()
		{
			if(m_oldTagDescriptors.Count != 0)
			{
				using(TagRebindingErrorsDialog diag = new TagRebindingErrorsDialog(m_oldTagDescriptors, m_destSubName, m_sourceSubName))
					diag.ShowDialog();
			}
			else
			{
				string msg;
				MessageBoxIcon icon;
				if(m_rebindCount!=0)
				{
					msg = string.Format(
						CultureInfo.InvariantCulture, 
						Strings.RebindResultOk, m_rebindCount);
					DialogResult = DialogResult.OK;
					icon = MessageBoxIcon.Asterisk;
				}
				else
				{
					msg = string.Format(
						CultureInfo.InvariantCulture, 
						Strings.RebindNotFoundRebindTagsFulfilConditions,
						m_rebindCount);
					DialogResult = DialogResult.None;
					icon = MessageBoxIcon.Exclamation;
				}
				string caption = Strings.RebindTagsMessageTitle;
				MessageBoxButtons button = MessageBoxButtons.OK;
				MessageBox.Show(msg, caption, button, icon);
			}
		}

		/// <summary>
		/// Descent continues only through nodes that implement ITaggedObjectTreeNode; children of
		/// any other node are not visited.
		/// </summary>
		private void RecursiveRebindTags(ObjectTreeNode node)
		{
			ITaggedObjectTreeNode taggedNode = node as ITaggedObjectTreeNode;
			if( taggedNode != null)
			{
				if(taggedNode.StoredObject != null )
				{
					TagDescriptorCollection tagDescriptors = taggedNode.StoredObject.TagDescriptors;
					foreach (TagDescriptor desc in tagDescriptors)
					{
						if(m_destSubName.Length != 0)
							ChangeTagBind(desc);
					}
				}
				if(node.Nodes.Count != 0)
					foreach(ObjectTreeNode subNode in node.Nodes)
						RecursiveRebindTags(subNode);
			}
		}

		private void ChangeTagBind(TagDescriptor descriptor)
		{
			if (descriptor.TagBinder != null)
			{
				// The binder's locator is cloned so that renaming doesn't touch the locator still
				// in use.
				TagDescriptorLocator locat = (TagDescriptorLocator)descriptor.TagBinder.Locator.Clone();
				string name = locat.TagDescriptorName;
				// Only names that begin with the source sub-name qualify.
				if(name.IndexOf(m_sourceSubName) == 0)
				{
					// Replace changes every occurrence, not just the prefix: with source "A" and
					// destination "B", the name "A.xA" becomes "B.xB".
					string newName = name.Replace(m_sourceSubName, m_destSubName);
					locat = TagDescriptorLocator.ChangeName(locat, newName);
					// The renamed path is resolved from m_node. A miss is recorded for the errors
					// dialog, keyed by the renamed locator's hint path. A repeated path is recorded
					// once.
					if (locat.Find(m_node) != null)
					{
						// The new binder keeps the old attribute pairs, direction, exchange
						// strategy and aperture; only the locator differs.
						TagBinder newBinder = new TagBinder(locat, descriptor.TagBinder.GetAttributePairs(), descriptor.TagBinder.Direction, descriptor.TagBinder.ExchangeStrategy, 
						                                    descriptor.TagBinder.Aperture);
						descriptor.TagBinder = newBinder;
						// m_rebindCount отвечает за кол-во перезабинденных тэгов
						m_rebindCount++;
					}
					else
					{
						// Дескриптор не нашелся, т.е. переименнованной структуры не существует, по идее надо сохранить:
						if (!m_oldTagDescriptors.ContainsKey(locat.SavedHintPath))
							m_oldTagDescriptors.Add(locat.SavedHintPath, descriptor);
					}
				}
			}
		}

		/// <summary>
		/// The steps run in a fixed order. First the current bind object is found. Next, tag
		/// dictionaries are built for the dialog's node, the picked object and the bind object.
		/// Then bind tags are matched to picked tags, and finally the node's binders are repointed
		/// through the match map.
		/// </summary>
		private void RebindFromAnotherObject()
        {
			if (CheckParms())
			{
				ITaggedObjectTreeNode thisNode = m_node as ITaggedObjectTreeNode;
				ITaggedObjectTreeNode rebindNode = m_rebindNode as ITaggedObjectTreeNode;
				if (FindOldBindObject(m_node, out m_bindNode))
				{
					ITaggedObjectTreeNode bindNode = m_bindNode as ITaggedObjectTreeNode;
					if (rebindNode != null && thisNode != null && bindNode != null)
					{
						string rebindNodeName = m_rebindNode.FullName;
						string nodeName = m_node.FullName;
						string bindNodeName = m_bindNode.FullName;
						// The picked object's tags are collected twice: one copy is filtered and
						// consumed by matching, the other stays whole for RebindTag lookups.
						GetRecursiveObjectStructure(m_node, m_selectedObjectTagDescriptors, nodeName);
						GetRecursiveObjectStructure(m_rebindNode, m_rebindObjectTagDescriptors, rebindNodeName);
						GetRecursiveObjectStructure(m_rebindNode, m_rebindDescriptors, rebindNodeName);
						GetRecursiveObjectStructure(m_bindNode, m_bindObjectTagDescriptors, bindNodeName);
						if (m_useRebindSubNames)
						{
							SelectOnlyFiltredTags(bindNodeName, rebindNodeName);
							if (m_selBindObjectTagDescriptors.Count != 0 && m_selRebindObjectTagDescriptors.Count != 0)
								FindRebindingTags(m_selBindObjectTagDescriptors, m_selRebindObjectTagDescriptors);
						}
						else
							FindRebindingTags(m_bindObjectTagDescriptors, m_rebindObjectTagDescriptors);

						// Reset here because RebindTags counts through ChangeLocator.
						m_rebindCount = 0;
						string msg;
						MessageBoxIcon icon;
						if (m_compatibilityTagsName.Count != 0)
						{
							RebindTags();
							if (m_rebindCount != 0)
							{
								msg = string.Format(
									CultureInfo.InvariantCulture, 
									Strings.RebindResultOk, m_rebindCount);
								icon = MessageBoxIcon.Asterisk;
								DialogResult = DialogResult.OK;
							}
							else
							{
								msg = Strings.RebindNotFoundRebindTagsFulfilConditions;
								icon = MessageBoxIcon.Exclamation;
								DialogResult = DialogResult.None;
							}
						}
						else
						{
							msg = Strings.RebindNotFoundCompatibility;
							DialogResult = DialogResult.None;
							icon = MessageBoxIcon.Exclamation;
							// No match at all drops the picked object, so the user has to browse
							// again.
							ObjectNameTextBox.Text = "";
							m_rebindNode = null;
						}

						string caption = Strings.RebindTagsMessageTitle;
						MessageBoxButtons button = MessageBoxButtons.OK;
						MessageBox.Show(msg, caption, button, icon);
					}
					//Clearing - MemoryLeak
					m_rebindObjectTagDescriptors.Clear();
					// The collectors add keys with Dictionary.Add, which throws on a key already
					// present. Emptying them lets a later click, after DialogResult None kept the
					// form open, start again.
					m_selRebindObjectTagDescriptors.Clear();
					m_rebindDescriptors.Clear();
					m_selectedObjectTagDescriptors.Clear();
					m_bindObjectTagDescriptors.Clear();
					m_selBindObjectTagDescriptors.Clear();
					m_compatibilityTagsName.Clear();
				}
				else
				{
					string msg = Strings.RebindNotFoundSourceBind;
					string caption = Strings.RebindTagsMessageTitle;
					MessageBoxButtons button = MessageBoxButtons.OK;
					MessageBox.Show(msg, caption, button, MessageBoxIcon.Exclamation);
				}
			}
        }

		/// <summary>
		/// Keeps bind tags whose full name contains the source sub-name anywhere, and picked tags
		/// containing the destination sub-name. Tags with a last segment of "System" are skipped in
		/// both.
		/// </summary>
		private void SelectOnlyFiltredTags(string nodeBindName, string nodeRebindName)
		{
			// У выбранного и рассматриваемого элемента
			if (nodeBindName != "" && nodeRebindName != "")
			{
				foreach (KeyValuePair<string, TagDescriptor> bindTagPair in m_bindObjectTagDescriptors)
				{
					string[] bindTagName;
					// The reversed parts put the leaf name first: node "P.Q" with tag
					// "P.Q.Motor.Speed" gives { "Speed", "Motor" }.
					FullTagNameStrToArrayStr(bindTagPair.Key, nodeBindName, out bindTagName);
					if (bindTagName[0] != "System")
					{
						string bindTagNameStr = bindTagPair.Key;
						if (bindTagNameStr.IndexOf(m_sourceSubName) != -1 && m_selBindObjectTagDescriptors != null)
							m_selBindObjectTagDescriptors.Add(bindTagPair.Key, bindTagPair.Value);
					}
				}
				foreach (KeyValuePair<string, TagDescriptor> rebindTagPair in m_rebindObjectTagDescriptors)
				{
					string[] rebindTagName;
					FullTagNameStrToArrayStr(rebindTagPair.Key, nodeRebindName, out rebindTagName);
					if (rebindTagName[0] != "System")
					{
						string rebindTagNameStr = rebindTagPair.Key;
						if (rebindTagNameStr.IndexOf(m_destSubName) != -1 && m_selRebindObjectTagDescriptors != null)
							m_selRebindObjectTagDescriptors.Add(rebindTagPair.Key, rebindTagPair.Value);
					}
				}
			}
		}

		/// <summary>
		/// Clears and rebuilds the match map, one entry per bind tag that FindRebindTag pairs with
		/// a picked tag.
		/// </summary>
		private void FindRebindingTags(IEnumerable<KeyValuePair<string, TagDescriptor>> bindTagDescriptorsDic, ICollection<KeyValuePair<string, TagDescriptor>> rebindTagDescriptorsDic)
		{
			m_compatibilityTagsName.Clear();
			if (bindTagDescriptorsDic != null)
			{
				foreach (KeyValuePair<string, TagDescriptor> bindPair in bindTagDescriptorsDic)
				{
					ITaggedObjectTreeNode bindNode = m_bindNode as ITaggedObjectTreeNode;
					if (bindNode != null)
					{
						string bindNodeName = m_bindNode.FullName;
						string[] bindTagName;
						FullTagNameStrToArrayStr(bindPair.Key, bindNodeName, out bindTagName);
						if (bindTagName[0] != "System")
						{
							string rebindTagNameStr;
							// The removal below happens after FindRebindTag's loop has ended, so
							// it doesn't disturb an enumeration. When the filtered pool is the one
							// passed in, the removal stops one picked tag from being matched
							// twice.
							bool find = FindRebindTag(bindTagName, bindPair.Key, out rebindTagNameStr, rebindTagDescriptorsDic);
							if (find && rebindTagNameStr != "")
								m_selRebindObjectTagDescriptors.Remove(rebindTagNameStr);
						}
					}
				}
			}
		}

		/// <summary>
		/// A pair matches when both names have the same number of segments and equal leaf names.
		/// The bind leaf is first translated with the sub-names when they are in use. The first
		/// match in enumeration order wins. For example, with source "In" and destination "Out",
		/// bind leaf "InValve" matches a picked leaf "OutValve" at the same depth.
		/// </summary>
		private bool FindRebindTag(string[] bindTagName, string bindTagNameStr, out string rebindTagNameStr, ICollection<KeyValuePair<string, TagDescriptor>> rebindTagDescriptorsDic)
		{
			bool find = false;
			rebindTagNameStr = "";
			if (rebindTagDescriptorsDic.Count != 0)
			{
				ITaggedObjectTreeNode rebindNode = m_rebindNode as ITaggedObjectTreeNode;
				if (rebindNode != null)
				{
					string rebindNodeName = m_rebindNode.FullName;
					foreach (KeyValuePair<string, TagDescriptor> pair in rebindTagDescriptorsDic)
					{
						string[] rebindTagName;
						FullTagNameStrToArrayStr(pair.Key, rebindNodeName, out rebindTagName);
						if (rebindTagName.Length != 0 && rebindTagName[0] != "System" && bindTagName.Length == rebindTagName.Length)
						{
							string tmpBindTagName = bindTagName[0];
							if (m_useRebindSubNames)
							{
								if (tmpBindTagName.IndexOf(m_sourceSubName) != -1)
									tmpBindTagName = tmpBindTagName.Replace(m_sourceSubName, m_destSubName);
							}
							if (string.Compare(tmpBindTagName, rebindTagName[0]) == 0)
							{
								if (m_compatibilityTagsName != null)
									m_compatibilityTagsName.Add(bindTagNameStr, pair.Key);
								find = true;
								rebindTagNameStr = pair.Key;
								break;
							}
						}
					}
				}
			}
			return find;
		}

		/// <summary>
		/// Resolves each bound tag of the subtree from node and takes the descriptor's owner's
		/// owner as the hosting tree node. Returns false when no bound tag resolves.
		/// </summary>
		private bool FindOldBindObject(ObjectTreeNode node, out ObjectTreeNode bindNode)
		{
			ITaggedObjectTreeNode tNode = node as ITaggedObjectTreeNode;
			bindNode = null;
			bool find = false;
			ObjectTreeNode tagHost = null;
			if (tNode != null && tNode.StoredObject != null)
			{
				Dictionary<string, TagDescriptor> nodeTagDescriptorsList = new Dictionary<string, TagDescriptor>();
				GetRecursiveObjectStructure(m_node, nodeTagDescriptorsList, node.FullName);
				if (nodeTagDescriptorsList.Count != 0)
				{
					foreach (KeyValuePair<string, TagDescriptor> pair in nodeTagDescriptorsList)
					{
						if (pair.Value.TagBinder != null)
						{
							TagDescriptorLocator locator = (TagDescriptorLocator)pair.Value.TagBinder.Locator.Clone();
							TagDescriptor desc = (TagDescriptor)locator.Find(node);
							if (desc != null)
							{
								tagHost = (ObjectTreeNode)desc.Owner.Owner;
								if (m_BindObjects.Count != 0)
								{
									if (!m_BindObjects.ContainsKey(tagHost.FullName))
										m_BindObjects.Add(tagHost.FullName, tagHost);
								}
								else
									m_BindObjects.Add(tagHost.FullName, tagHost);
							}
						}
					}
					if (m_BindObjects.Count != 0)
					{
						// Several hosts are offered for a choice. A cancelled choice falls back to
						// tagHost, the host resolved last in the loop above.
						if (m_BindObjects.Count != 1)
						{
							ArrayList objNameAL = new ArrayList();
							foreach (string nodeName in m_BindObjects.Keys)
								objNameAL.Add(nodeName);
							using (TagRebindSelectEtalonObjectForm frm = new TagRebindSelectEtalonObjectForm(objNameAL))
								if (frm.ShowDialog() == DialogResult.OK)
								{
									string nodeName = frm.BindSelectedObjectName;
									m_BindObjects.TryGetValue(nodeName, out bindNode);
									if (bindNode != null)
										find = true;
								}
								else if (tagHost != null)
								{
									bindNode = tagHost;
									find = true;
								}
						}
						else
						{
							if (tagHost != null)
							{
								bindNode = tagHost;
								find = true;
							}
						}
					}
				}
				else
				{
					find = false;
				}
			}
			return find;
		}

		/// <summary>
		/// Keys are descriptor full names, so two descriptors with the same full name make Add
		/// throw. Like RecursiveRebindTags, it stops at nodes that are not tagged.
		/// </summary>
		private static void GetRecursiveObjectStructure(ObjectTreeNode node, Dictionary<string, TagDescriptor> objectTagDescriptorsDic, string nodeName)
		{
			ITaggedObjectTreeNode tNode = node as ITaggedObjectTreeNode;
			if (tNode != null)
			{
				if (tNode.StoredObject != null)
				{
					TagDescriptorCollection tagDescriptors = tNode.StoredObject.TagDescriptors;
					foreach (TagDescriptor desc in tagDescriptors)
						objectTagDescriptorsDic.Add(desc.FullName, desc);
				}
				if (node.Nodes.Count != 0)
				{
					foreach (ObjectTreeNode subNode in node.Nodes)
					{
						GetRecursiveObjectStructure(subNode, objectTagDescriptorsDic, nodeName);
					}
				}
			}
		}

		/// <summary>
		/// Drops the first nodeName.Length + 1 characters, the node name and one separator, without
		/// checking them. A tag name shorter than that makes Substring throw.
		/// </summary>
		private static void FullTagNameStrToArrayStr(string fullTagName, string nodeName, out string[] fullTagNameStr)
		{
			string strTag = fullTagName.Substring((nodeName.Length + 1), (fullTagName.Length - (nodeName.Length + 1)));
			string[] tagNameParts = strTag.Split('.');
			// revert order of parts of tag name
			string[] fullTagNameStr1 = new string[tagNameParts.Length];
			for (int i = 0; i < tagNameParts.Length; i++)
				fullTagNameStr1[tagNameParts.Length - i - 1] = tagNameParts[i];
			fullTagNameStr = fullTagNameStr1;
		}

		/// <summary>
		/// A picked object is always required. The sub-names are validated only when the checkbox
		/// is checked; unchecked, m_useRebindSubNames keeps the value set by the checkbox handler.
		/// </summary>
		private bool CheckParms()
        {
	        bool result;
			string msg = "";

	        if (m_rebindNode == null)
				msg = Strings.RebindTagsNotFoundRebindObject;
    	    else 
				if (RebindingNamesCheckBox.Checked)
					// те проверить записи на корректность. Если запись не корректна, показать MessageBox и вернуть на форму.
					if (m_sourceNameTextBox.Text.Length != 0 && m_destinationNameTextBox.Text.Length != 0)
						if (string.Compare(m_sourceNameTextBox.Text, m_destinationNameTextBox.Text) != 0)
				        {
							m_destSubName = m_destinationNameTextBox.Text;
							m_sourceSubName = m_sourceNameTextBox.Text;
							m_useRebindSubNames = true;
				        }
				    	else
				        {
				    		msg = Strings.RebindInvalidParms;
					        m_sourceNameTextBox.Text = "";
					        m_destinationNameTextBox.Text = "";
				        }
					else
						msg = Strings.RebindTagsNotParms;


            if (msg != String.Empty)
			{
				string caption = Strings.RebindTagsMessageTitle;
				MessageBoxButtons button = MessageBoxButtons.OK;
				MessageBox.Show(msg, caption, button, MessageBoxIcon.Exclamation);
				DialogResult = DialogResult.None;
				// A failed check also turns sub-name use off; a later successful check with the
				// checkbox on turns it back on.
				m_useRebindSubNames = false;
				result = false; 
			}
			else
			{
				result = true;
			}
			return result;
        }

		private void RebindTags()
		{
			if (m_compatibilityTagsName.Count != 0)
			{
				object token = null;
				if(m_node.UndoPolicy.CanUndo())
					token = m_node.UndoPolicy.BeginTransactionSequence(Strings.RebindTagsTreeObject);

				try
				{
					// The progress total is the number of matched pairs, while the loop runs over
					// every descriptor of the dialog's node.
					using(new LongProcessUI(m_compatibilityTagsName.Count, Strings.ApplyRebindingTags))
					{
						foreach(KeyValuePair<string, TagDescriptor> pair in m_selectedObjectTagDescriptors)
							RebindTag(pair.Value);
					}
				}
				catch
				{
					m_node.UndoPolicy.RollbackTransactionSequence(token);
					throw;
				}
				
				m_node.UndoPolicy.CommitTransactionSequence(token);
			}
		}

		/// <summary>
		/// A descriptor is changed only when its current target, resolved from m_node, has a
		/// match-map entry and that entry's picked tag exists in m_rebindDescriptors.
		/// </summary>
		private void RebindTag(TagDescriptor sourceDescriptor)
		{
			if (sourceDescriptor != null)
			{
				if (sourceDescriptor.TagBinder != null)
				{
					TagDescriptorLocator locator = (TagDescriptorLocator)sourceDescriptor.TagBinder.Locator.Clone();
					if (locator != null)
					{
						TagDescriptor controlDescriptor = (TagDescriptor)locator.Find(m_node);
						if (controlDescriptor != null)
						{
							string newKey = string.Empty;
							// TryGetValue sets newKey to null on a miss, so the check below skips
							// tags that have no match.
							m_compatibilityTagsName.TryGetValue(controlDescriptor.FullName, out newKey);
							if (newKey != null)
							{
								TagDescriptor newDesc;
								m_rebindDescriptors.TryGetValue(newKey, out newDesc);
								if (newDesc != null)
									ChangeLocator(sourceDescriptor, newDesc);
							}
						}
					}
				}
			}
		}

		private void ChangeLocator(TagDescriptor sourceDescriptor, TagDescriptor newDesc)
		{
			if (sourceDescriptor != null && sourceDescriptor.Owner != null && sourceDescriptor.Owner.Owner != null)
			{
				// The new locator points at newDesc relative to the host of the descriptor being
				// changed, and keeps the old locator's path type.
				TagDescriptorLocator locat = TagDescriptorLocator.Load(newDesc, sourceDescriptor.Owner.Owner, sourceDescriptor.TagBinder.Locator.PathType);
				sourceDescriptor.TagBinder = new TagBinder(locat,
				                                           sourceDescriptor.TagBinder.GetAttributePairs(), sourceDescriptor.TagBinder.Direction,
				                                           sourceDescriptor.TagBinder.ExchangeStrategy,
				                                           sourceDescriptor.TagBinder.Aperture);
				// m_rebindCount отвечает за кол-во перезабинденных тэгов
				m_rebindCount++;
			}
		}
		#endregion
	}
}
