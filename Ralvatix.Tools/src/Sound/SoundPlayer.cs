/*
 * Plays one sound file at a time through System.Media.SoundPlayer, once or looping, and ends it
 * after the task's TimeLife in seconds. Play sets m_played and starts a timer. When the timer
 * elapses, Stop ends playback and raises PlayCompleted. An explicit Stop or Dispose ends it
 * without the event. A lock on m_sync guards the flag, the timer and the player.
 */
using System.Diagnostics;
using System.Threading;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using System;
using System.Timers;

namespace Ralvatix.Tools.Sound
{
	public sealed class SoundPlayer : ISoundPlayer
	{
		public SoundPlayer()
		{
			m_played = false;
			m_soundPlayer = new System.Media.SoundPlayer();
			m_sync = new object();
		}

		#region ISoundPlayer members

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

		/// <summary>
		/// Occurs when finish sound
		/// </summary>
		public event EventHandler PlayCompleted;

		/// <include file='doc\SoundPlayer.uex' path='docs/doc[@for="SoundPlayer.Play"]/*' />
		public void Play( SoundTask soundTask )
		{
			string errLocalized = string.Empty;
			try
			{
				lock( m_sync )
				{
					// A Play while a sound is on is dropped, not queued.
					if( m_played )
					{
						return;
					}
					m_soundPlayer.SoundLocation = soundTask.FileName;
					if( soundTask.Loopping )
					{
						m_soundPlayer.PlayLooping();
					}
					else
					{
						m_soundPlayer.Play();
					}
					m_played = true;
					// TimeLife is in seconds: a TimeLife of 3 gives a 3000 ms timer.
					StartTimer( soundTask.TimeLife );
				}
			}
			catch( Exception e )
			{
				errLocalized = e.Message;
			}
			if( errLocalized.Length > 0 )
			{
				// Any exception from the player is logged as a warning and not rethrown.
				Log.System.TraceData( TraceEventType.Warning, 0, "SoundPlayError: " + errLocalized );
			}
		}

		public void Stop()
		{
			Stop( false );
		}
		#endregion

		#region IDisposable members

		public void Dispose()
		{
			Stop();
			// Exchange clears the field once, so a second Dispose finds null and disposes nothing.
			System.Media.SoundPlayer soundPlayer = Interlocked.Exchange( ref m_soundPlayer, null );
			if( soundPlayer != null )
			{
				soundPlayer.Dispose();
			}
		}
		#endregion

		#region private members

		private void StartTimer( int duration )
		{
			m_timer = new System.Timers.Timer( duration * 1000 );
			m_timer.Elapsed += new ElapsedEventHandler( OnElapsed );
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

		private void OnElapsed( object sender, ElapsedEventArgs e )
		{
			// Only the timer of the current sound may end it.
			Stop( true, sender );
		}

		private void OnPlayCompleted()
		{
			EventHandler handler = PlayCompleted;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		private void Stop( bool completed, object elapsedTimer = null )
		{
			lock( m_sync )
			{
				// An Elapsed call from a timer that has already been replaced returns here without
				// touching the player.
				if( !m_played || ( elapsedTimer != null && elapsedTimer != m_timer ) )
				{
					return;
				}
				StopTimer();
				m_soundPlayer.Stop();
				m_played = false;
			}
			// PlayCompleted is raised after the lock is released, so handlers run without holding
			// m_sync.
			if( completed )
			{
				OnPlayCompleted();
			}
		}
		#endregion

		#region private fields

		private readonly object m_sync;
		private System.Media.SoundPlayer m_soundPlayer;
		private System.Timers.Timer m_timer;
		private bool m_played;
		#endregion
	}
}
