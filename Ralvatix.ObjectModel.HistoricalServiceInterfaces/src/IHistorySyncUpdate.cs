/*
 * Batch edits on stored history: insert, replace or insert-or-replace lists of values, or remove a
 * time range.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  public interface IHistorySyncUpdate
  {
    void InsertRange(IList<AttributeValue> points);

    void ReplaceRange(IList<AttributeValue> points);

    void InsertReplaceRange(IList<AttributeValue> points);

    void RemoveRange(DateTime startTime, DateTime endTime);
  }
}
