/*
 * Serializable, cloneable and equatable binding to a trend source. Given a context object it can
 * be checked and described. Given an IHistoricalManager as well, it hands out an extended
 * synchronous or asynchronous reader.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;


namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding
{

  public interface ITrendSourceBinding: 
    ISerializable, ICustomSerializable, ICloneable, IEquatable<ITrendSourceBinding>
  {
    bool IsBinding {get;}

    string HintPath {get;}

    bool Check(object context);

    string GetBindingInfo(object context);

    IHistorySyncReaderEx GetSyncReader(IHistoricalManager manager, object context);

    IHistoryAsyncReader1Ex GetAsyncReader(IHistoricalManager manager, object context);
  }

}
