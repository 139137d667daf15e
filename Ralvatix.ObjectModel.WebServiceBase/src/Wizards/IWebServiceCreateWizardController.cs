/*
 * Editor controller for the web service creation wizard. IsAllowWork returns a bool plus a message
 * through its out parameter, and the page descriptors are keyed by string id, with the first page
 * id returned separately.
 */
using System.Collections.Generic;

using static Ralvatix.Tools.UIBlocks.Wizard.WizardBase;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
  public interface IWebServiceCreateWizardController : IEditorController
  {
    bool IsAllowWork(out string msg);
    Dictionary<string, PageInfo> GetWizardPageDescriptors(out string firstPageId);
  }
}
