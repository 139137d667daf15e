using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Wizards
{
    /// <summary>
    /// Wizard that creates analytic chart presentations under an owner object. It can create one
    /// and open it at once, or create a batch from a name template. Both paths go through AddItem,
    /// which builds the presentation and adds it to the owner's Presentations. GetOwnerItemsNames
    /// lists existing names so the template helper can avoid clashes.
    /// </summary>
    public class AnaliticalChartWizard : NewPresentationWizard
    {
		public AnaliticalChartWizard() 
		{
            base.LoadIcon(LR.GetIcon("EnergyChart.ico"));
        }

        #region NewPresentationWizard Members

        public override string Category
        {
	        // The slash separates the category path levels under which the wizard is listed.
	        get { return "Основные/Аналитический тренд"; }
        }

        public override string Description
        {
            get { return "Аналитический тренд"; }
        }

        /// <summary>
        /// The wizard is never the default choice.
        /// </summary>
        public override bool IsDefault
        {
            get { return false; }
        }

        private readonly string m_helpTopic = "analiticaltrend";
        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

        public override void Activate(string name, ITaggedObject owner)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(owner, "owner");

            // AddItem returns null for an owner it cannot use, and then nothing is opened.
            Presentation presentation = this.AddItem(name, owner) as Presentation;
            if (presentation != null)
            {
                // Runs the default verb on the new presentation, which opens its editor, and
                // disposes the view controller right after.
                using (ViewController viewController = ViewController.GetViewController(presentation))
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

            ITaggedObject parent = parentObject as ITaggedObject;
			if (parent != null)
			{
                TemplateSupportWizardHelper templateSupportWizardHelper = new TemplateSupportWizardHelper();
				// Does nothing when the quantity is zero or no template is given. The helper names
				// the items from the template and checks them against GetOwnerItemsNames, then
				// creates each one through AddItem.
				if (quantity != 0 && template != null)
				{
	                string itemsCreation = Strings.CreatingAnaliticalTrends;
	                string itemCreation = Strings.CreatingAnaliticalTrend;
	                string badTemplate = Strings.CreatingAnaliticalTrendsErrorBadTemplate;

					templateSupportWizardHelper.CreateItems(this.GetOwnerItemsNames, this.AddItem, parent, quantity, template, itemsCreation, itemCreation, badTemplate, null);
				}
			}
		}

        public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			// A parent that is not an ITaggedObject gives null and nothing is created. Any
			// optional parameters are ignored.
			ITaggedObject owner = parentObject as ITaggedObject;
			if (owner != null)
			{                
				Presentation presentation = new AnaliticalChartPresentation(name);
				owner.Presentations.Add(presentation);
				return presentation;
			}
			return null;
		}

        public override List<string> GetOwnerItemsNames(object parentObject)
		{
			ITaggedObject owner = parentObject as ITaggedObject;
			if (owner != null)
			{
				List<string> ownerItemsNames = new List<string>();
                PresentationCollection presentations = owner.Presentations;
				// An owner with no presentations yields an empty list, while a parent that is not
				// an ITaggedObject yields null.
				if (presentations != null && presentations.Count > 0)
				{
                    foreach (IPresentation presentation in presentations)
					{
						ownerItemsNames.Add(presentation.Name);
					}
				}
				return ownerItemsNames;
			}
			return null;
		}

        #endregion
	}
}
