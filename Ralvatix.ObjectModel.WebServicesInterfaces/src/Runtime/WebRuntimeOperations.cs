/*
 * Holds an ordered list of runtime operations, each keyed by a string or Guid id, with its own
 * parameter set and a return value. WebRuntimeOperations wraps an RtOperationCollection: its
 * public Add overloads all call Insert, which validates the id and position before building an
 * RtOperation. Each RtOperation copies its parameter values by name, either to and from an
 * IWebSvcRuntimeOperation or to and from a caller's name-to-value dictionary. The To/From methods
 * on WebRuntimeOperations do this for every operation, using a dictionary keyed by operation id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces.Resources;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{

  /// <summary>
  /// One operation: an id, a mutable parameter set, and a return value held apart from the
  /// parameters.
  /// </summary>
  public class RtOperation<T>
  {
    /// <summary>
    /// Kept outside Parameters, so the loops in ToWebSvcOperation and ToUserParams never send it
    /// out; only FromWebSvcOperation fills it.
    /// </summary>
    private readonly RtParam m_Return;

    internal RtOperation(T id, WebRuntimeParameters parameters)
    {
      // Runs before any field is set, so a rejected id leaves no half-built operation.
      Check(id, "id");

      Id = id;
      // A null parameter set becomes an empty one, so the copy loops below never meet null.
      Parameters = parameters ?? new WebRuntimeParameters();
      // The "N" Guid format gives 32 hex digits with no hyphens, so the name is "_" plus those
      // digits plus "_Result", which is unlikely to clash with a parameter name.
      m_Return = new RtParam("_" + Guid.NewGuid().ToString("N") + "_Result", ParamDirection.Out, null);
    }

    public T Id { get; private set; }
    public WebRuntimeParameters Parameters { get; private set; }

    public object ReturnValue
    {
      get { return m_Return.Value; }
      set { m_Return.Value = value; }
    }

    /// <summary>
    /// Rejects a null id; for string ids it also rejects an empty string, and for Guid ids it runs
    /// the Guid check. For other types only the null check applies.
    /// </summary>
    private void Check(T sourceId, string argumentName)
    {
      Constraints.CheckNotNull(sourceId, argumentName);
      if (typeof(T) == typeof(string))
      {
        Constraints.CheckNotNullOrEmpty(sourceId.ToString(), "id");
      }
      if (typeof(T) == typeof(Guid))
      {
        // The Guid is rebuilt from its own string form so it can be passed to the Guid-specific
        // check.
        Constraints.CheckNotNullOrEmptyGuid(new Guid(sourceId.ToString()), "id");
      }
    }

    /// <summary>
    /// Looks up each parameter by name on the service operation and writes the local value into it;
    /// the return value is not sent.
    /// </summary>
    internal void ToWebSvcOperation(IWebSvcRuntimeOperation sysOper)
    {
      foreach (RtParam param in Parameters)
      {
        sysOper.Parameters[param.Name].Value = param.Value;
      }
    }

    /// <summary>
    /// Reads every parameter back, In ones included, then takes the return value from
    /// Parameters.Return, or null when the service reports none.
    /// </summary>
    internal void FromWebSvcOperation(IWebSvcRuntimeOperation sysOper)
    {
      foreach (RtParam param in Parameters)
      {
        param.Value = sysOper.Parameters[param.Name].Value;
      }
      var ret = sysOper.Parameters.Return;
      ReturnValue = ret != null ? ret.Value : null;
    }

    /// <summary>
    /// A null dictionary is skipped; otherwise the indexer setter adds or overwrites one entry per
    /// parameter name.
    /// </summary>
    internal void ToUserParams(IDictionary<string, object> userParams)
    {
      if (userParams == null)
        return;

      foreach (RtParam param in Parameters)
      {
        userParams[param.Name] = param.Value;
      }
    }

    /// <summary>
    /// Reading through the IDictionary indexer throws KeyNotFoundException if any parameter name is
    /// missing from the dictionary.
    /// </summary>
    internal void FromUserParams(IDictionary<string, object> userParams)
    {
      if (userParams == null)
        return;

      foreach (RtParam param in Parameters)
      {
        param.Value = userParams[param.Name];
      }
    }

  }

  /// <summary>
  /// Operation list that lives inside WebRuntimeOperations; its read-only flag is fixed at
  /// construction.
  /// </summary>
  internal class RtOperationCollection<T> : Collection<RtOperation<T>, Tools.Synchronization.SingleThreadSynchronizer>
  {
    private readonly bool m_IsReadonly;

    internal RtOperationCollection(IList<RtOperation<T>> items, bool isReadonly)
      : base(items)
    {
      m_IsReadonly = isReadonly;
    }

    protected internal IList<RtOperation<T>> RtInnerList
    {
      get { return InnerList; }
    }

    /// <summary>
    /// Searches under the synchronizer's lock and returns the first operation whose id is equal, or
    /// null when none matches.
    /// </summary>
    internal RtOperation<T> this[T id]
    {
      get
      {
        Constraints.CheckNotNull(id, "id");
        using (var lockObj = new Tools.Synchronization.Lock(Synchronizer))
        {
          return InnerList.FirstOrDefault(item => item.Id.Equals(id));
        }
      }
    }

    public override bool IsReadOnly
    {
      get { return m_IsReadonly; }
    }

    /// <summary>
    /// Takes a snapshot with ToArray, then maps each id to its return value; ToDictionary throws if
    /// two operations share an id.
    /// </summary>
    internal IDictionary<T, object> GetReturnValues()
    {
      return ToArray().ToDictionary(k => k.Id, v => v.ReturnValue);
    }
  }

  /// <summary>
  /// Public, id-addressed view over the operations; T must be string or Guid, which each
  /// constructor checks first.
  /// </summary>
  public class WebRuntimeOperations<T> : IEnumerable<RtOperation<T>>, IEnumerable
  {
    private readonly RtOperationCollection<T> m_Opers;

    public WebRuntimeOperations()
    {
      // Runs before the list is created, so an unsupported T fails before any work is done.
      CheckType("type");
      m_Opers = new RtOperationCollection<T>(new List<RtOperation<T>>(), false);
    }

    public WebRuntimeOperations(IDictionary<T, WebRuntimeParameters> source)
    {
      CheckType("type");
      // Each entry becomes one operation in the dictionary's enumeration order; a null parameter
      // set turns into an empty one.
      var opers = (source ?? new Dictionary<T, WebRuntimeParameters>()).Select(o => new RtOperation<T>(o.Key, o.Value)).ToList();
      m_Opers = new RtOperationCollection<T>(opers, false);
    }

    public WebRuntimeOperations(IDictionary<T, IDictionary<string, object>> source)
    {
      CheckType("type");
      m_Opers = new RtOperationCollection<T>(new List<RtOperation<T>>(), false);
      // A null source leaves the list empty; otherwise each entry is appended through Insert, so
      // its id is validated.
      if (source == null) return;
      foreach (var oper in source)
      {
        Insert(m_Opers.Count, oper.Key, new WebRuntimeParameters(oper.Value));
      }
    }

    internal WebRuntimeOperations(IDictionary<T, IList<RtParam>> source)
    {
      CheckType("type");
      m_Opers = new RtOperationCollection<T>(new List<RtOperation<T>>(), false);
      if (source == null) return;
      foreach (var oper in source)
      {
        Insert(m_Opers.Count, oper.Key, new WebRuntimeParameters(oper.Value));
      }
    }

    /// <summary>
    /// Null items are dropped, and the rest are added as the same instances without going through
    /// Insert.
    /// </summary>
    internal WebRuntimeOperations(IEnumerable<RtOperation<T>> source)
    {
      CheckType("type");
      m_Opers = new RtOperationCollection<T>(new List<RtOperation<T>>(), false);
      var values = (source ?? new List<RtOperation<T>>()).Where(i => i != null).ToList();
      foreach (var item in values)
      {
        m_Opers.Add(item);
      }
    }

    public int Count
    {
      get { return m_Opers.Count; }
    }
    public RtOperation<T> this[int index]
    {
      get { return m_Opers[index]; }
    }

    public RtOperation<T> this[T id]
    {
      get { return m_Opers[id]; }
    }

    public IDictionary<T, object> ReturnValuesToDictionary
    {
      get { return m_Opers.GetReturnValues(); }
    }

    /// <summary>
    /// Both enumerators walk the inner list directly, outside the synchronizer's lock.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return m_Opers.RtInnerList.GetEnumerator();
    }

    IEnumerator<RtOperation<T>> IEnumerable<RtOperation<T>>.GetEnumerator()
    {
      return m_Opers.RtInnerList.GetEnumerator();
    }

    public RtOperation<T> Add(T id)
    {
      // Passing null parameters makes the new operation start with an empty parameter set.
      return Insert(m_Opers.Count, id, null);
    }

    public RtOperation<T> Add(T id, IDictionary<string, object> prms)
    {
      return Insert(m_Opers.Count, id, new WebRuntimeParameters(prms));
    }

    internal RtOperation<T> Add(T id, IList<RtParam> prms)
    {
      return Insert(m_Opers.Count, id, new WebRuntimeParameters(prms));
    }

    public RtOperation<T> Add(T id, WebRuntimeParameters prms)
    {
      return Insert(m_Opers.Count, id, prms);
    }

    /// <summary>
    /// Position may run from 0 through Count, where Count appends: with two operations, 0 puts the
    /// new one first and 2 puts it last. Ids are not checked for duplicates.
    /// </summary>
    public RtOperation<T> Insert(int position, T id, WebRuntimeParameters prms)
    {
      Check(id, "id");
      // Count is the upper bound, so the Add overloads can append at the end.
      Constraints.CheckBounds(position, 0, m_Opers.Count, "position");

      var oper = new RtOperation<T>(id, prms);
      m_Opers.Insert(position, oper);
      return oper;
    }

    /// <summary>
    /// The id is looked up with the indexer, which returns only the first match.
    /// </summary>
    public void Remove(T id)
    {
      Check(id, "id");
      m_Opers.Remove(m_Opers[id]);
    }

    public void Clear()
    {
      m_Opers.Clear();
    }

    /// <summary>
    /// For each operation, its id must be a key in opersToParams, or the lookup throws; a null
    /// inner dictionary skips that operation.
    /// </summary>
    internal void ToOpersUserParams(IDictionary<T, IDictionary<string, object>> opersToParams)
    {
      if (opersToParams == null)
        return;

      foreach (RtOperation<T> oper in m_Opers)
      {
        oper.ToUserParams(opersToParams[oper.Id]);
      }
    }

    /// <summary>
    /// Same lookup rule as ToOpersUserParams, but values flow from each inner dictionary back into
    /// the parameters.
    /// </summary>
    internal void FromOpersUserParams(IDictionary<T, IDictionary<string, object>> opersToParams)
    {
      if (opersToParams == null)
        return;

      foreach (RtOperation<T> oper in m_Opers)
      {
        oper.FromUserParams(opersToParams[oper.Id]);
      }
    }

    /// <summary>
    /// Any T other than string or Guid throws ArgumentException, with the type name put into the
    /// resource message.
    /// </summary>
    private void CheckType(string argumentName)
    {
      Type type = typeof(T);
      if (type != typeof(string) && type != typeof(Guid))
      {
        throw new ArgumentException(StringUtilities.FormatString(Strings.ArgumentTypeNotSupported, type.ToString()), argumentName);
      }
    }

    private void Check(T sourceId, string argumentName)
    {
      Constraints.CheckNotNull(sourceId, argumentName);
      if (typeof(T) == typeof(string))
      {
        Constraints.CheckNotNullOrEmpty(sourceId.ToString(), "id");
      }
      if (typeof(T) == typeof(Guid))
      {
        Constraints.CheckNotNullOrEmptyGuid(new Guid(sourceId.ToString()), "id");
      }
    }
  }

  /// <summary>
  /// Operations keyed by string names, with the public constructors of the base class.
  /// </summary>
  public class WebRuntimeNamedOperations : WebRuntimeOperations<string>
  {
    public WebRuntimeNamedOperations() : base()
    {
    }

    public WebRuntimeNamedOperations(IDictionary<string, WebRuntimeParameters> source) : base(source)
    {
    }

    public WebRuntimeNamedOperations(IDictionary<string, IDictionary<string, object>> source)
      : base(source)
    {
    }

  }
}
