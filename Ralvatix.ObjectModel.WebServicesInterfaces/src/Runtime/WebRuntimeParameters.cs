/*
 * Models named call parameters, each with a fixed name and direction and a mutable value.
 * WebRuntimeReadOnlyParameters wraps an RtParamCollection and offers lookup, enumeration and a
 * name-to-value snapshot. WebRuntimeParameters adds editing, with every insertion going through
 * Insert, which rejects empty names, out-of-range positions and names already present. The In and
 * Out views are new read-only wrappers over a filtered snapshot, yet they hold the same RtParam
 * objects, so a Value set through a view shows up here too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces.Resources;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
  /// <summary>
  /// Name and direction are fixed once built; only Value changes.
  /// </summary>
  public class RtParam
  {
    internal RtParam(string name, ParamDirection direction, object value)
    {
      // A null or empty name is rejected before any property is set.
      Constraints.CheckNotNullOrEmpty(name, "name");
      Name = name;
      Direction = direction;
      Value = value;
    }

    public string Name { get; private set; }
    public ParamDirection Direction { get; private set; }
    public object Value { get; set; }
  }

  internal class RtParamCollection : Collection<RtParam, SingleThreadSynchronizer>
  {
    private readonly bool m_IsReadonly;

    internal RtParamCollection(IList<RtParam> items, bool isReadonly)
      : base(items)
    {
      m_IsReadonly = isReadonly;
    }

    protected internal IList<RtParam> RtInnerList
    {
      get { return InnerList; }
    }

    /// <summary>
    /// Matches names with string.Equals, which is ordinal and case-sensitive, under the lock;
    /// returns null when no name matches.
    /// </summary>
    internal RtParam this[string name]
    {
      get
      {
        using (var lockObj = new Lock(Synchronizer))
        {
          return InnerList.FirstOrDefault(item => item.Name.Equals(name));
        }
      }
    }

    public override bool IsReadOnly
    {
      get { return m_IsReadonly; }
    }

    /// <summary>
    /// Snapshot of name to value; ToDictionary throws if two parameters share a name, which Insert
    /// prevents but the list constructor does not check.
    /// </summary>
    internal IDictionary<string, object> GetValues()
    {
      return ToArray().ToDictionary(k => k.Name, v => v.Value);
    }
  }

  public class WebRuntimeParameters : WebRuntimeReadOnlyParameters
  {
    public WebRuntimeParameters() : base(false)
    {
    }

    public WebRuntimeParameters(IDictionary<string, object> source) : base(source, false)
    {
    }

    internal WebRuntimeParameters(IList<RtParam> source) : base(source, false)
    {
    }

    /// <summary>
    /// InOut parameters appear in both In and Out.
    /// </summary>
    public WebRuntimeReadOnlyParameters In
    {
      get
      {
        return new WebRuntimeReadOnlyParameters(
          RtParameters.ToArray().Where(item => item.Direction == ParamDirection.In || item.Direction == ParamDirection.InOut).ToList(),
        true);
      }
    }

    public WebRuntimeReadOnlyParameters Out
    {
      get
      {
        return new WebRuntimeReadOnlyParameters(
          RtParameters.ToArray().Where(item => item.Direction == ParamDirection.Out || item.Direction == ParamDirection.InOut).ToList(),
        true);
      }
    }

    /// <summary>
    /// Add overloads append at Count; without an explicit direction they use InOut, and without a
    /// value they use null.
    /// </summary>
    public RtParam Add(string name)
    {
      return Insert(Count, name, ParamDirection.InOut, null);
    }

    public RtParam Add(string name, object value)
    {
      return Insert(Count, name, ParamDirection.InOut, value);
    }

    public RtParam Add(string name, ParamDirection direction)
    {
      return Insert(Count, name, direction, null);
    }

    public RtParam Add(string name, ParamDirection direction, object value)
    {
      return Insert(Count, name, direction, value);
    }

    /// <summary>
    /// With parameters a and b, Insert(1, "c", In, 5) gives a, c, b, while inserting "a" again is
    /// rejected by the name check.
    /// </summary>
    public RtParam Insert(int position, string name, ParamDirection direction, object value)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckBounds(position, 0, Count, "position");
      // Builds a fresh dictionary of the current names to test against, so each insert costs a
      // pass over the list.
      Constraints.CheckNameNotExist(name, ValuesToDictionary(), "name");

      var result = new RtParam(name, direction, value);
      RtParameters.Insert(position, result);
      return result;
    }

    public void Remove(string name)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      // The parameter is found through the name indexer, so the match is exact and case-sensitive.
      RtParameters.Remove(this[name]);
    }

    public void Clear()
    {
      RtParameters.Clear();
    }

  }

  public class WebRuntimeReadOnlyParameters : IEnumerable<RtParam>, IEnumerable
  {
    private readonly RtParamCollection m_Params;

    internal WebRuntimeReadOnlyParameters(bool isReadonly) : this(new List<RtParam>(), isReadonly)
    {
    }

    /// <summary>
    /// Null entries are dropped and the rest are copied into a new list, though the RtParam objects
    /// themselves are shared with the source.
    /// </summary>
    internal WebRuntimeReadOnlyParameters(IList<RtParam> source, bool isReadonly)
    {
      var rtParams = (source ?? new List<RtParam>()).Where(i => i != null).ToList();
      m_Params = new RtParamCollection(rtParams, isReadonly);
    }

    /// <summary>
    /// Each dictionary entry becomes an InOut parameter; a null dictionary gives an empty set.
    /// </summary>
    internal WebRuntimeReadOnlyParameters(IDictionary<string, object> source, bool isReadonly)
    {
      var rtParams = (source ?? new Dictionary<string, object>()).Select(
          o => new RtParam(o.Key, ParamDirection.InOut, o.Value)).ToList();
      m_Params = new RtParamCollection(rtParams, isReadonly);
    }

    /// <summary>
    /// Returns the synchronized collection itself, so edits made by the derived class go through
    /// its lock.
    /// </summary>
    protected internal IList<RtParam> RtParameters
    {
      get { return m_Params; }
    }

    public int Count
    {
      get { return m_Params.Count; }
    }

    public RtParam this[int index]
    {
      get { return m_Params[index]; }
    }

    public RtParam this[string name]
    {
      get { return m_Params[name]; }
    }

    public IDictionary<string, object> ValuesToDictionary()
    {
      return m_Params.GetValues();
    }

    public IEnumerator GetEnumerator()
    {
      return m_Params.RtInnerList.GetEnumerator();
    }

    IEnumerator<RtParam> IEnumerable<RtParam>.GetEnumerator()
    {
      return m_Params.RtInnerList.GetEnumerator();
    }
  }

}
