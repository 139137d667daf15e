/*
 * Concrete storage operations, each a StorageTask whose ExecuteInternal makes one call on the
 * bound storage: open, append, clear, dispose, insert, insert-or-replace, read, remove a time
 * range, or replace. IsChanged tells the batch helper whether a task modifies the storage, and
 * only the read reports false. Only the append task is mergeable, so consecutive appends can be
 * folded into one AppendRange call. The read task keeps its result or error, and the caller picks
 * it up through HistoryData after completion.
 */
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks
{
    internal sealed class OpenStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    public OpenStorageTask(IHistoryDataStorage<T> storage)
            : base(storage)
    {
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        // Opens only a closed storage, so a second open task on a storage that is already open
        // does nothing.
        if (m_storage.IsClosed)
        {
            m_storage.Open();
        }
    }
}

    internal sealed class AppendRangeToStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    private readonly List<T> m_points;

    public AppendRangeToStorageTask(IHistoryDataStorage<T> storage, IEnumerable<T> points) : base(storage)
    {
        // Copies the points, so later changes to the caller's sequence do not alter what is
        // appended; the sequence is enumerated once, here.
        m_points = new List<T>(points);
    }

    public override int PointsCount
    {
        get { return m_points.Count; }
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    public override bool IsMergeable
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        m_storage.AppendRange(m_points);
    }

    public override bool Merge(IStorageTask task)
    {
        // Only another append task of the same point type can be absorbed.
        if (!(task is AppendRangeToStorageTask<T> t))
        {
            return false;
        }
        // Keeps time order across the join. If this task ends at 10:05 and the other starts at
        // 10:04, merging is refused. Equal stamps, or an empty side, are accepted.
        if (m_points.Count > 0 && t.m_points.Count > 0 && t.m_points[0].TimeStamp < m_points[m_points.Count - 1].TimeStamp)
        {
            return false;
        }
        m_points.AddRange(t.m_points);
        // Delegate.Combine keeps both callbacks, so each caller is notified, but each receives
        // this surviving task rather than the task it queued.
        if (CallbackMethod != null)
        {
            CallbackMethod = (AsyncCallback)Delegate.Combine(CallbackMethod, task.CallbackMethod);
        }
        else
        {
            CallbackMethod = task.CallbackMethod;
        }
        return true;
    }
}

    internal sealed class ClearStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    public ClearStorageTask(IHistoryDataStorage<T> storage)
            : base(storage)
    {
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        m_storage.Clear();
    }
}

    internal class DisposeStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    public DisposeStorageTask(IHistoryDataStorage<T> storage)
            : base(storage)
    {
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        m_storage.Dispose();
    }
}

    internal sealed class InsertDataInStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    private readonly IList<T> m_points;

    public InsertDataInStorageTask(IHistoryDataStorage<T> storage, IList<T> points) : base(storage)
    {
        // Holds the caller's list itself, not a copy, unlike the append task.
        m_points = points;
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        m_storage.InsertRange(m_points);
    }
}

    internal sealed class InsertReplaceDataInStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    private readonly IList<T> m_points;

    public InsertReplaceDataInStorageTask(IHistoryDataStorage<T> storage, IList<T> points)
            : base(storage)
    {
        m_points = points;
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        m_storage.InsertReplaceRange(m_points);
    }
}

    internal sealed class ReadFromStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    private readonly DateTime m_startTime;
    private readonly DateTime m_endTime;
    private readonly bool m_includeBounds;
    private readonly int m_count;

    private Exception error;
    private IList<T> historyData;

    public ReadFromStorageTask(IHistoryDataStorage<T> storage, DateTime startTime, DateTime endTime, int count, bool includeBounds)
        : base(storage)
    {
        m_startTime = startTime;
        m_endTime = endTime;
        m_count = count;
        m_includeBounds = includeBounds;
        // Stays empty until the read runs, so HistoryData of a canceled or unexecuted read returns
        // an empty list rather than null.
        historyData = new List<T>(0);
        error = null;
    }

    public override bool IsChanged
    {
        // Reported as unchanged, so a disposing batch cancels the read instead of running it.
        get { return false; }
    }

    public IList<T> HistoryData
    {
        get
        {
            // A failure from ReadRaw reaches the consumer here rather than the executor, because
            // ExecuteInternal caught it and kept it out of the batch error list.
            if (error != null)
            {
                throw error;
            }
            return historyData;
        }
    }

    protected override void ExecuteInternal()
    {
        try
        {
            historyData = m_storage.ReadRaw(m_startTime, m_endTime, m_count, m_includeBounds);
        }
        catch (Exception ex)
        {
            error = ex;
        }
    }
}

    internal sealed class RemoveDataFromStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    private readonly DateTime m_startTime;
    private readonly DateTime m_endTime;

    public RemoveDataFromStorageTask(IHistoryDataStorage<T> storage, DateTime startTime, DateTime endTime)
        : base(storage)
    {
        m_startTime = startTime;
        m_endTime = endTime;
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        m_storage.RemoveRange(m_startTime, m_endTime);
    }
}

    internal sealed class ReplaceDataInStorageTask<T> : StorageTask<T> where T : struct, ITimed
{
    private readonly IList<T> m_points;

    public ReplaceDataInStorageTask(IHistoryDataStorage<T> storage, IList<T> points)
        : base(storage)
    {
        m_points = points;
    }

    public override bool IsChanged
    {
        get { return true; }
    }

    protected override void ExecuteInternal()
    {
        m_storage.ReplaceRange(m_points);
    }
}
}
