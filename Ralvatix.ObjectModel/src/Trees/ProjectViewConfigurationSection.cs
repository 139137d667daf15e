using System.Configuration;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.Trees
{
    /// <summary>
    /// Represents a project view configuration file section.
    /// </summary>
    public class ProjectViewConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// The name of this section.
        /// </summary>
        public const string SectionName = "projectView";

        /// <summary>
        /// Initializes an instance of ProjectViewConfigurationSection.
        /// </summary>
        public ProjectViewConfigurationSection()
        {
            // Allows the section to be saved per local user, so each user keeps their own window
            // positions.
            SectionInformation.AllowExeDefinition = 
                ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        /// <summary>
        /// Sets positions of project view windows.
        /// </summary>
        public void SetProjectViewSettings(int normalViewerPosition, int normalExplorerPosition,
            int libraryViewerPosition, int libraryExplorerPosition)
        {
            // The arguments are value-type ints and can never be null, so these checks always
            // pass.
            Constraints.CheckNotNull(normalViewerPosition, "normalViewerPosition");
            Constraints.CheckNotNull(normalExplorerPosition, "normalExplorerPosition");
            Constraints.CheckNotNull(libraryViewerPosition, "libraryViewerPosition");
            Constraints.CheckNotNull(libraryExplorerPosition, "libraryExplorerPosition");

            // Values are stored as strings in the current culture's format, so readers must parse
            // them back.
            NormalViewerPosition = normalViewerPosition.ToString();
            NormalExplorerPosition = normalExplorerPosition.ToString();
            LibraryViewerPosition = libraryViewerPosition.ToString();
            LibraryExplorerPosition = libraryExplorerPosition.ToString();
        }

        /// <summary>
        /// Gets or sets position of project viewer window (vertical coordinate).
        /// </summary>
        /// <remarks>
        /// This property is used for normal project.
        /// </remarks>
        [ConfigurationProperty("normalViewerPosition")]
        public string NormalViewerPosition
        {
            get
            { 
                return (string)this["normalViewerPosition"];
            }
            set
            {
                this["normalViewerPosition"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the position where the Project Explorer view window is determined(horizontal value).
        /// </summary>
        /// <remarks>
        /// This property is used for normal project.
        /// </remarks>
        [ConfigurationProperty("normalExplorerPosition")]
        public string NormalExplorerPosition
        {
            get
            {
                return (string)this["normalExplorerPosition"];
            }
            set
            {
                this["normalExplorerPosition"] = value;
            }
        }

        /// <summary>
        /// Gets or sets position of project viewer window (vertical coordinate).
        /// </summary>
        /// <remarks>
        /// This property is used for library.
        /// </remarks>
        [ConfigurationProperty("libraryViewerPosition")]
        public string LibraryViewerPosition
        {
            get
            {
                return (string)this["libraryViewerPosition"];
            }
            set
            {
                this["libraryViewerPosition"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the position where the Project Explorer view window is determined(horizontal value).
        /// </summary>
        /// <remarks>
        /// This property is used for library.
        /// </remarks>
        [ConfigurationProperty("libraryExplorerPosition")]
        public string LibraryExplorerPosition
        {
            get
            {
                return (string)this["libraryExplorerPosition"];
            }
            set
            {
                this["libraryExplorerPosition"] = value;
            }
        }
    }
}
