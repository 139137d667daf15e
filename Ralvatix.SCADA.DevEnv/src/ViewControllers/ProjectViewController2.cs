/*
 * Adds three project-level commands to the project view controller: adding a new item through a
 * wizard dialog, and importing or exporting RTDB tags for every local project item.
 * InitializePrototype registers the verbs under fixed GUIDs. IsVerbEnabledImpl decides when they
 * are available, and DoVerbImpl sends them to private handlers, passing any other id to the base
 * class. The IChildItemsProvider implementation reports no child items and names the add-new-item
 * verb as the new command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core;
using Ralvatix.SCADA.Core.ViewControllers;
using Ralvatix.SCADA.Devenv.Resources;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Trees.Design;
using Utilities = Ralvatix.ObjectModel.Utilities;

namespace Ralvatix.SCADA.Devenv.ViewControllers
{
	internal class ProjectViewController2 : ProjectViewController, IChildItemsProvider
	{
		#region Public static fields

		/// <summary>
		/// These ids link the verbs registered in InitializePrototype to the checks in
		/// IsVerbEnabledImpl and the dispatch in DoVerbImpl, so changing one value breaks that link
		/// for its command.
		/// </summary>
		public static readonly Guid AddNewItemVerbId = new Guid(@"{ED020146-5E4F-443c-8486-194F9A4AE3E8}");
		public static readonly Guid ImportRtdbVerbId = new Guid(@"{E98FCBDE-785D-4e30-B89E-3341FD3B320B}");
		public static readonly Guid ExportRtdbVerbId = new Guid(@"{55E4E20D-AF83-49d4-BE83-F3C5D3FAF7FF}");
		#endregion

        #region Properties

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // Adding an item needs only a writable model item, while import and export also need
            // the context to be a ProjectTreeBuilder; every other verb follows the base rules.
            if (verb.Id == AddNewItemVerbId)
            {
                return !IsModelItemReadOnly;
            }

            if (verb.Id == ImportRtdbVerbId || verb.Id == ExportRtdbVerbId)
            {
                return !IsModelItemReadOnly && Context is ProjectTreeBuilder;
            }

            return base.IsVerbEnabledImpl(verb);
        }

        protected override void DoVerbImpl(Guid verbId)
        {
            // Each recognised id returns right after its handler runs, so the base implementation
            // never receives it.
            if (verbId == AddNewItemVerbId)
            {
                AddNewItem();
                return;
            }

            if (verbId == ImportRtdbVerbId)
            {
                DoImportRtdb();
                return;
            }

            if (verbId == ExportRtdbVerbId)
            {
                DoExportRtdb();
                return;
            }

            base.DoVerbImpl(verbId);
        }

        #endregion

        #region Protected methods

        protected override void InitializePrototype()
        {
            // Add New Item goes into the New commands, and the two RTDB verbs go into the Tasks
            // commands with empty descriptions.
            OriginalNewCommandVerbs.Add(new Verb(AddNewItemVerbId,
                                                 Strings.Add_NewItem,
                                                 Strings.Add_NewItem_desc,
                                                 null));
            OriginalTasksCommandVerbs.Add(new Verb(ImportRtdbVerbId, Strings.ImportRtdbTags, string.Empty, null));
            OriginalTasksCommandVerbs.Add(new Verb(ExportRtdbVerbId, Strings.ExportRtdbTags, string.Empty, null));
            
            base.InitializePrototype();
        }

        #endregion

        #region Private methods

        private void AddNewItem()
		{
			using (AddNewProjectForm form = new AddNewProjectForm())
			{
				form.SelectWizard(NewSimpleProjectItemWizard.NewSimpleProjectItemWizardCategory);

				if (form.ShowDialog() == DialogResult.OK)
				{
					// elements added actually locally so there is only one way to get proper object and that is enumerate all project items and
					// find the local item among ALL project items. Also, after adding new project element it is saved only into memory, not to disk
					// so the element must be found using FileName and then saved to file directly
					foreach (IProjectItem projectItem in Project.Instance.ProjectItems)
					{
						// A local normal item whose file does not exist on disk yet is treated as
						// newly created by the dialog and is saved. A failed save is only logged
						// as a warning, so the remaining items are still processed.
						if (projectItem.IsLocal && projectItem.ProjectItemType == ProjectItemType.Normal && !File.Exists(projectItem.FileName))//save only newly created items
						{
							IPersistenceService persistenceService = (IPersistenceService)projectItem.GetService(typeof(IPersistenceService));
							if (persistenceService != null)
							{
								try
								{
									persistenceService.Save(projectItem);
								}
								catch (Exception ex)
								{
									Log.TraceWarning(ObjectModelLog.Trace, ex, Shell.Instance.MainFrame);
								}
							}
						}
					}
				}
			}
		}

		private void DoExportRtdb()
		{
			using (LongProcessUI2 lp = new LongProcessUI2(
				(LongProcessUI2.ProcessDelegate)delegate()
				{
					// Every local project item is exported inside the long process, and the
					// completion message appears only after Execute has returned.
					foreach (LocalProjectItem projectItem in Project.Instance.ProjectItems.OfType<LocalProjectItem>())
						Utilities.ExportRtdb(projectItem);
				}))
			{
				lp.Execute();
			}

			MessageBox.Show(Strings.ExportRtdbTagsCompleted, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void DoImportRtdb()
		{
			using (LongProcessUI2 lp = new LongProcessUI2(
				(LongProcessUI2.ProcessDelegate)delegate()
				{
					// Works like the export: each local project item is imported inside the long
					// process.
					foreach (LocalProjectItem projectItem in Project.Instance.ProjectItems.OfType<LocalProjectItem>())
						Utilities.ImportRtdb(projectItem);
				}))
			{
				lp.Execute();
			}
			MessageBox.Show(Strings.ImportRtdbTagsCompleted, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		#endregion

		#region IChildItemsProvider Members

		public IList<Filter> GetSupportedChildItems()
		{
			// No child filters are supported, which is why GetChildItems returns null and
			// ChildItemsCollectionChanged ignores its handler.
			return new List<Filter>(0);
		}

		public IList GetChildItems(Filter filter)
		{
			return null;
		}

		public void ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
		{ }

		public Guid GetNewCommandVerbId(Filter filter)
		{
			// Whatever the filter, a request for a new child maps to the add-new-item verb.
			return AddNewItemVerbId;
		}

		#endregion

	}
}
