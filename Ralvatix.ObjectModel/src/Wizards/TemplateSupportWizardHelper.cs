/*
 * Creates a batch of items under one parent from a name template, working through two callbacks:
 * one lists the names already under the parent, and the other adds a single named item.
 * CreateItems checks its inputs, then asks the template whether it can produce the requested count
 * given the existing names, and shows an error dialog if it cannot. Otherwise it generates all
 * names at once and calls the add callback for each one. All of this runs inside a single
 * transaction that is committed at the end.
 */
namespace Ralvatix.ObjectModel.Wizards
{
    using System.Collections.Generic;
    using Tools.Logging;
    using Tools.UndoServices;
    using Tools.Utilities;
    using Tools.NameTemplates;

    //------------------------------------------------------------------------------
    /// <summary>
    /// TemplateSupportWizardHelper class
    /// </summary>
    //------------------------------------------------------------------------------
    public class TemplateSupportWizardHelper
    {
        //------------------------------------------------------------------------------
        /// <summary>
        /// Delegate to get owner items names
        /// </summary>
        //------------------------------------------------------------------------------
        public delegate List<string> GetOwnerItemsNamesHandler(object parentObject);

        //------------------------------------------------------------------------------
        /// <summary>
        /// Delegate to add items
        /// </summary>
        //------------------------------------------------------------------------------
        public delegate object AddItemHandler(string name, object parentObject, params object[] listparams);

        //------------------------------------------------------------------------------
        /// <summary>
        /// Create items from template
        /// </summary>
        //------------------------------------------------------------------------------
        public void CreateItems(
            GetOwnerItemsNamesHandler getNamesHandler,
            AddItemHandler addItemHandler,
            object parentObject,
            int quantity,
            Template template,
            string headerMessage,
            string itemMessage,
            string errorMessage,
            params object[] optionalParams)
        {
            // If any condition fails, the method returns silently: null callbacks or parent, a
            // quantity of 0 or less, a null template or an empty header create nothing and show
            // nothing.
            if ((getNamesHandler != null) && (addItemHandler != null) && (parentObject != null)
                && (quantity > 0) && (template != null) && !string.IsNullOrEmpty(headerMessage))
            {
                //Get existing names in current node
                List<string> itemNames = getNamesHandler(parentObject);

                // A null name list from the callback is handled the same way: nothing is created.
                if (itemNames != null)
                {
                    //Template test
                    if (!template.CanGenerate(quantity, itemNames.ToArray()))
                    {
                        // errorMessage is formatted with the quantity as argument 0, so a {0} in
                        // it becomes, for example, 5 when five items were requested; the dialog is
                        // disposed after it closes.
                        using (SimpleMessageDialog dlg = new SimpleMessageDialog(
                            new System.Exception(string.Format(errorMessage, quantity))))
                        {
                            dlg.ShowDialog();
                        }

                        return;
                    }
                    else
                    {
                        //Create transaction
                        using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current, headerMessage))
                        {
                            //Get generated names
                            string[] names = template.Generate(quantity, itemNames.ToArray());

                            //Create
                            for (int i = 0; i < quantity; i++)
                            {
                                // Reads names[0] through names[quantity - 1], so Generate must
                                // return at least quantity names; otherwise an
                                // IndexOutOfRangeException ends the loop before Commit.
                                string name = names[i];

                                //Create items
                                addItemHandler(name, parentObject, optionalParams);
                            }

                            //Commit
                            if (transaction != null)
                            {
                                // Commit runs only after every item has been added; if an add
                                // callback throws, the transaction is disposed without this call.
                                transaction.Commit();
                            }
                        }
                    }
                }
            }
        }
    }
}
