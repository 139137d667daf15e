/*
 * Shows the add-new-item dialog for a parent node and, when it is confirmed, runs the chosen
 * schedule wizard. The same helper serves as the dialog's callback for validating names and
 * library items. A name is accepted only when the parent has no child of that name and it passes
 * the OPC path-part check. A library item counts as valid only when a ScheduleTypeViewController
 * can be obtained for it.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleService.ViewControllers;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScheduleService.Wizards
{
    public class AddNewScheduleHelper : IAddNewItemDialogCallback
    {
        /// <summary>
        /// The parent whose existing children IsNameValid checks for name clashes.
        /// </summary>
        private readonly ObjectTreeNode m_parentNode;

        private AddNewScheduleHelper(ObjectTreeNode parentNode)
        {
            m_parentNode = parentNode;
        }

        public static void Create(ObjectTreeNode parentNode)
        {
            AddNewItemDialog peekWindow =
                new AddNewItemDialog(new AddNewScheduleHelper(parentNode), PeekStyle.PeekFromProject, WizardBase.GetWizards(NewScheduleWizard.WizardCategory),
                                     parentNode.Nodes, typeof(ScheduleDescriptor), "CreateSchedule");

            // On cancel, the dialog is disposed and no wizard runs.
            if (peekWindow.ShowDialog() != DialogResult.OK)
            {
                peekWindow.Dispose();
                return;
            }

            // The cast assumes the selection is a NewScheduleWizard, since the dialog was given
            // only wizards from NewScheduleWizard.WizardCategory.
            var newScheduleWizard = (NewScheduleWizard)peekWindow.SelectedWizard;
            int quantity = peekWindow.GetQuantityOfElements();
            var template = peekWindow.GetNameTemplate();

            // With a name template, the wizard creates quantity schedules from it; without one, it
            // creates a single schedule with the entered name.
            if (template != null)
            {
                newScheduleWizard.Activate(peekWindow.NewObjectName, parentNode, quantity, template);
            }
            else
            {
                newScheduleWizard.Activate(peekWindow.NewObjectName, parentNode);
            }
            peekWindow.Dispose();
        }

        #region IAddNewItemDialogCallback Members

        public bool IsLibraryItemValid(object selectedItem)
        {
            // The controller is only tested for null and is disposed right after the check.
            using (var scheduleTypeViewController = GetScheduleTypeViewControllerForItem(selectedItem))
            {
                return scheduleTypeViewController != null;
            }
        }


        public bool IsNameValid(string name)
        {
            // A clash with an existing child rejects the name before the path-part syntax is
            // checked.
            if(m_parentNode.Nodes[name] != null)
            {
                return false;
            }
            return PathUtilities.IsValidNameForOpcPathPart(name);
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            // No library wizard is offered; the result is always null.
            return null;
        }
        #endregion

        private static ScheduleTypeViewController GetScheduleTypeViewControllerForItem(object item)
        {
            if (item == null)
            {
                return null;
            }

            var scheduleTypeTreeNode = item as ScheduleTypeTreeNode;
            if (scheduleTypeTreeNode != null)
            {
                // Only type nodes carrying a descriptor type get a controller; other nodes, other
                // item types and null all yield null.
                if (scheduleTypeTreeNode.StoredScheduleDescriptorType != null)
                {
                    return ViewController.GetViewController(scheduleTypeTreeNode) as ScheduleTypeViewController;
                }
            }
            return null;
        }
    }
}
