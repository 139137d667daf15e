using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;
using System.IO;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.Wizards
{
  /// <summary>
  /// Визард для создания <see cref="ProjectItem"/> созданного в коде.
  /// </summary>
  public class NewSimpleProjectItemWizard : NewProjectWizard
  {
    #region Public Constants

    /// <summary>
    /// Категория.
    /// </summary>
    public static readonly string NewSimpleProjectItemWizardCategory = Strings.NewSimpleProjectItemWizard_category;

    #endregion Public Constants

    #region Private variables

    /// <summary>
    /// Тема помощи.
    /// </summary>
    private readonly string m_helpTopic = "projectitem";

    #endregion Private variables

    #region Public Constructors

    /// <summary>
    /// Конструктор класса <see cref="NewSimpleProjectItemWizard"/>.
    /// </summary>
    public NewSimpleProjectItemWizard()
    {
      LoadIcon(LR.GetIcon("ProjectItem.ico"));
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Категория визарда создания нового элемета проекта.
    /// </summary>
    public override string Category
    {
      get { return NewSimpleProjectItemWizardCategory; }
    }

    /// <summary>
    /// Описание визарда создания нового элемета проекта.
    /// </summary>
    public override string Description
    {
      get { return Strings.NewSimpleProjectItemWizard_description; }
    }

    /// <summary>
    /// Признак того, что данный визард входит в состав визардов по умолчанию.
    /// </summary>
    public override bool IsDefault
    {
      get { return true; }
    }

    /// <summary>
    /// Возвращает тему помощи.
    /// </summary>
    public override string HelpTopic
    {
      get { return m_helpTopic; }
    }

    /// <summary>
    /// Признак того, что раскрывающийся список категорий визардов будет содержать только категорию <see cref="NewProjectWizard.WizardCategory"/>.
    /// </summary>
    public override bool IsProject
    {
      get { return false; }
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Активирует визард нового проекта.
    /// </summary>
    /// <param name="projectName">Имя проекта.</param>
    /// <param name="projectItemName">Имя единицы проекта.</param>
    /// <param name="isClosePreviousProject">Признак закрытия предыдущего проекта.</param>
    public override void Activate(string projectName, string projectItemName, bool isClosePreviousProject)
    {
      // Taken before the close prompt so the current project is used when no new one is created.
      Project project = Project.Instance;
      if (isClosePreviousProject)
      {
        // If the user declines to close, nothing is created.
        if (!PromptHelpers.IsCloseProject())
        {
          return;
        }

        if (project != null)
        {
          project.Dispose();
        }
        // Re-read the instance after Create, since the old reference was disposed.
        Project.Create(projectName);
        project = Project.Instance;

        // A missing shared library item is only logged, so the new project is still created.
        try
        {
            string ProjectItem = "%SharedProjectItems%" + Strings.SystemLibrary41 + ".kritem";
          project.ProjectItems.Add(ProjectItem);

        }
        catch (System.Exception ex)
        {
          Log.TraceWarning(ObjectModelLog.Trace, ex);
        }
      }

      // Added to the new project or to the current one; Project.Instance is assumed non-null here.
      LocalProjectItem projectItem = LocalProjectItem.Create(projectItemName, ProjectItemType.Normal);
      project.ProjectItems.Add(projectItem);
    }

    /// <summary>
    /// Метод проверки существования проекта
    /// </summary>
    /// <param name="projectName">имя проекта</param>
    /// <param name="projectItemName">имя единицы проекта</param>
    /// <param name="isClosePreviousProject">Призак закрытия предыдущего проекта</param>
    public override bool Validate(string projectName, string projectItemName, bool isClosePreviousProject)
    {
      // The project file is checked only when a new project is being created.
      if (isClosePreviousProject && projectName.Length != 0 && File.Exists(projectName))
      {
        MessageBox.Show(string.Format(Strings.File_exist, projectName),
                        Strings.AttentionText,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }

      // Both names are passed straight to File.Exists, so relative paths resolve from the current
      // directory.
      if (projectItemName.Length != 0 && File.Exists(projectItemName))
      {
        MessageBox.Show(string.Format(Strings.File_exist, projectItemName),
                        Strings.AttentionText,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }
      return true;
    }

    #endregion Public Methods
  }
}
