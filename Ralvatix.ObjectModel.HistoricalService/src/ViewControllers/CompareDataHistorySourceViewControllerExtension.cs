using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
    /// <summary>
    /// Provides specialization from ViewControllerExtension to provide an Extension
    /// of the available features for the HistorySource View Controller.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    internal class CompareDataHistorySourceViewControllerExtension : ViewControllerExtension
    {
        /// <summary>
        /// This id links the verb to DoVerb and IsVerbEnabled; changing it breaks that match.
        /// </summary>
        private static readonly Guid CompareHistoryVerbId  = new Guid("{41CB17B0-C0C9-4C85-92F4-88CFDEA12611}");

        private static readonly Tools.Verb m_compareDataHistorySourceVerb = new Tools.Verb(CompareHistoryVerbId,
                                                                             Resources.Strings.CompareHistoryVerb,
                                                                             Resources.Strings.CompareHistoryDescription,
                                                                             Resources.LR.GetIcon("PenRecorder.ico"));

        #region Public Methods (4)

        /// <summary>
        /// Executes the extended features for the View Controlter.
        /// </summary>
        /// <param name="controllerToExtend">ViewController to extend.</param>
        /// <param name="id">The identifier that maps to an extended option.</param>
        /// <returns>True if the operation was successful, False otherwise.</returns>
        public override bool DoVerb(ViewController controllerToExtend, Guid id)
        {
            if (id == CompareHistoryVerbId)
            {
                return CompareHistoryInHistroryService(controllerToExtend);
            }

            return base.DoVerb(controllerToExtend, id);
        }

        /// <summary>
        /// Determines whether the specified option is enabled for the ViewController.
        /// </summary>
        /// <param name="controllerToExtend">ViewController to extend.</param>
        /// <param name="verb">The verb to evaluate.</param>
        /// <returns>True if the verb is available, False otherwise.</returns>
        public override bool IsVerbEnabled(ViewController controllerToExtend, Tools.Verb verb)
        {
            if (verb.Id == CompareHistoryVerbId)
            {
                List<HistorySource> selectedItems;
                MultiSelectionHelper.GetSelectedItems(out selectedItems);

                // The comparison needs exactly two selected sources, one for each side of the
                // dialog.
                if (selectedItems != null && selectedItems.Count == 2)
                {
                    return true;
                }

                return false;
            }

            return base.IsVerbEnabled(controllerToExtend, verb);
        }

        /// <summary>
        /// Updates the tasks options for the ViewController.
        /// </summary>
        /// <param name="controllerToExtend">The ViewController to extend.</param>
        /// <param name="verbs">Recieves the Option to be added.</param>
        public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Tools.Verb> verbs)
        {
            if (IsVerbEnabled(controllerToExtend, m_compareDataHistorySourceVerb))
            {
                verbs.Add(m_compareDataHistorySourceVerb);
            }
    
            base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
        }

        /// <summary>
        /// Updates the tasks options for the ViewController.
        /// </summary>
        /// <param name="controllerToExtend">The ViewController to extend.</param>
        /// <param name="verbs">Recieves the Option to be added.</param>
        public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Tools.Verb> verbs, bool isChecked)
        {
            if (isChecked)
            {
                if (IsVerbEnabled(controllerToExtend, m_compareDataHistorySourceVerb))
                {
                    verbs.Add(m_compareDataHistorySourceVerb);
                }
            }
            else
                verbs.Add(m_compareDataHistorySourceVerb);
    
            base.UpdateTasksCommandVerbs(controllerToExtend, verbs);
        }
        #endregion Public Methods

        #region Methods (1) 

        /// <summary>
        /// Allows to compare the historical data of the two selected HistorySource instances.
        /// </summary>
        /// <param name="controllerToExtend">The history source to look data from.</param>
        /// <returns>True if the operation was successful, False otherwise.</returns>
        private static bool CompareHistoryInHistroryService(ViewController controllerToExtend)
        {
            List<HistorySource> selectedItems;
            MultiSelectionHelper.GetSelectedItems(out selectedItems);
            // The count is checked again because the selection may have changed since the verb was
            // enabled; with any other count nothing opens and true is still returned.
            if (selectedItems != null && selectedItems.Count ==2)
            {
                // The owner must be a HistoricalManager; any other type makes the cast throw, so
                // the null check below only catches a missing owner.
                HistoricalManager historicalManager = (HistoricalManager)controllerToExtend.ModelItemOwner;
                if (historicalManager == null)
                {
                    throw new InvalidOperationException(Resources.Strings.PenCannotGetData);
                }
                // The first and second selected items go to the first and second side of the
                // dialog, in selection order.
                ILoadHistoryHelper historyHelper = new HistorySourceLoadHistoryHelper(selectedItems[0], historicalManager);
                ILoadHistoryHelper loadHistoryHelper = new HistorySourceLoadHistoryHelper(selectedItems[1], historicalManager);

                using (CompareHistoryPensForm comparePenHistoryForm = new CompareHistoryPensForm(historyHelper, loadHistoryHelper))
                {
                    comparePenHistoryForm.ShowDialog();
                }
            }

            return true;
        }
        #endregion Methods
    }
}
