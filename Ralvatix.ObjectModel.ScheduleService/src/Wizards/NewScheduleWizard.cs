/*
 * Base for wizards in the NewScheduleWizard category; AddNewScheduleHelper lists them in the
 * add-item dialog and casts the chosen wizard to this type. Subclasses supply single and batch
 * creation and the listing of sibling names.
 */
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.ScheduleService.Wizards
{
    public abstract class NewScheduleWizard : WizardBase, ITemplateSupportWizard
    {
        /// <summary>
        /// The add-item dialog asks for wizards by this value, so changing it changes which wizards
        /// it lists.
        /// </summary>
        public const string WizardCategory = "NewScheduleWizard";

        /// <summary>
        /// Batch limit per activation; the constructor sets it to 100.
        /// </summary>
        public int MaxQuantity { get; set; }

        #region ITemplateSupportWizard Members
        public abstract void Activate(string name, Ralvatix.ObjectModel.Trees.ObjectTreeNode parentNode);
        public abstract void Activate(string name, object parentObject, int quantity, Tools.NameTemplates.Template template);
        public abstract object AddItem(string name, object parentObject, params object[] optionalParams);
        public abstract System.Collections.Generic.List<string> GetOwnerItemsNames(object parentObject);
        #endregion

        public NewScheduleWizard()
        {
            MaxQuantity = 100;
        }

    }
}
