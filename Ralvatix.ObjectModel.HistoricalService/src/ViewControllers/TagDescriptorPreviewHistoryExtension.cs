using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
    /// <summary>
    /// Provides specialization from ViewControllerExtension to provide an Extension
    /// of the available features for the Tag Descriptor View Controller.
    /// </summary>
    internal class TagDescriptorPreviewHistoryExtension : ViewControllerExtension
    {
        #region Fields (2)

        /// <summary>The identifier for the Preview History option.</summary>
        public static readonly Guid TagDescriptorPreviewHistoryId = new Guid("{FC257715-FD43-4ee0-BB42-B3BD3353398B}");
        /// <summary>
        /// Built once and reused; the same verb instance is added to the task lists.
        /// </summary>
        private static readonly Verb s_tagDescRemovePensVerb = new Verb(TagDescriptorPreviewHistoryId,
        Resources.Strings.PreviewHistoryTagPens, Resources.Strings.PreviewHistoryTagPensDescription, Resources.LR.GetIcon("Pen.ico"));

        #endregion Fields

        #region Public Methods (4) 

        /// <summary>
        /// Executes the extended features for the View Controlter.
        /// </summary>
        /// <param name="controllerToExtend">ViewController to extend.</param>
        /// <param name="id">The identifier that maps to an extended option.</param>
        /// <returns>True if the operation was successful, False otherwise.</returns>
        public override bool DoVerb(ViewController controllerToExtend, Guid id)
        {
            if (id == TagDescriptorPreviewHistoryId)
            {
                return PreviewHistoryTagPens(controllerToExtend);
            }

            return base.DoVerb(controllerToExtend, id);
        }

        /// <summary>
        /// Determines whether the specified option is enabled for the ViewController.
        /// </summary>
        /// <param name="controllerToExtend">ViewController to extend.</param>
        /// <param name="verb">The verb to evaluate.</param>
        /// <returns>True if the verb is available, False otherwise.</returns>
        public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
        {
            if (verb.Id == TagDescriptorPreviewHistoryId)
            {
                // The model item is assumed to be a TagDescriptor; any other type makes the cast
                // throw.
                TagDescriptor tagDescriptor = (TagDescriptor)controllerToExtend.ModelItem;
                // The verb is offered only for tags whose grandparent is a primary tree node.
                if (!(tagDescriptor.Owner.Owner is TaggedObjectPrimaryTreeNode))
                {
                    return false;
                }
                // The manager is used without a null check here; if the service is missing, the
                // HistorySources access below throws.
                IHistoricalManager hsManager = (IHistoricalManager)tagDescriptor.GetService(typeof(IHistoricalManager));

                IReadOnlyState readStateManager = hsManager as IReadOnlyState;

                bool searchResult = false;
                // The pen search runs only when the manager can report its read-only state and is
                // writable, because it can be costly.
                if (readStateManager!=null &&!readStateManager.IsReadOnly)
                {
                    searchResult = FindPensHelper.FindTagPens(tagDescriptor, hsManager.HistorySources, hsManager.HistorySettingsGroups).Count != 0;
                }

                return readStateManager!=null && !readStateManager.IsReadOnly && searchResult;
            }

            return base.IsVerbEnabled(controllerToExtend, verb);
        }

        /// <summary>
        /// Updates the tasks options for the ViewController.
        /// </summary>
        /// <param name="controllerToExtend">The ViewController to extend.</param>
        /// <param name="verbs">Recieves the Option to be added.</param>
        public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
        {
            // The verb is listed only when it is currently enabled.
            if (IsVerbEnabled(controllerToExtend, s_tagDescRemovePensVerb))
            {
                verbs.Add(s_tagDescRemovePensVerb);
            }

            base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
        }

        /// <summary>
        /// Updates the tasks options for the ViewController.
        /// </summary>
        /// <param name="controllerToExtend">The ViewController to extend.</param>
        /// <param name="verbs">Recieves the Option to be added.</param>
        public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
        {
            // When isChecked is false the verb is added without checking whether it is enabled.
            if (isChecked)
            {
                if (IsVerbEnabled(controllerToExtend, s_tagDescRemovePensVerb))
                {
                    verbs.Add(s_tagDescRemovePensVerb);
                }
            }
            else
                verbs.Add(s_tagDescRemovePensVerb);


            base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
        }

        #endregion Public Methods

        #region Methods (2) 

        /// <summary>
        /// Allows to preview the historical data associated to the History sources which contains
        /// information with a Tag.
        /// </summary>
        /// <param name="controllerToExtend">The Tag Descriptor to extend.</param>
        /// <returns>True if the operation was successful, False otherwise.</returns>
        private static bool PreviewHistoryTagPens(ViewController controllerToExtend)
        {
            List<object> SelectedItems;
            MultiSelectionHelper.GetSeletedItems(out SelectedItems, typeof(TagDescriptor));
            // The dialog opens only for zero or one selected tag; with several selected, nothing
            // opens but true is still returned.
            if (SelectedItems==null || SelectedItems.Count<=1) PreviewHistoryFromOneTag(controllerToExtend);
           
            return true;
        }
        private static void PreviewHistoryFromOneTag(ViewController controllerToExtend)
        {
            TagDescriptor tagDescriptor = (TagDescriptor)controllerToExtend.ModelItem;

            if (tagDescriptor != null)
            {
                IHistoricalManager hsManager =
                    (IHistoricalManager)tagDescriptor.GetService(typeof(IHistoricalManager));

                // Returning quietly here lets the command do nothing when no historical service is
                // available.
                if (hsManager == null)
                {
                    return;
                }

                IHistorySourceCollection historySources = hsManager.HistorySources;

                List<HistorySourceBuilder> lmSources = FindPensHelper.FindTagPens(tagDescriptor, historySources, hsManager.HistorySettingsGroups);
                // The dialog is not opened when the tag has no pens, because the load helper needs
                // at least one source.
                if (lmSources.Count>0)
                {
                    TagDecriptorLoadHistoryHelper historyHelper = new TagDecriptorLoadHistoryHelper(lmSources, (HistoricalManager)hsManager);
                    // Both helpers share the same builder list, so loading and deleting resolve
                    // against the same sources.
                    IPointDeleteFromHistoryHelper pointRemovalHelper = new TagDecriptorPointDeleteHistoryHelper(lmSources, (HistoricalManager)hsManager);

                    // The form is disposed as soon as the modal dialog closes.
                    using (PreviewHistoryForm previewHistoryForm = new PreviewHistoryForm(historyHelper, pointRemovalHelper, false))
                    {
                        previewHistoryForm.ShowDialog();
                    }
                }
            }
        }
        #endregion Methods
    }
}
