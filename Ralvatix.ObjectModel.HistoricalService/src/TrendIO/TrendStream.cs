/*
 * Defines the abstract trend stream contract that the memory streams implement, plus two built-in
 * implementations. Null is a shared stream that stores no points but remembers the last attribute
 * type it saw, and Syncronized wraps any stream in SyncTrendStream, which forwards each call to
 * the wrapped stream while holding that stream's SyncRoot lock. Close and the public Dispose both
 * end in the virtual Dispose(bool), where subclasses release their state. TimeDepth is computed
 * here from the protected FirstTimestamp and LastTimestamp that each implementation supplies.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
    internal abstract class TrendStream : IDisposable
    {			
	    #region Фабричные методы

            /// <summary>
            /// One instance shared by every user of Null, created once when the type is
            /// initialized.
            /// </summary>
            public static readonly TrendStream Null = new NullTrendStream();

            // Не-null реализация TrendStream
            internal sealed class NullTrendStream : TrendStream
            {
                // Внутренние переменные

                Ralvatix.Tools.AttributeValue.TypeCode m_attributeType;
                /// <summary>
                /// Set only by Dispose; since Null is a single shared instance, closing it is seen
                /// by every holder.
                /// </summary>
                bool m_closed;

                // Свойства

                public override bool IsClosed
                {
                    get { return m_closed; }
                }

                public override bool IsAttributeTypeKnown
                {
                    get { return (m_attributeType != AttributeValue.TypeCode.Empty); }
                }

                public override AttributeValue.TypeCode AttributeType
                {
                    get { return m_attributeType; }
                }

                public override int PointCount
                {
                    get { return 0; }
                }

                public override int Capacity
                {
                    get { return 0; }
                }

                public override long Length
                {
                    get { return 0; }
                }

                public override int EntrySize
                {
                    get { return 0; }
                }

                protected override long FirstTimestamp
                {
                    get { return 0; }
                }

                protected override long LastTimestamp
                {
                    get { return 0; }
                }

                // Методы

                public override void Append(AttributeValue value)
                {
                    // Stores no point; only the value's type is kept, overwriting any earlier
                    // type.
                    m_attributeType = value.ValueType;
                }

                public override void AppendRange(IList<AttributeValue> values)
                {
                    // A null or empty list leaves the type unchanged; otherwise the last value's
                    // type is kept.
                    if (values != null)
                    {
                        if (values.Count > 0)
                            m_attributeType = values[values.Count - 1].ValueType;
                    }
                }

                public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
                {
                    m_attributeType = attributeType;
                }

                public override AttributeValue Read(int index)
                {
                    // No point exists at any index, so every Read fails.
                    throw new ArgumentOutOfRangeException("index");
                }

                public override AttributeValue[] ReadRange(int index, int count)
                {
                    return new AttributeValue[0];
                }

                public override int FindAtTime(DateTime timestamp)
                {
                    // Returns -1 because an empty stream has no point to find.
                    return -1;
                }

                /// <summary>
                /// Trimming, type changes, flushing and raw range access have nothing to act on in
                /// this stream.
                /// </summary>
                public override void SetMaxPointCount(int maxPointCount)
                {
                }

                public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
                {
                }

                public override void Flush()
                {
                }

                protected override void ReadRawDataRange(byte[] buffer, int pointIndex, int pointCount)
                {
                }

                protected override void RewriteRawDataRange(byte[] buffer, int pointIndex, int pointCount)
                {
                }

                protected override void Dispose(bool disposing)
                {
                    m_closed = true;
                    base.Dispose(disposing);
                }
            }

            // Синхронизированный объект TrendStream

            internal sealed class SyncTrendStream : TrendStream
            {
                // Данные

                TrendStream m_trendStream;
                /// <summary>
                /// The wrapped stream's SyncRoot, taken once at construction, so the wrapper and
                /// any code locking the inner stream's SyncRoot share one lock.
                /// </summary>
                object m_root;

                // Конструктор

                internal SyncTrendStream(TrendStream trendStream)
                {
                    m_trendStream = trendStream;
                    m_root = trendStream.SyncRoot;
                }

                // Свойства

                public override bool IsClosed
                {
                    get { lock (m_root) return m_trendStream.IsClosed; }
                }

                public override bool IsAttributeTypeKnown
                {
                    // Read without taking the lock, as are AttributeType and EntrySize; the other
                    // members lock.
                    get { return m_trendStream.IsAttributeTypeKnown; }
                }

                public override AttributeValue.TypeCode AttributeType
                {
                    get { return m_trendStream.AttributeType; }
                }

                public override int PointCount
                {
                    get { lock (m_root) return m_trendStream.PointCount; }
                }

                public override int Capacity
                {
                    get { lock (m_root) return m_trendStream.Capacity; }
                }

                public override long Length
                {
                    get { lock (m_root) return m_trendStream.Length; }
                }

                public override int EntrySize
                {
                    get { return m_trendStream.EntrySize; }
                }

                public override object SyncRoot
                {
                    // Returns the shared lock object, so external code locking the wrapper's
                    // SyncRoot excludes the wrapper's own forwarded calls.
                    get { return m_root; }
                }

                public override bool IsSynchronized
                {
                    get { return true; }
                }

                // Внутренние свойства

                protected override long FirstTimestamp
                {
                    // Being nested in TrendStream, the wrapper may call protected members of
                    // another TrendStream instance.
                    get { lock (m_root) return m_trendStream.FirstTimestamp; }
                }

                protected override long LastTimestamp
                {
                    get { lock (m_root) return m_trendStream.LastTimestamp; }
                }

                // Методы

                public override void Append(AttributeValue value)
                {
                    lock (m_root) m_trendStream.Append(value);
                }

                public override void AppendRange(IList<AttributeValue> values)
                {
                    lock (m_root) m_trendStream.AppendRange(values);
                }

                public override void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp)
                {
                    lock (m_root) m_trendStream.AppendRawData(buffer, pointCount, attributeType, firstTimestamp, lastTimestamp);
                }

                public override AttributeValue Read(int index)
                {
                    lock (m_root) return m_trendStream.Read(index);
                }

                public override AttributeValue[] ReadRange(int index, int count)
                {
                    lock (m_root) return m_trendStream.ReadRange(index, count);
                }

                public override int FindAtTime(DateTime timestamp)
                {
                    lock (m_root) return m_trendStream.FindAtTime(timestamp);
                }

                public override void SetMaxPointCount(int maxPointCount)
                {
                    lock (m_root) m_trendStream.SetMaxPointCount(maxPointCount);
                }

                public override void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
                {
                    lock (m_root) m_trendStream.AttributeTypeChanged(newAttributeType);
                }

                public override void Flush()
                {
                    lock (m_root) m_trendStream.Flush();
                }

                public override void Close()
                {
                    // Closes the wrapped stream under the lock, then runs
                    // TrendStream.Dispose(bool), which is empty in the base, in finally so it runs
                    // even if the inner Close throws; the wrapper's own Dispose(bool) override is
                    // not reached on this path.
                    lock (m_root)
                    {
                        try
                        {
                            m_trendStream.Close();
                        }
                        finally
                        {
                            base.Dispose(true);
                        }
                    }
                }

                protected override void Dispose(bool disposing)
                {
                    lock (m_root)
                    {
                        try
                        {
                            // Only an explicit dispose forwards to the wrapped stream.
                            if (disposing)
                                m_trendStream.Dispose();
                        }
                        finally
                        {
                            base.Dispose(disposing);
                        }
                    }
                }

                protected override void ReadRawDataRange(byte[] buffer, int index, int count)
                {
                    lock (m_root) m_trendStream.ReadRawDataRange(buffer, index, count);
                }

                protected override void RewriteRawDataRange(byte[] buffer, int startIndex, int pointCount)
                {
                    lock (m_root) m_trendStream.RewriteRawDataRange(buffer, startIndex, pointCount);
                }
            }

            public static TrendStream Syncronized(TrendStream trendStream)
            {
                // An already synchronized stream is returned as is, so wrapping twice adds no
                // second layer.
                if (trendStream is SyncTrendStream)
                    return trendStream;
                else
                    return new SyncTrendStream(trendStream);
            }

        #endregion

        #region Функционал

            // События

            public event EventHandler BeginTrimming;
            /// <summary>
            /// Raised with EventArgs.Empty through OnBeginTrimming and OnEndTrimming, which derived
            /// classes call.
            /// </summary>
            public event EventHandler EndTrimming;

            //  Рассчитывает разницу во времени для первой и последней записей в кэше

            public TimeSpan TimeDepth
            {
                get
                {
                    // With fewer than two points there is no span. Otherwise the timestamp
                    // difference is taken as ticks: first 100 and last 600 give a span of 500
                    // ticks.
                    if (this.PointCount < 2)
                        return new TimeSpan(0);
                    else
                        return new TimeSpan(this.LastTimestamp - this.FirstTimestamp);
                }
            }

            // Закрытие потока

            public virtual void Close()
            {
                // Dispose(true) lets the subclass release its state before finalization is
                // suppressed.
                Dispose(true);

                GC.SuppressFinalize(this);
            }

            public void Dispose()
            {
                // Routes through the virtual Close, so using blocks also get any Close override,
                // such as SyncTrendStream's.
                Close();
            }

            // События

            protected virtual void OnBeginTrimming()
            {
                // Does nothing when no handler is attached.
                if (BeginTrimming != null)
                    BeginTrimming(this, EventArgs.Empty);
            }

            protected virtual void OnEndTrimming()
            {
                if (EndTrimming != null)
                    EndTrimming(this, EventArgs.Empty);
            }

            // Методы, которые должны быть реализованы в производном классе

            public abstract bool IsClosed { get; }
            /// <summary>
            /// In both memory streams, PointCount and Capacity return the current number of stored
            /// points.
            /// </summary>
            public abstract bool IsAttributeTypeKnown { get; }
            public abstract AttributeValue.TypeCode AttributeType { get; }
            public abstract int PointCount { get; }
            public abstract int Capacity { get; }
            public abstract long Length { get; }
            public abstract int EntrySize { get; }

            /// <summary>
            /// Each implementation here takes the attribute type from appended values; the memory
            /// streams do so only while the type is still unknown, while NullTrendStream overwrites
            /// it every time.
            /// </summary>
            public abstract void Append(AttributeValue value);
            public abstract void AppendRange(IList<AttributeValue> values);
            public abstract void AppendRawData(byte[] buffer, int pointCount, AttributeValue.TypeCode attributeType, long firstTimestamp, long lastTimestamp);
            public abstract AttributeValue Read(int index);
            public abstract AttributeValue[] ReadRange(int index, int count);
            public abstract int FindAtTime(DateTime timestamp);
            public abstract void SetMaxPointCount(int maxPointCount);
            public abstract void AttributeTypeChanged(AttributeValue.TypeCode newAttributeType);
            public abstract void Flush();

            // Методы, которые можно переопределить

            protected virtual void Dispose(bool disposing)
            {
            }

            /// <summary>
            /// Each implementation here returns 0 when no point is stored; TimeDepth subtracts the
            /// first from the last.
            /// </summary>
            protected abstract long FirstTimestamp { get; }

            protected abstract long LastTimestamp { get; }

            /// <summary>
            /// Both memory streams throw NotSupportedException for these and NullTrendStream does
            /// nothing.
            /// </summary>
            protected abstract void ReadRawDataRange(byte[] buffer, int pointIndex, int pointCount);
            protected abstract void RewriteRawDataRange(byte[] buffer, int pointIndex, int pointCount);

        #endregion

        #region Синхронизция

            object m_syncRoot;

            public virtual object SyncRoot
            {
                get
                {
                    // Created on first use; CompareExchange stores the new object only if the
                    // field is still null, so concurrent first callers all get the same object and
                    // any extra one is dropped.
                    if (m_syncRoot == null)
                        Interlocked.CompareExchange(ref m_syncRoot, new object(), (object)null);

                    return m_syncRoot;
                }
            }

            public virtual bool IsSynchronized
            {
                // False for plain streams; only SyncTrendStream returns true.
                get { return false; }
            }

        #endregion
    }
}
