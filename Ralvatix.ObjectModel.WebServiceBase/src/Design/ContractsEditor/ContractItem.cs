/*
 * Kinds of contracts-editor item; None is member 0 and so the default value.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
  public enum ContractItem
  {
    None,
    Contract,
    Operation
  }
}
