/*
 * Endpoint list operations. Unlike the binding and behavior controllers, CreateEndpoint takes only
 * an insert index and no type Guid, while the other members take the endpoint's Guid.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.EndpointsEditor
{
  public interface IEndpointCollectionController
  {
    void CreateEndpoint(int index);
    void RemoveEndpoint(Guid id);
    void MoveUpEndpoint(Guid id);
    void MoveDownEndpoint(Guid id);
    bool BeforeSelectEndpoint(bool isSelecting, Guid id, Control sheet);
    void AfterSelectEndpoint(bool isSelected, Guid id, Control sheet);
  }
}
