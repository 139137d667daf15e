using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Wizards
{
    /// <summary>
    /// Provides an object that processes a push on "New Shared Library Project Item" tool strip button,
    /// including library project element initialization.
	/// "New Shared Library Project Item" - Новый элемент для совместно используемой библиотеки
	/// Предоставляет объект, осуществляющий обработку нажатия на элемент панели "New Shared Library Project Item",
	/// включая инициализацию элемента библиотечного проекта.
    /// </summary>
	public class NewSharedLibraryProjectItemWizard : NewSimpleProjectItemWizard
    {
        #region =============== Fields ===============

        /// <summary>
        /// Указывает значение по умолчанию для категории wizard-а
        /// </summary>
        public static readonly string NewSharedLibraryProjectItemWizardCategory = 
			Strings.NewSharedLibraryProjectItemWizard_category;

        /// <summary>
        /// Указывает на базовый раздел Справки
        /// </summary>
        private readonly string m_helpTopic = "sharedlibraries";
        #endregion

        #region =============== Constructors ===============

        /// <summary>
        /// Конструктор
        /// </summary>
        public NewSharedLibraryProjectItemWizard()
            : base()
        {
            LoadIcon(LR.GetIcon("LibraryProjectItem.ico"));
        }
        #endregion

        #region =============== Property overrides ===============
        
        /// <summary>
        /// Gets string describing category of wizard
        /// </summary>
        public override string Category { get { return NewSharedLibraryProjectItemWizardCategory; } }

        /// <summary>
        /// Gets description of this wizard.
        /// </summary>
        public override string Description { get { return Strings.NewSharedLibraryProjectItemWizard_description; } }

        /// <summary>
        /// Gets a value indicating whether this wizard is suggested as the default for its category (only one per category)
        /// </summary>
        public override bool IsDefault { get { return false; } }

        /// <summary>
        /// Gets help topic of this wizard
        /// </summary>
        public override string HelpTopic { get { return m_helpTopic; } }

        /// <summary>
        /// Gets a value indicating whether the created item has a well-known place
        /// </summary>
        public override bool IsHasWellKnownPlace { get { return true; } }
        #endregion

        #region =============== Methods ===============

        /// <summary>
        /// Меняет текущий проект, при необходимости закрывая его, и создаёт совместно используемую библиотеку
        /// </summary>
        /// <param name="projectName">Новое имя проекта (если isClosePreviousProject установлен в true)</param>
        /// <param name="projectItemName">Имя нового элемента проекта</param>
        /// <param name="isClosePreviousProject">Указывает, нужно ли закрывать текущий проект</param>
        public override void Activate(string projectName, string projectItemName, bool isClosePreviousProject)
        {
            Project project = Project.Instance;
            // When no close is requested, the item is added to whatever project is current, and
            // projectName is ignored.
            if (isClosePreviousProject)
            {
                // If the user declines to close, the method returns before any disposal, so the
                // current project and its items stay untouched.
                if (!PromptHelpers.IsCloseProject())
                {
                    return;
                }
                if (project != null)
                {
                    // The old project is disposed before Project.Create runs, so only one project
                    // is live when the new one becomes current.
                    project.Dispose();
                }
                Project.Create(projectName);
            }

            // Instance is read again because Project.Create may have replaced it; the value
            // captured before the branch could refer to the disposed project.
            project = Project.Instance;
			LocalProjectItem projectItem = LocalProjectItem.Create(projectItemName, ProjectItemType.Library);
			// This dereferences Project.Instance with no null check, so the method relies on a
			// current project existing at this point, either one that was already open or the one
			// just created.
			project.ProjectItems.Add(projectItem);
        }
        #endregion
    }
}
