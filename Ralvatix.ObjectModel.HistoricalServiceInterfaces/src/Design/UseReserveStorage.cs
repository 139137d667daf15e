/*
 * Four reserve storage choices, numbered zero to three, starting with none.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
  public enum UseReserveStorage
  {
    NoReserve,
    ProjectReserve,
    AnotherReserve,
    AnotherGroup,
  }
}
