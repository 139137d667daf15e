/*
 * Sheet controller for the metadata source editor that also implements INotifySheetChanged. It
 * checks a source type Guid and returns the supported metadata builders keyed by Guid.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServiceBase.Factory;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.MetadataSourceEditor
{
  public interface IWebMetadataSourceSheetController : ISheetController, INotifySheetChanged
  {
    bool ValidateSourceType(Guid typeId);
    IDictionary<Guid, MetadataBuilderDescriptor> GetSupportedBuilders();
    void OnDataSheetChanged();
  }
}
