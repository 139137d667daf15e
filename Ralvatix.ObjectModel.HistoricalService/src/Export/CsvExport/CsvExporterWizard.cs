/*
 * Lets users add CSV exporters to the object tree through a wizard. The wizard supplies its
 * category, description, help topic and icon, and controls where an exporter may be placed. It
 * creates exporters either one at a time or in a templated batch. Both Activate overloads end in
 * AddItem, which builds a node from CsvExporter.Create() and appends it under the owner node.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export.CsvExport
{
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.ObjectModel.Trees;
  using Ralvatix.ObjectModel.Wizards;
  using Ralvatix.Tools.NameTemplates;
  using Ralvatix.Tools.Utilities;

  internal class CsvExporterWizard : NewTaggedObjectWizard
  {
    private readonly string m_helpTopic = "exporter";

    public CsvExporterWizard()
    {
      LoadIcon(LR.GetIcon("ExporterCsvBig.ico"));
    }

    public override string Category
    {
      get { return Strings.CsvExporter_Category; }
    }

    public override string Description
    {
      get { return Strings.CsvExporter_Description; }
    }

    public override bool IsDefault
    {
      get { return false; }
    }

    public override string HelpTopic
    {
      get { return m_helpTopic; }
    }

    /// <param name="futureParent"></param>
    /// <returns></returns>
    public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
    {
      // Placement is decided entirely by the shared consistency check for the CsvExporter type;
      // the wizard adds no rule of its own.
      return ObjectModelConsistency.Check(futureParent, typeof (CsvExporter));
    }

    /// <param name="name"></param>
    /// <param name="parentNode"></param>
    public override void Activate(string name, ObjectTreeNode parentNode)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parentNode, "parentNode");

      AddItem(name, parentNode);
    }

    public override void Activate(string name, object parentObject, int quantity, Template template)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(parentObject, "parentObject");
      Constraints.CheckNotNull(template, "template");

      var helper = new TemplateSupportWizardHelper();

      // A quantity of 0 creates nothing and returns before any titles are read.
      if (quantity == 0 || template == null)
        return;

      var mainTitle = Strings.CreatingExporters;
      var stepTitle = Strings.CreatingCVSExporter;
      var errorTitle = Strings.CreatingExportersErrorBadTemplate;

      var ownerObject = parentObject as ObjectTreeNode;

      // Only an ObjectTreeNode can own the new nodes; any other parent object ends the call
      // silently with nothing created.
      if (ownerObject == null)
        return;

      // GetOwnerItemsNames and AddItem are passed to the helper as delegates, together with the
      // template, the quantity and the three resource titles.
      helper.CreateItems(GetOwnerItemsNames, AddItem, ownerObject, quantity, template, mainTitle, stepTitle, errorTitle);
    }

    public override object AddItem(string name, object parentObject, params object[] optionalParams)
    {
      var ownerObject = parentObject as ObjectTreeNode;

      // The owner's Tree is cast to TaggedObjectTree to create the node. The method returns null
      // in every case, and a parent that is not an ObjectTreeNode adds nothing.
      if (ownerObject != null)
        ownerObject.Nodes.Add(((TaggedObjectTree)ownerObject.Tree).CreateNode(name, CsvExporter.Create()));

      return null;
    }
  }
}
