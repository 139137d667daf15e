/*
 * Checks a connector's OPC items against the live OPC server and offers to delete the tags that
 * fail. It also rewrites item IDs using ordered prefix rules. CheckAllOPCTags opens one server
 * connection and one temporary group. ValidateGroup then walks the group tree depth-first, calling
 * ValidateItems for each group and collecting failed items per group, plus thrown exceptions, into
 * shared lists. CalculateGroupsInConnector walks the same tree with the same node filter, so its
 * count matches the progress steps ValidateGroup takes. Deletions run inside one undo transaction
 * when undo is available.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Clients.OPCClient;
using System.Diagnostics;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.OPCDAConnector.Design;
using Ralvatix.ObjectModel.OPCDAConnector.TagManaging;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
	static class Utilities
	{
		/// <summary>
		/// Each pair's Value is searched for in order, and each search starts after the previous
		/// match. The text before each match is replaced by the pair's Key, and the ID is returned
		/// unchanged as soon as any Value is missing. Example: "Dev1.Tag" with the single pair
		/// ("X", ".") finds "." at 4 and builds "X.", then appends the remainder "Tag" to give
		/// "X.Tag".
		/// </summary>
		public static string ChangeTagNameIfRequed(string itemId, KeyValuePair<string, string>[] tagNamesChangeSettings)
		{
			if (tagNamesChangeSettings.Length == 0)
			{
				return itemId;
			}
			int startIndex = 0;
			StringBuilder newItemIdBuilder = new StringBuilder();
			foreach (KeyValuePair<string, string> keyValuePair in tagNamesChangeSettings) {
				int changeIndex = itemId.IndexOf(keyValuePair.Value, startIndex);
				if (changeIndex != -1)
					startIndex = changeIndex + keyValuePair.Value.Length;
				else
					return itemId;
				newItemIdBuilder.Append(keyValuePair.Key);
				newItemIdBuilder.Append(keyValuePair.Value);
			}
			newItemIdBuilder.Append(itemId.Substring(startIndex));
			string newItemId = newItemIdBuilder.ToString();
			// An empty result can only come from empty keys, values and remainder, and it falls
			// back to the original ID.
			if (newItemId.Length == 0)
				return itemId;
			return newItemId;
		}

		/// <summary>
		/// Returns at once in a host without UI, since every outcome here goes through dialogs. The
		/// connector itself is validated as the root group of the tree.
		/// </summary>
		public static void CheckAllOPCTags(OPCDAConnectorObject connector)
		{
			if (!Tools.HostFramework.HostConfiguration.Instance.IsUIEnabled)
			{
				return;
			}
			List<Exception> exceptions = new List<Exception>();
			List<KeyValuePair<OPCDAGroup, List<KeyValuePair<OPCItem, OPCItemResult>>>> errors =
				new List<KeyValuePair<OPCDAGroup, List<KeyValuePair<OPCItem, OPCItemResult>>>>();

			using (LongProcessUI longProcessUI = new LongProcessUI(CalculateGroupsInConnector(connector), Strings.ValidateTags))
			{
				// One temporary group with a fresh GUID name validates the items of every group in
				// the tree. It and the server connection are disposed before any dialog is shown.
				using (OPCServer server = new OPCServer(connector.ServerId, connector.Computer))
				{
					using (OPCGroup _group = server.AddOPCGroup(Guid.NewGuid().ToString(), true, 1000, 0.0f, connector.LangIdAsInt))
						ValidateGroup(connector, _group, errors, exceptions);
				}
			}

			// The exception summary is shown only when both lists are non-empty.
			if (exceptions.Count != 0 && errors.Count != 0)
			{
				CompoundException msg = new CompoundException(Strings.ErrorsWhenCheckPreviousTags);
				msg.Exceptions = exceptions.ToArray();
				using (MessageDialog dialog = new MessageDialog(msg))
				{
					dialog.ShowDialog();
				}
			}
			if (errors.Count != 0)
			{
				using (QuestionToDeleteInvalidTagsDialog dialog = new QuestionToDeleteInvalidTagsDialog(errors))
				{
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						// transactionId stays null when undo is unavailable, and that null is then
						// passed to Commit or Rollback.
						object transactionId = null;
						if (connector.UndoPolicy.CanUndo())
						{
							transactionId = connector.UndoPolicy.BeginTransactionSequence(
								String.Format(CultureInfo.CurrentUICulture, Strings.OPCDAConnectorUpdateTags, connector.Name));
						}
						try
						{
							using (LongProcessUI longProcessUI = new LongProcessUI(CalculateGroupsInConnector(connector), Strings.RemoveOldTags))
							{
								foreach (KeyValuePair<OPCDAGroup, List<KeyValuePair<OPCItem, OPCItemResult>>> opcItemsWithErrors in errors)
								{
									LongProcessUI.DoStep(opcItemsWithErrors.Key.Name);
									foreach (KeyValuePair<OPCItem, OPCItemResult> keyValuePair in opcItemsWithErrors.Value)
									{
										// Only the first descriptor with a matching item ID is
										// removed. The break also stops enumerating the collection
										// that was just modified.
										foreach (TagDescriptor tagDescriptor in opcItemsWithErrors.Key.TagDescriptors)
										{
											OPCDATagDescriptor opctagDescriptor = tagDescriptor as OPCDATagDescriptor;
											if (opctagDescriptor != null && opctagDescriptor.OPCItem.ItemId.Equals(keyValuePair.Key.ItemId))
											{
												opcItemsWithErrors.Key.TagDescriptors.Remove(opctagDescriptor);
												break;
											}
										}
									}
								}
							}
						}
						catch
						{
							// Undoes any removals already made in this sequence before the failure
							// propagates.
							connector.UndoPolicy.RollbackTransactionSequence(transactionId);
							throw;
						}
						connector.UndoPolicy.CommitTransactionSequence(transactionId);
					}
				}
			}
		}

		/// <summary>
		/// Results are matched to items by index, so the result array must follow the order of
		/// items. A nonzero ErrorCode marks a failed item. If the call throws, every item in the
		/// batch is recorded as failed with the COM HRESULT, or with 1 for any other exception, and
		/// the exception is kept and traced.
		/// </summary>
		private static void ValidateItems(OPCGroup group, OPCItem[] items,
			ICollection<KeyValuePair<OPCItem, OPCItemResult>> errors, ICollection<Exception> exceptions)
		{
			try
			{
				OPCItemResult[] validateItems = group.ValidateItems(items);
				for (int index = 0; index < validateItems.Length; index++)
				{
					if (validateItems[index].ErrorCode != 0)
						errors.Add(new KeyValuePair<OPCItem, OPCItemResult>(items[index], validateItems[index]));
				}
			}
			catch (Exception e)
			{
				OPCItemResult opcItemError = new OPCItemResult();
				COMException comException = e as COMException;
				if (comException != null)
					opcItemError.ErrorCode = comException.ErrorCode;
				else
					opcItemError.ErrorCode = 1;

				for (int index = 0; index < items.Length; index++)
					errors.Add(new KeyValuePair<OPCItem, OPCItemResult>(items[index], opcItemError));
				exceptions.Add(e);
				OPCClientLog.Trace.TraceData(TraceEventType.Information, 0, e);
			}
		}
		
		/// <summary>
		/// Advances the progress UI once per group, then recurses into child nodes that are not
		/// folders and store an OPCDAGroup. A group with no failed items adds no entry to errors.
		/// </summary>
		private static void ValidateGroup(OPCDAGroup opcdaGroup, OPCGroup group,
			List<KeyValuePair<OPCDAGroup, List<KeyValuePair<OPCItem, OPCItemResult>>>> errors, List<Exception> exceptions)
		{
			LongProcessUI.DoStep(opcdaGroup.Name);
			List<KeyValuePair<OPCItem, OPCItemResult>> opcGroupErrors = new List<KeyValuePair<OPCItem, OPCItemResult>>();
			ValidateItems(group, opcdaGroup.GetOPCItems(), opcGroupErrors, exceptions);
			if (opcGroupErrors.Count != 0)
				errors.Add(new KeyValuePair<OPCDAGroup, List<KeyValuePair<OPCItem, OPCItemResult>>>(opcdaGroup, opcGroupErrors));

			if (opcdaGroup.Owner != null)
			{
				foreach (ObjectTreeNode objectTreeNode in ((ObjectTreeNode)opcdaGroup.Owner).Nodes)
				{
					if (!objectTreeNode.IsFolder)
					{
						ITaggedObjectTreeNode taggedObjectTreeNode = objectTreeNode as ITaggedObjectTreeNode;
						if (taggedObjectTreeNode != null)
						{
							OPCDAGroup subGroup = taggedObjectTreeNode.StoredObject as OPCDAGroup;
							if (subGroup != null)
								ValidateGroup(subGroup, group, errors, exceptions);
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts the group itself plus, recursively, every non-folder child node storing an
		/// OPCDAGroup. A group without an owner node counts as 1.
		/// </summary>
		private static int CalculateGroupsInConnector(IProjectItemBoundObject opcdaGroup)
		{
			if (opcdaGroup.Owner == null)
				return 1;
			int count = 1;
			foreach (ObjectTreeNode objectTreeNode in ((ObjectTreeNode)opcdaGroup.Owner).Nodes)
			{
				if (!objectTreeNode.IsFolder)
				{
					ITaggedObjectTreeNode taggedObjectTreeNode = objectTreeNode as ITaggedObjectTreeNode;
					if (taggedObjectTreeNode != null)
					{
						OPCDAGroup subGroup = taggedObjectTreeNode.StoredObject as OPCDAGroup;
						if (subGroup != null)
							count += CalculateGroupsInConnector(subGroup);
					}
				}
			}
			return count;
		}
	}
}
