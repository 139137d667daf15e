/*
 * Declares deleting a point value from trend storage, given an attribute name.
 */
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
  public interface IPointDeleteFromHistoryHelper
  {
    void DeletePointFormTrendStorage(AttributeValue pointValue, string loadAttributeName);
  }
}
