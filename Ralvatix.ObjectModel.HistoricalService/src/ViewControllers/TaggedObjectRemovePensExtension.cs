/*
 * Adds a remove-pens command to tagged object nodes, and makes deleting such a node first offer to
 * remove that object's pens. It finds the matching history sources through FindPensHelper and lets
 * the user pick some in RemoveHistorySourcesDialog. Next it removes the chosen builders from a
 * HistorySourceReplication made from the current sources and synchronizes that back into the
 * history manager, inside an undo transaction. When more than one TaggedObject is selected, all
 * the selected objects are handled together through the first object's history manager; otherwise
 * only the controller's own object is handled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
	// GUID
	// 8BC38FBA-2503-444b-AC6C-A73BACEB84D2
	//=============================================================================

	internal class TaggedObjectRemovePensExtension : ViewControllerExtension
	{
		// Вызов(Invoke) команды
		// -------------------------------------------------------------------------
		public override bool DoVerb(ViewController controllerToExtend, Guid id)
		{
			// For the delete verb the pen removal runs first with a confirmation message, and then
			// control falls through to base.DoVerb. If the user cancels the removal dialog,
			// OperationCanceledException leaves this method before the base runs.
			if (id == TaggetObjectRemovePensId)
				// Call function removing pens to calc object
				return TaggetObjectRemovePens(controllerToExtend, null);
			else if (id == ViewController.DeleteVerbId)
				//  Call function removing pens to calc object with message
				TaggetObjectRemovePens(controllerToExtend,
					string.Format(Strings.TaggetObjectRemovePensMessage, controllerToExtend.Name));

			return base.DoVerb(controllerToExtend, id);
		}

		// Обязательно
		public static readonly Guid TaggetObjectRemovePensId = new Guid("{8BC38FBA-2503-444b-AC6C-A73BACEB84D2}");
		/// <summary>
		/// A single shared verb instance is used both for the enablement check and for adding the
		/// verb to task lists.
		/// </summary>
		private static readonly Verb s_taggetObjectRemovePensVerb =
			new Verb(TaggetObjectRemovePensId, Strings.TaggetObjectRemovePens, Strings.TaggetObjectRemovePensDescription, Resources.LR.GetIcon("DelPens.ico"));

		// Активен(enabled)?
		//-------------------------------------------------------------------------
		public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
		{
			// Если наше действие
			// ------------------
			if (verb.Id == TaggetObjectRemovePensId)
			{
				// The verb applies only to primary tagged object nodes that have a stored object.
				ObjectTreeNode ourTaggedObject = (ObjectTreeNode)controllerToExtend.ModelItem;
				// Не наш объект
				if (ourTaggedObject is TaggedObjectPrimaryTreeNode == false)
					return false;

				var ourTaggedObjStore = ((ITaggedObjectTreeNode)ourTaggedObject).StoredObject;
				if (ourTaggedObjStore == null)
					return false;

				// Нельзя для объектов-схем, хотя они и наследники TaggedObject
				if (ourTaggedObjStore.GetType().GetCustomAttributes(typeof(CustomHistorySourceAttribute), true).Length > 0)
					return false;

				// Менеджер истории
				IHistoricalManager historyManager = (IHistoricalManager)ourTaggedObject.GetService(typeof(IHistoricalManager));

				// If the service is missing or doesn't expose read-only state, projRead is null
				// and the verb stays disabled.
				var projRead = historyManager as IReadOnlyState;

				bool foundPen = false;
				// The pen search runs only when the manager is writable. For example, a writable
				// manager with two matching pens sets foundPen, while a read-only one never
				// searches.
				if (projRead != null && !projRead.IsReadOnly && FindPensHelper.FindTaggetObjectPens(ourTaggedObject, historyManager.HistorySources, historyManager.HistorySettingsGroups).Count > 0)
					foundPen = true;


				return (projRead != null && !projRead.IsReadOnly) && foundPen;

			}
			else // иначе от себя, а наследникам нет дела до нас
				// ---------------------------------------------------
				return base.IsVerbEnabled(controllerToExtend, verb);
		}

		// Отобразить в Tasks
		// -------------------------------------------------------------------------
		public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
		{
			// The verb is listed only when it would be enabled for this controller.
			if (IsVerbEnabled(controllerToExtend, s_taggetObjectRemovePensVerb))
				verbs.Add(s_taggetObjectRemovePensVerb);

			base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
		}

		// Отобразить в Tasks в зависимости от чекнутости(checked) ToolButton
		// -------------------------------------------------------------------------
		public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
		{
			if (isChecked)
			{
				if (IsVerbEnabled(controllerToExtend, s_taggetObjectRemovePensVerb))
					verbs.Add(s_taggetObjectRemovePensVerb);
			}
			else
				verbs.Add(s_taggetObjectRemovePensVerb);

			base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
		}


		// Вызов команды удаления пера
		// -------------------------------------------------------------------------
		static private bool TaggetObjectRemovePens(ViewController controllerToExtend, string message)
		{
			List<object> selObjects;
			// Only selected TaggedObject items are collected. selObjects may be null, and that is
			// handled like a single selection.
			MultiSelectionHelper.GetSeletedItems(out selObjects, typeof(TaggedObject));

			// Если несколько объектов
			// -----------------------
			if (selObjects != null && selObjects.Count > 1)
				RemoveTagsFromObjects(selObjects, message);
			// Иначе только для одного
			// -----------------------
			else
				RemovePensFromOneObject(message, controllerToExtend);

			// It always returns true, so the caller treats the verb as handled; a cancel shows up
			// as an exception instead.
			return true;
		}

		// Удаление перьев только для одного объекта
		// -------------------------------------------------------------------------
		private static void RemovePensFromOneObject(string message, ViewController controllerToExtend)
		{
			// Из ViewController тянем связь с des объектом
			ObjectTreeNode ourTaggedObject = (ObjectTreeNode)controllerToExtend.ModelItem;
			// The model item is cast to a tree node, and a null item or a missing history manager
			// ends the method quietly.
			if (ourTaggedObject == null)
				return;


			// Находим в ours historymanager все перья
			// -----------------------------------------
			IHistoricalManager historyManager = (IHistoricalManager)ourTaggedObject.GetService(typeof(IHistoricalManager));
			if (historyManager == null)
				return;

			IHistorySourceCollection ourHistorySources = historyManager.HistorySources;

			// Для поиска перьев
			HistorySourceReplication replicator = new HistorySourceReplication(ourHistorySources);

			var foundedBuilders = new List<HistorySourceBuilder>();
			// Поиск
			using (LongProcessUI longProcessUi = new LongProcessUI(1, Strings.RemoveTagPens))
			{
				LongProcessUI.DoStep(ourTaggedObject.FullName, false, true);
				// The progress window is sized for one step and names the object while the pens
				// are searched.
				foundedBuilders = FindPensHelper.FindTaggetObjectPens(ourTaggedObject, ourHistorySources, historyManager.HistorySettingsGroups);
			}

			// Если есть, то удаляем или нет (диалог)
			if (foundedBuilders.Count > 0)
			{
				// The dialog shows the found builders together with the settings groups and the
				// optional delete message.
				using (RemoveHistorySourcesDialog dlg = new RemoveHistorySourcesDialog(foundedBuilders, historyManager.HistorySettingsGroups, message))
				{
					// Отменили диалог
					if (dlg.ShowDialog() != DialogResult.OK)
						throw new OperationCanceledException();

					object sequence = null;
					// A transaction sequence is begun only when the undo policy can undo;
					// otherwise sequence stays null.
					if (ourTaggedObject.UndoPolicy.CanUndo())
						sequence = ourTaggedObject.UndoPolicy.BeginTransactionSequence(Strings.TaggetObjectRemovePensUndoDesciption);

					try
					{
						// The progress window has one step per selected source, plus the final
						// applying step.
						using (LongProcessUI longProcessUi = new LongProcessUI(dlg.SelectedHistorySources.Count, Strings.RemoveTagPens))
						{

							// Синхронизируем (Удаляем)
							// -------------------------
							IList<Exception> exceptions;
							foreach (HistorySourceBuilder builder in dlg.SelectedHistorySources)
							{
								LongProcessUI.DoStep(builder.AttributeHintPath, false, true);
								replicator.Builders.Remove(builder);
							}

							LongProcessUI.DoStep(Strings.RemoveTagPensApplyingChanges, false, true);
							// Synchronize returns a list of exceptions. When the list is not empty
							// each one is logged and no success message appears; when it is empty
							// the user sees a completion message.
							exceptions = replicator.Synchronize(historyManager);

							// Exception выводим
							if (exceptions.Count > 0)
							{
								foreach (Exception exception in exceptions)
									Log.TraceError(HistoricalServiceLog.Trace, exception);
							}
							else
								MessageBox.Show(Strings.RemovePensComplited, Strings.RemoveTagPens, MessageBoxButtons.OK,
									MessageBoxIcon.Information);
						} // using UI
					}
					catch
					{
						// Any exception while removing or synchronizing rolls back the sequence,
						// then the exception is rethrown.
						ourTaggedObject.UndoPolicy.RollbackTransactionSequence(sequence);
						throw;
					}

					// The commit runs only when the try block finishes without an exception.
					ourTaggedObject.UndoPolicy.CommitTransactionSequence(sequence);
				}
			}
			// Если перьев нет, то ничего не делаем
			else
				return;
		}

		// Удаление перьев нескольких объектов
		// -------------------------------------------------------------------------
		private static void RemoveTagsFromObjects(List<object> selObjects, string message)
		{
			// Приводим из object в ObjectTreeNode
			var allSelObjects = selObjects.ConvertAll(obj => obj as ObjectTreeNode);

			// Если есть хотя бы два объекта
			if (allSelObjects.Count > 1)
			{
				// Берем уникальный HistoryManger
				IHistoricalManager historyManager = (IHistoricalManager)allSelObjects[0].GetService(typeof(IHistoricalManager));
				if (historyManager == null)
					return;

				IHistorySourceCollection ourHistorySources = historyManager.HistorySources;

				// Для поиска перьев
				HistorySourceReplication replicator = new HistorySourceReplication(ourHistorySources);

				var foundedBuilders = new List<HistorySourceBuilder>();
				// Поиск
				using (LongProcessUI longProcessUi = new LongProcessUI(1, Strings.RemoveTagPens))
				{
					foreach (var oneTaggedObject in allSelObjects)
					{
						LongProcessUI.DoStep(oneTaggedObject.FullName, false, true);
						// The pens of all the objects are added to one list, so a single dialog
						// covers the whole selection.
						foundedBuilders.AddRange(FindPensHelper.FindTaggetObjectPens(oneTaggedObject, ourHistorySources, historyManager.HistorySettingsGroups));
					}// foreach
				}// using UI


				// Если есть, то удаляем или нет (диалог)
				if (foundedBuilders.Count > 0)
				{
					using (RemoveHistorySourcesDialog dlg = new RemoveHistorySourcesDialog(foundedBuilders, historyManager.HistorySettingsGroups, message))
					{
						// Из нескольких объектов все и удаляем
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							// This path opens its transaction on the current undo policy without
							// the CanUndo check used for a single object.
							using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current, Strings.TaggetObjectRemovePensUndoDesciption))
							{
								using (LongProcessUI longProcessUi = new LongProcessUI(dlg.SelectedHistorySources.Count, Strings.RemoveTagPens))
								{
									// Синхронизируем (Удаляем)
									// =========================
									IList<Exception> exceptions;

									foreach (HistorySourceBuilder builder in dlg.SelectedHistorySources)
									{
										LongProcessUI.DoStep(builder.AttributeHintPath, false, true);
										replicator.Builders.Remove(builder);
									}

									LongProcessUI.DoStep(Strings.RemoveTagPensApplyingChanges, false, true);
									exceptions = replicator.Synchronize(historyManager);

									// Exception выводим
									// -------------------
									if (exceptions.Count > 0)
									{
										foreach (Exception exception in exceptions)
											Log.TraceError(HistoricalServiceLog.Trace, exception);
									}
									else
										MessageBox.Show(Strings.RemovePensComplited, Strings.RemoveTagPens, MessageBoxButtons.OK,
											MessageBoxIcon.Information);
								} // using UI

								// The commit is reached only when removal and synchronization
								// finish without throwing; leaving the using block any other way
								// skips it.
								transaction.Commit();

							} // using transaction
						} // Диалог = OK
						// Иначе выкидываем
						else
							throw new OperationCanceledException();
					}//using Dialog
				} // has founded
				// Если перьев нет, то ничего не делаем
				else
					return;
			}
		}
	}
}
