/*
 * Declares a callback that an add-item dialog uses to check names and library selections and to
 * create a library wizard. It also declares a template wizard that activates with a name, parent,
 * quantity and template, adds items, and lists the names of items under a parent.
 */
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.Wizards
{
	public interface IAddNewItemDialogCallback
	{
		bool IsNameValid(string name);
		bool IsLibraryItemValid(object selectedItem);

		WizardBase CreateLibraryWizard(object selectedItem);
	}

	public interface ITemplateSupportWizard
	{
		int MaxQuantity { get;set;}

		void Activate(string name, object parentObject, int quantity, Template template);

		object AddItem(string name, object parentObject, params object[] optionalParams);

		List<string> GetOwnerItemsNames(object parentObject);
	}
}
