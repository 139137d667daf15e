/*
 * Creates report presentations under an owner that implements ITaggedObject. AddItem builds a
 * ReportPresentation and appends it to the owner's Presentations collection. The single-name
 * Activate adds one report and then runs its view controller's default verb. The batch Activate
 * instead passes AddItem and GetOwnerItemsNames as callbacks to TemplateSupportWizardHelper, which
 * creates several items from a template. A parent that isn't an ITaggedObject makes AddItem and
 * GetOwnerItemsNames return null and the batch Activate do nothing.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Reports.Wizards
{
	internal class NewReportPresentationWizard : NewPresentationWizard
	{
		private readonly string m_helpTopic = "reporttemplate";

		public NewReportPresentationWizard()
		{
			LoadIcon(LR.GetIcon("Report.ico"));
		}

		public override string Category
		{
			get { return Strings.NewReportWizardCategory; }
		}

		public override string Description
		{
			get { return Strings.NewReportWizardDescription; }
		}

		public override bool IsDefault
		{
			get { return false; }
		}

		public override string HelpTopic
		{
			get { return m_helpTopic; }
		}

		public override void Activate(string name, ITaggedObject owner)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(owner, "owner");

			Presentation report = AddItem(name, owner) as Presentation;
			if (report != null)
			{
				// The using block disposes the controller after the verb runs, and a null
				// controller is simply skipped.
				using (ViewController viewController = ViewController.GetViewController(report))
				{
					if (viewController != null)
					{
						viewController.DoVerb(viewController.DefaultVerb);
					}
				}
			}
		}

		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(parentObject, "parentObject");
			ITaggedObject existingTaggedObject = parentObject as ITaggedObject;
			if (existingTaggedObject != null)
			{
				TemplateSupportWizardHelper templateSupportWizardHelper = new TemplateSupportWizardHelper();
				// A quantity of zero or a null template creates nothing, with no error raised.
				if (quantity != 0 && template != null)
				{
					string observerCaption = Strings.CreatingReports;
					string observerOperationCaption = Strings.CreatingReport;
					string badTemplateErrorMessage = Strings.CreatingReportsErrorBadTemplate;
                    
					// Besides both callbacks, the helper receives the progress captions and the
					// message used when the template is bad.
					templateSupportWizardHelper.CreateItems(GetOwnerItemsNames,
					                                        AddItem, existingTaggedObject, quantity, template,
					                                        observerCaption, observerOperationCaption, badTemplateErrorMessage);
				}
			}
		}

		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			ITaggedObject owner = parentObject as ITaggedObject;
			if (owner != null)
			{
				Presentation report = new ReportPresentation(name);

				// The report joins the owner's collection before it is returned, so its name
				// appears in later GetOwnerItemsNames results.
				owner.Presentations.Add(report);
				return report;
			}

			return null;
		}

		/// <summary>
		/// An owner with a null or empty Presentations collection yields an empty list, whereas a
		/// non-ITaggedObject parent yields null, so callers must handle both.
		/// </summary>
		public override List<string> GetOwnerItemsNames(object parentObject)
		{
			ITaggedObject owner = parentObject as ITaggedObject;
			if (owner != null)
			{
				List<string> namesList = new List<string>();
				PresentationCollection presentationCollection = owner.Presentations;
				if (presentationCollection != null && presentationCollection.Count > 0)
				{
					foreach (IPresentation presentation in presentationCollection)
					{
						namesList.Add(presentation.Name);
					}
				}

				return namesList;
			}

			return null;
		}
	}
}
