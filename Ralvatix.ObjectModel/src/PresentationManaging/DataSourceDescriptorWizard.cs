using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.PresentationManaging
{
    /// <summary>
    /// Base class for the wizards creating data source descriptors.
    /// </summary>
    public abstract class DataSourceDescriptorWizard : WizardBase, ITemplateSupportWizard
    {
        #region Constants

        /// <summary>
        /// Category of the data source descriptor wizards.
        /// </summary>
        public const string WizardCategory = "DataSourceDescriptorWizard";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceDescriptorWizard"/> class.
        /// </summary>
        protected DataSourceDescriptorWizard()
        {
            // By default at most 50 items are created in one batch.
            MaxQuantity = 50;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the maximal quantity of items created at once.
        /// </summary>
        public int MaxQuantity
        {
            get;
            set;
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Adds a new item to the specified parent.
        /// </summary>
        /// <param name="name">Name of the item.</param>
        /// <param name="parentObject">Parent object.</param>
        /// <param name="optionalParams">Optional parameters.</param>
        /// <returns>Created item.</returns>
        public abstract object AddItem(string name, object parentObject, params object[] optionalParams);

        /// <summary>
        /// Creates the editor for the data source descriptor.
        /// </summary>
        /// <returns>Editor sheet.</returns>
        public abstract IDataSourceDescriptorSheet CreateEditor();

        /// <summary>
        /// Checks whether the wizard is assigned to the specified data source descriptor.
        /// </summary>
        /// <param name="source">Data source descriptor.</param>
        /// <returns><c>True</c> if assigned; otherwise <c>false</c>.</returns>
        public abstract bool IsAssignedTo(DataSourceDescriptor source);

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a data source descriptor with the specified name.
        /// </summary>
        /// <param name="name">Name of the descriptor.</param>
        /// <param name="owner">Owner collection.</param>
        /// <returns>Created descriptor.</returns>
        public DataSourceDescriptor Activate(string name, IDataSourceDescriptorsCollection owner)
        {
            // The descriptor collection goes to AddItem as the parent object, and the result is
            // cast, so AddItem must return a DataSourceDescriptor.
            return (DataSourceDescriptor)AddItem(name, owner);
        }

        /// <summary>
        /// Creates several data source descriptors by the name template.
        /// </summary>
        /// <param name="name">Base name.</param>
        /// <param name="parentObject">Parent collection.</param>
        /// <param name="quantity">Quantity of descriptors.</param>
        /// <param name="template">Name template.</param>
        public void Activate(string name, object parentObject, int quantity, Template template)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(parentObject, "parentObject");

            // Any other parent type is ignored without an error.
            DataSourceDescriptorsCollection descriptors = parentObject as DataSourceDescriptorsCollection;
            if (descriptors != null)
            {
                TemplateSupportWizardHelper helper = new TemplateSupportWizardHelper();
                // A zero quantity or a null template creates nothing.
                if (quantity != 0 && template != null)
                {
                    // The helper takes the existing names and the item factory as delegates so the
                    // generated names can avoid those already present.
                    helper.CreateItems(
                        new TemplateSupportWizardHelper.GetOwnerItemsNamesHandler(GetOwnerItemsNames),
                        new TemplateSupportWizardHelper.AddItemHandler(AddItem),
                        descriptors, quantity, template,
                        Resources.Strings.CreatingDataSources,
                        Resources.Strings.CreatingDataSource,
                        Resources.Strings.CreatingDataSourceErrorBadTemplate,
                        null);
                }
            }
        }

        /// <summary>
        /// Gets the names of the items of the parent collection.
        /// </summary>
        /// <param name="parentObject">Parent collection.</param>
        /// <returns>List of names or <c>null</c>.</returns>
        public List<string> GetOwnerItemsNames(object parentObject)
        {
            DataSourceDescriptorsCollection descriptors = parentObject as DataSourceDescriptorsCollection;
            if (descriptors != null)
            {
                List<string> names = new List<string>();
                foreach (DataSourceDescriptor descriptor in descriptors)
                {
                    // Null entries and empty names are skipped so they do not count as taken
                    // names.
                    if (descriptor != null && !string.IsNullOrEmpty(descriptor.Name))
                    {
                        names.Add(descriptor.Name);
                    }
                }

                return names;
            }

            // Null tells the caller the parent is not a descriptor collection, which differs from
            // an empty list.
            return null;
        }

        /// <summary>
        /// Checks whether the wizard supports the presentation.
        /// </summary>
        /// <param name="presentation">Presentation.</param>
        /// <returns><c>True</c> if supported.</returns>
        public virtual bool IsSupport(IPresentation presentation)
        {
            return true;
        }

        /// <summary>
        /// Gets the editor for the data source descriptor.
        /// </summary>
        /// <param name="source">Data source descriptor.</param>
        /// <returns>Editor sheet.</returns>
        public static IDataSourceDescriptorSheet GetEditor(DataSourceDescriptor source)
        {
            Constraints.ParameterNotNull(source, "source");

            // The first registered wizard that claims the descriptor wins, so registration order
            // decides ties.
            foreach (DataSourceDescriptorWizard wizard in WizardBase.GetWizards(WizardCategory)
                                                                    .Cast<DataSourceDescriptorWizard>()
                                                                    .Where(item => item.IsAssignedTo(source)))
            {
                return wizard.CreateEditor();
            }

            // Reached only when no wizard claims the descriptor's type.
            throw new NotSupportedException(string.Format(Resources.Strings.DataSourceEditorNotFound, source.GetType()));
        }

        /// <summary>
        /// Gets the data source descriptor wizards supporting the presentation.
        /// </summary>
        /// <param name="context">Presentation.</param>
        /// <returns>Wizards.</returns>
        public static IEnumerable<WizardBase> GetDataSourceDescriptorsWizards(IPresentation context)
        {
            return WizardBase.GetWizards(WizardCategory)
                             .Cast<DataSourceDescriptorWizard>()
                             .Where(item => item.IsSupport(context))
                             .Cast<WizardBase>();
        }

        #endregion
    }
}
