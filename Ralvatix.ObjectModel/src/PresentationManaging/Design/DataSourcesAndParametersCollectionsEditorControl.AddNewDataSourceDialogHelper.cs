using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
#if false // twin of the public EditorInitState.cs, which is built
    /// <summary>
    /// Represents one of the initial states with which the editor can be invoked.
    /// </summary>
    internal enum EditorInitState: int
    {
        Parameters,
        DataSources
    }
#endif

    // Lets DataSourceChooser or control to validate the user input
    internal sealed class AddNewDataSourceDialogHelper : Ralvatix.ObjectModel.Wizards.IAddNewItemDialogCallback
    {
        // Internal reference to the data sources collection
        private readonly IDataSourceDescriptorsCollection m_dataSourcesCollection;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="AddNewDataSourceDialogHelper"/> class.
        /// </summary>
        /// <param name="dataSourcesCollection">
        /// The <see cref="IDataSourceDescriptorsCollection"/> a new item to be added to.
        /// </param>
        public AddNewDataSourceDialogHelper(IDataSourceDescriptorsCollection dataSourcesCollection)
        {
            // The name passed in is "conditionCollection", not the actual parameter name, so an
            // error report will show that name.
            Constraints.ParameterNotNull(dataSourcesCollection, "conditionCollection");

            m_dataSourcesCollection = dataSourcesCollection;
        }

        /// <summary>
        /// Gets whether supplied name is valid.
        /// </summary>
        /// <param name="name">Name to validate.</param>
        /// <returns>
        /// <see langword="true"/> if supplied name is valid,
        /// <see langword="false"/> otherwise.
        /// </returns>
        public bool IsNameValid(string name)
        {
            // The name must be well formed and must not already be a key in the collection; a
            // lookup that returns null means the name is free.
            return DataSourceDescriptor.IsValidName(name) && m_dataSourcesCollection[name] == null;
        }

        /// <summary>
        /// Does nothing. Does not apply to this type of collections.
        /// </summary>
        /// <param name="selectedItem"><see langword="null"/></param>
        /// <returns><see langword="false"/></returns>
        public bool IsLibraryItemValid(object selectedItem)
        {
            // Data sources have no library items, so none is ever accepted.
            return false;
        }

        /// <summary>
        /// Does nothing. Does not apply to this type of collections.
        /// </summary>
        /// <param name="selectedItem"><see langword="null"/></param>
        /// <returns><see langword="null"/></returns>
        public Ralvatix.ObjectModel.Wizards.WizardBase CreateLibraryWizard(object selectedItem)
        {
            return null;
        }
    }
}
