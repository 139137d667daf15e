/*
 * Wraps a read-only list of service runtime parameters whose values, though not their membership,
 * can be cleared, copied in order into an array, or set from an array.
 */
using System.Collections.Generic;

using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{

  public class WebRuntimeParameterReadonlyCollection : NativeItemReadOnlyCollection<IWebSvcRuntimeParameter, SingleThreadSynchronizer>
  {
    public WebRuntimeParameterReadonlyCollection(IList<IWebSvcRuntimeParameter> items)
      : base(items)
    {
    }

    public void ResetValues()
    {
      for (int i = 0; i < Count; i++)
      {
        Items[i].Value = null;
      }
    }

    public object[] ToArrayValues()
    {
      object[] array = new object[Count];
      for (int i = 0; i < Count; i++)
      {
        array[i] = Items[i].Value;
      }
      return array;
    }

    /// <summary>
    /// Returns false and changes nothing when source is null or its length differs: three
    /// parameters and a two-item array gives false.
    /// </summary>
    public bool FromArrayValues(object[] source)
    {
      if (source == null || source.Length != Count)
        return false;

      for (int i = 0; i < Count; i++)
      {
        Items[i].Value = source[i];
      }
      return true;
    }

  }

}
