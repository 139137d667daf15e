/*
 * Answers an add-new-item dialog's checks for alarm conditions by testing proposed names against
 * one condition collection held for the helper's lifetime. It never accepts library items and
 * never supplies a library wizard.
 */
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    internal sealed class AddNewAlarmConditionDialogHelper : IAddNewItemDialogCallback
    {
        AlarmConditionTypeCollection m_conditionCollection;

        public AddNewAlarmConditionDialogHelper(AlarmConditionTypeCollection conditionCollection)
        {
            Constraints.ParameterNotNull(conditionCollection, "conditionCollection");
            m_conditionCollection = conditionCollection;
        }

       #region IAddNewItemDialogCallback Members

        public bool IsNameValid(string name)
        {
            // A name is free only when the collection's indexer finds no condition under it, so
            // duplicates are rejected.
            return m_conditionCollection[name] == null;
        }

        public bool IsLibraryItemValid(object selectedItem)
        {
            return false;
        }

        public WizardBase CreateLibraryWizard(object selectedItem)
        {
            return null;
        }

        #endregion
    }
}
