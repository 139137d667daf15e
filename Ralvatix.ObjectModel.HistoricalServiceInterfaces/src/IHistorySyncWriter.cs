/*
 * Append-side writing of values, singly or as a list, layered on the batch update operations.
 */
using System.Collections.Generic;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySyncWriter: IHistorySyncUpdate
  {
    void Append(AttributeValue value);
    void Append( AttributeValue value, bool onlyOperative );
    void AppendRange(IList<AttributeValue> values);

  }
}
