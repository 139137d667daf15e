/*
 * Trend of attribute values that can be disposed, written and updated in place. It reports its
 * value type once known, reads a time window up to a count, and flushes.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IAttributeValueTrend: IDisposable, IHistorySyncWriter, IHistorySyncUpdate
  {
    bool IsAttributeTypeKnown {get;}

    AttributeValue.TypeCode AttributeType {get;}

    void AppendReplaceRange(IList<AttributeValue> values);

    AttributeValue[] Read(DateTime startTime, DateTime endTime, int count, bool includeBounds);

    void Flush();
  }
}
