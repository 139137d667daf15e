/*
 * Adds CreateCommonBinding, which takes a Guid and an index, to the inherited binding list
 * operations.
 */
using System;
using Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsServiceEditor
{
  public interface IServiceBindingCollectionController : IBindingCollectionController
  {
    void CreateCommonBinding(Guid id, int index);
  }
}
