/*
 * Keeps the alarm conditions of one tree node in three parallel lists (condition, reference
 * counter, changed flag), addressed through a tag/condition index. Entries are only added here,
 * and each add appends to all three lists, so one index addresses the same entry in each.
 * SetCondition stores a new condition only when the property comparison finds a difference, and
 * notifies subscribers through the notification manager if the entry is referenced. GetCondition
 * returns clones, so a caller must write edits back with SetCondition. Every list access happens
 * under lock(this).
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
  /// <summary>
  /// Предоставляет данные для создания событий об изменениях в состоянии условий.
  /// </summary>
  internal partial class AlarmConditionTable : IDirectConditionsAccess
  {
    private readonly IDirectConditionsAccessTreeNode m_conditionAccessNode;
    private readonly ConditionNotificationsManager m_notificationManager;

    /// <summary>
    /// Maps a tag/condition pair to its position in the parallel lists below.
    /// </summary>
    private readonly Dictionary<StringPair, int> m_index = new Dictionary<StringPair, int>();

    private readonly List<IAlarmCondition> m_conditions = new List<IAlarmCondition>();

    /// <summary>
    /// Advise calls minus unadvise calls for each entry. A changed condition is announced only
    /// while its count is above zero.
    /// </summary>
    private readonly List<int> m_conditionReferenceCounters = new List<int>();

    /// <summary>
    /// Set by SetCondition when isSetChangedFlag is true, even if nothing changed. Cleared only by
    /// QueryConditionChangedAndReset.
    /// </summary>
    private readonly List<bool> m_conditionChangedFlag = new List<bool>();

    public AlarmConditionTable(IDirectConditionsAccessTreeNode conditionAccessNode)
    {
      m_conditionAccessNode = conditionAccessNode;

      // The manager gets a permission check that tests each tag and condition against this same
      // node.
      m_notificationManager = new ConditionNotificationsManager(m_conditionAccessNode,
        (tag, condition) => AlarmConditionPremissionsHelper.ClientCheckConditionPremission(m_conditionAccessNode, tag, condition));
    }

    protected IList<IAlarmCondition> Values
    {
      get { return m_conditions; }
    }

    protected IDictionary<StringPair, int> Index
    {
      get { return m_index; }
    }

    public bool IsConditionExist(string tag, string condition)
    {
      lock (this)
      {
        int index;

        if (m_index.TryGetValue(new StringPair(tag, condition), out index))
          return true;
      }

      return false;
    }

    public bool SetCondition(string tag, IAlarmCondition alarmCondition)
    {
      return alarmCondition != null
        && SetCondition(true, tag, alarmCondition.Name, alarmCondition);
    }

    /// <summary>
    /// Returns true for any known pair, including when the stored condition is unchanged, and false
    /// for an unknown pair. The change mask from the comparison is passed on to the notification.
    /// </summary>
    public bool SetCondition(bool isSetChangedFlag, string tag, string condition,
      IAlarmCondition alarmCondition)
    {
      bool result = false;

      bool isConditionReferenced = false;
      ChangeMask changes = 0;

      lock (this)
      {
        int index;

        if (m_index.TryGetValue(new StringPair(tag, condition), out index))
        {
          changes = PropertyChangeMaskHelper.Compare(m_conditions[index], alarmCondition);
          bool hasChanges = PropertyChangeMaskHelper.HasChanges(changes);

          if (hasChanges)
          {
            m_conditions[index] = alarmCondition;
          }

          if (isSetChangedFlag)
          {
            m_conditionChangedFlag[index] = true;
          }

          isConditionReferenced = hasChanges && IsConditionReferenced(index);

          result = true;
        }
      }

      // The notification is raised after the lock is released, so subscriber callbacks do not run
      // while the table is locked.
      if (isConditionReferenced)
      {
        m_notificationManager.OnConditionStateChanged(m_conditionAccessNode.ConditionsAccess,
            tag, condition, changes);
      }

      return result;
    }

    public IAlarmCondition GetCondition(string tag, string condition)
    {
      lock (this)
      {
        int index;

        if (m_index.TryGetValue(new StringPair(tag, condition), out index))
        {
          IAlarmCondition alarmCondition = m_conditions[index];

          // Callers get a copy, so editing it does not change the stored entry.
          return alarmCondition != null
            ? (IAlarmCondition)alarmCondition.Clone()
            : null;
        }
      }

      return null;
    }

    #region IDirectConditionsAccess (Explicit Implementation)

    void IDirectConditionsAccess.SetCondition(string tag, IAlarmCondition alarmCondition)
    {
      SetCondition(tag, alarmCondition);
    }

    public void AdviseCondition(string tag, string condition, IConditionChangedCallback callback)
    {
      lock (this)
      {
        int index;

        // Advising an unknown pair creates a placeholder entry with a null condition, so the
        // reference count exists before any value arrives. Until a value is set, GetCondition
        // returns null for it.
        if (!m_index.TryGetValue(new StringPair(tag, condition), out index))
          index = AddConditionEntry(tag, condition, null);

        // A second advise on the same pair raises the count from 1 to 2.
        AddReferenceToCondition(index);
      }
    }

    public void UnadviseCondition(string tag, string condition, IConditionChangedCallback callback)
    {
      lock (this)
      {
        int index;

        if (m_index.TryGetValue(new StringPair(tag, condition), out index))
        {
          ReleaseCondition(index);
        }
      }
    }

    public void AdviseAll(Guid subscriberId, IConditionChangedCallback callback)
    {
      m_notificationManager.AdviseAll(subscriberId, callback);
    }

    public void UnadviseAll(Guid subscriberId, IConditionChangedCallback callback)
    {
      m_notificationManager.UnadviseAll(subscriberId, callback);
    }
    #endregion

    /// <summary>
    /// Replaces an existing entry or appends a new one, and returns its index. On replace, a
    /// LastActiveSubCondition missing from the new condition is copied from the old one.
    /// </summary>
    protected int AddConditionEntry(string tag, string condition, ClientAlarmCondition alarmCondition)
    {
      lock (this)
      {
        int index;

        // Still in memory?
        if (m_index.TryGetValue(new StringPair(tag, condition), out index))
        {
          // Replace
          ClientAlarmCondition oldAlarmCondition = (ClientAlarmCondition)m_conditions[index];

          // Хранение LastActiveSubCondition
          if (alarmCondition.LastActiveSubCondition == null && oldAlarmCondition != null
            && oldAlarmCondition.LastActiveSubCondition != null)
          {
            alarmCondition.LastActiveSubCondition = oldAlarmCondition.LastActiveSubCondition;
          }

          m_conditions[index] = alarmCondition;
        }
        else
        {
          // Add
          index = m_conditions.Count;
          // The new index is the old list count. With two entries it becomes 2, and each list gets
          // an element at position 2.
          m_index[new StringPair(tag, condition)] = index;
          m_conditions.Add(alarmCondition);
          m_conditionReferenceCounters.Add(0);
          m_conditionChangedFlag.Add(false);
        }

        return index;
      }
    }

    protected void AddReferenceToCondition(int index)
    {
      lock (this)
      {
        int referenceCounter = m_conditionReferenceCounters[index];
        ++referenceCounter;
        m_conditionReferenceCounters[index] = referenceCounter;
      }
    }

    protected void ReleaseCondition(int index)
    {
      lock (this)
      {
        int referenceCounter = m_conditionReferenceCounters[index];
        --referenceCounter;
        System.Diagnostics.Debug.Assert(referenceCounter >= 0);

        // The count never goes below zero. An unadvise on a count of 0 leaves it at 0.
        if (referenceCounter < 0)
          referenceCounter = 0;

        m_conditionReferenceCounters[index] = referenceCounter;
      }
    }

    protected bool IsConditionReferenced(int index)
    {
      lock (this)
      {
        return m_conditionReferenceCounters[index] > 0;
      }
    }

    protected bool QueryConditionChangedAndReset(int index)
    {
      lock (this)
      {
        // Reading and clearing happen under one lock, so a flag set between the two steps cannot
        // be lost.
        bool changedFlag = m_conditionChangedFlag[index];

        m_conditionChangedFlag[index] = false;

        return changedFlag;
      }
    }
  }
}
