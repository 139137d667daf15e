/*
 * Keeps track of a play as a timed state without producing any sound. Play records the task, sets
 * m_played and starts a timer for TimeLife seconds. When the timer elapses, Stop raises
 * PlayCompleted, while Stop() or Dispose ends the play without the event. Each start and stop is
 * logged. Deriving from MarshalByRefObject lets it be reached across application domains through
 * remoting.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using System.Runtime.Remoting.Lifetime;

namespace Ralvatix.Tools.Sound
{
	public sealed class WebSoundPlayer : MarshalByRefObject, ISoundPlayer
	{
		public WebSoundPlayer()
		{
			m_played = false;
			m_sync = new object();
		}

		#region ISoundPlayer Members

		public bool Played
		{
			get
			{
				lock( m_sync )
				{
					return m_played;
				}
			}
		}

		public SoundTask CurrentSoundTask
		{
			get
			{
				// Read without the lock; Stop does not clear it, so it keeps the last task
				// started.
				return m_soundTask;
			}
		}

		/// <summary>
		/// Occurs when finish sound
		/// </summary>
		public event EventHandler PlayCompleted;
		#endregion

		#region IDisposable members

		public void Dispose()
		{
			Stop();
		}
		#endregion

		#region private members

		private void StartTimer( int duration )
		{
			// TimeLife is in seconds, so a value of 4 gives a 4000 ms interval.
			m_timer = new System.Timers.Timer( duration * 1000 );
			m_timer.Elapsed += new System.Timers.ElapsedEventHandler( OnElapsed );
			m_timer.Start();
		}

		private void StopTimer()
		{
			if( m_timer != null )
			{
				m_timer.Dispose();
				m_timer = null;
			}
		}

		private void OnElapsed( object sender, System.Timers.ElapsedEventArgs e )
		{
			// Passing true makes Stop raise PlayCompleted.
			Stop( true );
		}

		private void OnPlayCompleted()
		{
			EventHandler handler = PlayCompleted;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		private void Stop( bool completed )
		{
			lock( m_sync )
			{
				if( !m_played )
				{
					return;
				}
				StopTimer();
				m_played = false;
				if( completed )
				{
					// PlayCompleted is raised while m_sync is held; a handler on this thread may
					// still call Play, since the lock can be re-entered.
					OnPlayCompleted();
				}
			}
			// Reaching this line needs m_played to have been set by Play, so m_soundTask holds the
			// task that was playing.
			Log.System.TraceData( TraceEventType.Information, 0, "SoundStop " + m_soundTask.FileName );
		}
		#endregion

		#region private fields

		private readonly object m_sync;
		private SoundTask m_soundTask;
		private System.Timers.Timer m_timer;
		private bool m_played;
		#endregion

        #region ISoundPlayer Members


        public void Play(SoundTask soundTask)
        {
            string errLocalized = string.Empty;
            try
            {
                lock (m_sync)
                {
                    // A Play while another is on returns at once and logs nothing.
                    if (m_played)
                    {
                        return;
                    }
                    m_soundTask = soundTask;
                    m_played = true;
                    StartTimer(m_soundTask.TimeLife);
                }
            }
            catch (Exception e)
            {
                errLocalized = e.Message;
            }
            if (errLocalized.Length > 0)
            {
                Log.System.TraceData(TraceEventType.Warning, 0, "SoundPlayError: " + errLocalized);
            }
            else
            {
                Log.System.TraceData(TraceEventType.Information, 0, "SoundPlayer " + soundTask.FileName);
            }
        }

        public void Stop()
        {
            Stop(false);
        }

        #endregion
    }
}
