/*
 * First-in, first-out buffer of PointWT that can be saved to and restored from a compound-file
 * Storage stream named by m_nameQueue, which defaults to "QueuePoints". Serialize writes the whole
 * queue with BinaryFormatter, logging and rethrowing any error. Deserialize replaces the in-memory
 * queue from that stream and then deletes the stream and commits whether or not reading succeeded,
 * so saved data is read back at most once. Persistence relies on PointWT and AttributeWT being
 * marked Serializable.
 */
namespace Ralvatix.TDS.Tools.Points
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Runtime.Serialization.Formatters.Binary;
  using System.Diagnostics;

  using Ralvatix.Tools.CompoundFile;

  using Ralvatix.Tools.Logging;

  [Serializable]
  public class QueuePoints
  {
    #region Fields

    private const string NameStreamForQueue = "QueuePoints";

    private readonly string m_nameQueue;
    /// <summary>
    /// The initial capacity is 64; Queue grows beyond it as needed.
    /// </summary>
    private Queue<PointWT> m_queuePoints = new Queue<PointWT>( 64 );

    #endregion

    public QueuePoints()
    {
      m_nameQueue = NameStreamForQueue;
    }

    public QueuePoints( string nameQueue )
    {
      m_nameQueue = nameQueue;
    }

    public void EnqueuePoint( PointWT pointWt )
    {
      m_queuePoints.Enqueue( pointWt );
    }

    public void EnqueuePoints( PointWT[] pointsWt )
    {
      // Points are enqueued in array order.
      for ( int i = 0, n = pointsWt.Length; i < n; i++ )
        m_queuePoints.Enqueue( pointsWt[ i ] );
    }

    public PointWT DequeuePoint()
    {
      // Throws InvalidOperationException when the queue is empty.
      return m_queuePoints.Dequeue();
    }

    public PointWT[] DequeuePoints(int count)
    {
      // The count is clamped: asking for 10 with 3 queued returns an array of 3. A negative count
      // makes the array allocation throw.
      if ( count > m_queuePoints.Count )
        count = m_queuePoints.Count;

      var points = new PointWT[ count ];
      for ( int i = 0; i < count; i++ )
      {
        points[ i ] = m_queuePoints.Dequeue();
      }

      return points;
    }

    public void DeleteAllPoints()
    {
      m_queuePoints.Clear();
      // TrimExcess releases the storage left over after Clear.
      m_queuePoints.TrimExcess();
    }

    public bool IsEmpty()
    {
      return m_queuePoints.Count.Equals( 0 );
    }

    public int Count
    {
      get { return m_queuePoints.Count; }
    }

    public void Serialize( Storage storage )
    {
      try
      {
        using ( Stream stream = storage.OpenStream( m_nameQueue, Storage.OpenMode.CreateNew, Storage.AccessMode.ReadWrite ) )
        {
          BinaryFormatter serializer = new BinaryFormatter();
          serializer.Serialize( stream, m_queuePoints );
        }
      }
      catch ( Exception ex )
      {
        Log.System.TraceData( TraceEventType.Error, 0, ex );
        // A bare throw keeps the original stack trace.
        throw;
      }
    }

    public void Deserialize( Storage storage )
    {
      try
      {
        using ( Stream stream = storage.OpenStream( m_nameQueue, Storage.OpenMode.OpenExisting,Storage.AccessMode.Read ) )
        {
          BinaryFormatter serializer = new BinaryFormatter();
          m_queuePoints = (Queue<PointWT>)serializer.Deserialize( stream );
        }
      }
      catch ( Exception ex )
      {
        // The error is only logged; the queue keeps its previous contents.
        Log.System.TraceData( TraceEventType.Error, 0, ex );
      }
      finally
      {
        // Runs after success or failure, so the stream is removed either way.
        Delete( storage );
      }
    }

    /// <summary>
    /// Errors while deleting or committing are logged and not rethrown.
    /// </summary>
    private void Delete( Storage storage )
    {
      try
      {
        storage.Delete(m_nameQueue);
        storage.Commit();
      }
      catch ( Exception ex )
      {
        Log.System.TraceData( TraceEventType.Error, 0, ex );
      }
    }
  }
}
