using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Export.XmlExport
{
    /// <summary>
    /// Creates XmlExporter nodes in the object tree, either one at a time by name or in bulk from a
    /// name template.
    /// </summary>
    class XmlExporterWizard : NewTaggedObjectWizard
    {
        readonly string m_helpTopic = "exporter";
        public XmlExporterWizard()
        {
            LoadIcon(LR.GetIcon("ExporterXmlBig.ico"));
        }

        /// <summary>
        /// Категория мастера.
        /// </summary>
        public override string Category
        {
            get { return Strings.XmlExporter_Category; }
        }

        /// <summary>
        /// Описание мастера.
        /// </summary>
        public override string Description
        {
            get { return Strings.XmlExporter_Description; }
        }

        /// <summary>
        /// Признак использования мастера по умолчанию.
        /// </summary>
        public override bool IsDefault
        {
            get { return false; }
        }

        /// <summary>
        /// Идентифкатор темы справки.
        /// </summary>
        public override string HelpTopic
        {
            get { return m_helpTopic; }
        }

        /// <summary>
        /// Осуществляет проверку корректности взаимного расположения родительского и дочернего элементов.
        /// </summary>
        /// <param name="futureParent">Узел, являющийся родительским относительно узла, который добавляет мастер.</param>
        /// <returns><value>true</value>, если возможно размещение дочернего элемента, создаваемого мастером,
        /// в теле узла <paramref name="futureParent"/>; в противном случае, <value>false</value>.</returns>
        public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
        {
            // Allowed parents are decided by the shared object-model consistency rules for the
            // XmlExporter type.
            return ObjectModelConsistency.Check(futureParent, typeof(XmlExporter));
        }

        /// <summary>
        /// Активизирует мастер.
        /// </summary>
        /// <param name="name">Имя создаваемого объекта.</param>
        /// <param name="parentNode">Узел, являющийся родительским относительно узла, который добавляет мастер.</param>
        public override void Activate(string name, ObjectTreeNode parentNode)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentNode, "parentNode");

            AddItem(name, parentNode);
        }

        /// <summary>
        /// When quantity is zero nothing is created. A parent that is not an ObjectTreeNode is
        /// ignored without an error, even though it passed the null check.
        /// </summary>
        public override void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");
            Constraints.CheckNotNull(template, "template");

            TemplateSupportWizardHelper wizardHelper = new TemplateSupportWizardHelper();
            // The template != null test can never fail here, since CheckNotNull has already
            // rejected a null template.
            if (quantity != 0 && template != null)
            {
                string operationText = Strings.CreatingExporters;
                string itemText = Strings.CreatingXMLExporter;
                string errorText = Strings.CreatingExportersErrorBadTemplate;

                ObjectTreeNode treeNode = parentObject as ObjectTreeNode;
                if (treeNode != null)
                {
                    // GetOwnerItemsNames gives the names already in use so that names generated
                    // from the template can avoid them, and each item is then created through
                    // AddItem.
                    wizardHelper.CreateItems(GetOwnerItemsNames, AddItem, treeNode, quantity, template,
                        operationText, itemText, errorText, null);
                }
            }
        }

        /// <summary>
        /// The position's tree is cast to TaggedObjectTree, so a node from another tree type throws
        /// InvalidCastException. The method always returns null, whether or not a node was added.
        /// </summary>
        public override object AddItem(string name, object parentObject, params object[] optionalParams)
        {
            ObjectTreeNode position = parentObject as ObjectTreeNode;
            if (position != null)
                position.Nodes.Add(((TaggedObjectTree)position.Tree).CreateNode(name, XmlExporter.Create()));
            return null;
        }
    }
}
