/*
 * Adds a new library item to a project, optionally closing the open project and creating a new one
 * first.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Wizards
{
    public class NewLibraryProjectItemWizard : NewSimpleProjectItemWizard
    {
        private readonly string m_helpTopic = "sharedlibraries";

        public static readonly string NewLibraryProjectItemWizardCategory = Strings.NewLibraryProjectItemWizard_category;

        public NewLibraryProjectItemWizard()
        {
            LoadIcon(LR.GetIcon("LibraryProjectItem.ico"));
        }

        public override string Category
        {
            get { return NewLibraryProjectItemWizardCategory; }
        }

        public override string Description
        {
            get { return Strings.NewLibraryProjectItemWizard_description; }
        }

        /// <summary>
        /// Not offered as the preselected choice among wizards.
        /// </summary>
        public override bool IsDefault
        {
            get { return false; }
        }

        public override string HelpTopic
        {
            get
            {
                return m_helpTopic;
            }
        }

        /// <summary>
        /// When asked to close the previous project, a declined prompt returns with nothing
        /// changed; otherwise the current project is disposed and projectName created.
        /// Project.Instance is re-read so the item lands in that new project. Without closing, the
        /// item goes into the open project and projectName is unused.
        /// </summary>
        public override void Activate(string projectName, string projectItemName, bool isClosePreviousProject)
        {
            Project project = Project.Instance;

            if (isClosePreviousProject)
            {
                if (!PromptHelpers.IsCloseProject())
                {
                    return;
                }

                if (project != null)
                {
                    project.Dispose();
                }

                Project.Create(projectName);
            }

            project = Project.Instance;
            LocalProjectItem item = LocalProjectItem.Create(projectItemName, ProjectItemType.Library);
            project.ProjectItems.Add(item);
        }
    }
}
