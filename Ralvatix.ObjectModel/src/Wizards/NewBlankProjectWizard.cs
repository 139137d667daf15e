/*
 * Starts a blank project. Once the user agrees to close the current one, the existing
 * Project.Instance is disposed, a new project is created under the given name, and a shared
 * library item path is added to its ProjectItems. Validate rejects a project name that matches an
 * existing file, showing a message and returning false.
 */
using System.IO;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Wizards
{
  public class NewBlankProjectWizard : NewProjectWizard
  {
    public static readonly string NewBlankProjectWizardCategory = Strings.NewBlankProjectWizard_category;
    private readonly string m_helpTopic = "project";

    #region C-tor

    public NewBlankProjectWizard()
    {
      LoadIcon(LR.GetIcon("Project.ico"));
    }

    #endregion

    #region Overrides of WizardBase

    public override string Category => NewBlankProjectWizardCategory;

    public override string Description => Strings.NewBlankProjectWizard_description;

    public override bool IsDefault => false;

    public override string HelpTopic => m_helpTopic;

    public override bool IsProject => true;

    #endregion

    #region Overrides of NewProjectWizard

    public override void Activate(string projectName, string projectItemName, bool isClosePreviousProject)
    {
      // If the user declines to close the current project, nothing is disposed or created.
      if (!PromptHelpers.IsCloseProject()) return;

      Project project = Project.Instance;
      if (project != null)
      {
        project.Dispose();
      }

      // The new project is read back through Project.Instance. The library item is added only when
      // that property is non-null.
      Project.Create(projectName);
      project = Project.Instance;
      string pathOfGeneralLib_v4_1 = "%SharedProjectItems%" + Strings.SystemLibrary41 + ".kritem";
      if (project != null)
      {
        project.ProjectItems.Add(pathOfGeneralLib_v4_1);
      }
    }

    public override bool Validate(string projectName, string projectItemName, bool isClosePreviousProject)
    {
      // An empty projectName skips the file check and validates as true.
      if (projectName.Length > 0 && File.Exists(projectName))
      {
        MessageBox.Show(string.Format(Strings.File_exist, projectName), Strings.Wizard_occured_error, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }

      return true;
    }

    #endregion
  }
}
