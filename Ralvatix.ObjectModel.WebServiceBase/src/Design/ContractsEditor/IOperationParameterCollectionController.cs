/*
 * Selection hooks for operation parameters, which are keyed by their native name string instead of
 * by a Guid.
 */
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
  public interface IOperationParameterCollectionController
  {
    bool BeforeSelectOperationParameter(bool isSelecting, string nativename, Control sheet);
    void AfterSelectOperationParameter(bool isSelected, string nativename, Control sheet);
  }
}
