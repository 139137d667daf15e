/*
 * Keeps a list of sound tasks and plays the one with the highest priority through an ISoundPlayer.
 * A new task with a higher priority than the current one takes over at once. When the player
 * reports PlayCompleted, the highest-priority live task plays next. A one-second timer counts down
 * every task's TimeLife, removes tasks that reach zero, and stops when the list is empty.
 * TaskChanged carries the project item id each time a task starts or the current one ends, and
 * m_sync guards all list and current-task state.
 */
using Ralvatix.Tools.Utilities;
using System.Collections.Generic;
using System.Timers;

namespace Ralvatix.Tools.Sound
{
	/// <summary>
	/// Представляет менеджер проигрывания звуковых заданий.
	/// </summary>
	public sealed class SoundTaskManager : ISoundTaskManagerExtensionService
	{
		#region private fields

		private List<SoundTask> m_tasks;
		private readonly object m_sync;
		private readonly ISoundPlayer m_soundPlayer;
		private System.Timers.Timer m_timer;
		private SoundTask m_currentTask;
		private System.EventHandler m_taskChangedEventDelegate;
		private System.Guid m_projectItemId;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="SoundTaskManager"/> class.
		/// </summary>
		/// <param name="soundPlayer">The sound player.</param>
		/// <param name="projectItemId">The project item id.</param>
		/// <include file='doc\SoundTaskManager.uex' path='docs/doc[@for="SoundTaskManager.SoundTaskManager"]/*' />
		public SoundTaskManager( ISoundPlayer soundPlayer, System.Guid projectItemId )
		{
			m_tasks = new List<SoundTask>();
			m_sync = new object();
			m_soundPlayer = soundPlayer;
			// This subscription is what moves playback on to the next task when a sound ends.
			m_soundPlayer.PlayCompleted += new System.EventHandler( OnPlayCompleted );
			m_projectItemId = projectItemId;
		}

		#region ISoundTaskManager
		SoundTask ISoundTaskManagerExtensionService.CurrentSoundTask
		{
			get
			{
				lock( m_sync )
				{
					// Returns a new SoundTask built from the current one, not the instance held in
					// the list.
					return m_currentTask == null ? null : new SoundTask( m_currentTask );
				}
			}
		}

		event System.EventHandler ISoundTaskManagerExtensionService.TaskChanged
		{
			add
			{
				lock( m_sync )
				{
					m_taskChangedEventDelegate += value;
				}
			}
			remove
			{
				lock( m_sync )
				{
					m_taskChangedEventDelegate -= value;
				}
			}
		}
		#endregion

		#region IDisposable
		public void Dispose()
		{
			lock( m_sync )
			{
				StopTimer();
				m_tasks = null;
			}
			m_soundPlayer.Dispose();
		}
		#endregion

		#region public members

		/// <summary>
		/// Determines whether [is exist task] [the specified task].
		/// </summary>
		/// <param name="task">The task.</param>
		/// <returns>
		/// 	<c>true</c> if [is exist task] [the specified task]; otherwise, <c>false</c>.
		/// </returns>
		/// <include file='doc\SoundTaskManager.uex' path='docs/doc[@for="SoundTaskManager.IsExistTask"]/*' />
		public bool IsExistTask( SoundTask task )
		{
			Constraints.CheckNotNull( task, "task" );
			lock( m_sync )
			{
				return m_tasks.Contains( task );
			}
		}

		/// <include file='doc\SoundTaskManager.uex' path='docs/doc[@for="SoundTaskManager.AddTask"]/*' />
		public bool AddTask( SoundTask task )
		{
			Constraints.CheckNotNull( task, "task" );
			// A task whose TimeLife is zero or less is rejected with false and never added.
			return task.TimeLife > 0 && AddTaskInternal( task );
		}

		/// <include file='doc\SoundTaskManager.uex' path='docs/doc[@for="SoundTaskManager.RemoveTask"]/*' />
		public bool DeleteTask( SoundTask task )
		{
			Constraints.CheckNotNull( task, "task" );
			// -1 tells RemoveTaskInternal to report whether the task was really in the list.
			return RemoveTaskInternal( task, -1 );
		}
		#endregion

		#region private members

		private bool AddTaskInternal( SoundTask task )
		{
			lock( m_sync )
			{
				if( !m_tasks.Contains( task ) )
				{
					m_tasks.Add( task );
				}
				else
				{
					return false;
				}
				// Equal priority does not take over: a new task of priority 5 waits while another
				// of priority 5 plays.
				if( m_currentTask == null || task.Priority > m_currentTask.Priority )
				{
					PlayTask( task );
				}
				// The first added task starts the countdown, which then runs while any task
				// remains.
				if( m_timer == null )
				{
					StartTimer();
				}
			}
			return true;
		}

		private bool RemoveTaskInternal( SoundTask task, int index )
		{
			bool removed;
			lock( m_sync )
			{
				// OnElapsed passes the index of a task it found in the list, so that removal
				// counts as done; from DeleteTask the result of Remove is returned.
				if( index == -1 )
				{
					removed = m_tasks.Remove( task );
				}
				else
				{
					m_tasks.Remove( task );
					removed = true;
				}
				// Stopping the current task clears m_currentTask, so the branch below picks the
				// highest remaining task to play.
				StopTask( task );
				if( m_tasks.Count == 0 )
				{
					StopTimer();
				}
				else if( m_currentTask == null )
				{
					StartNewPriorityTask();
				}
			}
			return removed;
		}

		private void PlayTask( SoundTask task )
		{
			// Both players shown drop Play while a sound is on, so the player is stopped first.
			m_soundPlayer.Stop();
			m_currentTask = task;
			RaiseTaskChangedEvent( true );
			m_soundPlayer.Play( task );
		}

		private void StopTask( SoundTask task )
		{
			if( task == m_currentTask )
			{
				m_soundPlayer.Stop();
				m_currentTask = null;
				RaiseTaskChangedEvent( false );
			}
		}

		private void StartTimer()
		{
			m_timer = new Timer( 1000 );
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
			lock( m_sync )
			{
				// Example: tasks with TimeLife 2 and 1 become 1 and 0 after one tick; the second
				// is removed now and the first on the next tick.
				foreach( SoundTask task in m_tasks )
				{
					task.TimeLife--;
				}
				for( int i = 0; i < m_tasks.Count; i++ )
				{
					SoundTask task = m_tasks[ i ];
					if( task.TimeLife <= 0 )
					{
						RemoveTaskInternal( task, i );
						// Stepping i back keeps the task that moved into slot i from being
						// skipped.
						i--;
					}
				}
				if( m_tasks.Count == 0 )
				{
					StopTimer();
				}
			}
		}

		private SoundTask FindTaskMaxPriority()
		{
			SoundTask maxTask = null;
			int maxPriority = int.MinValue;
			foreach( SoundTask task in m_tasks )
			{
				// Tasks at zero or below are passed over even before the countdown removes them.
				if( task.TimeLife <= 0 )
				{
					continue;
				}
				// Strict comparison keeps the earliest task among equal priorities.
				if( maxPriority < task.Priority )
				{
					maxPriority = task.Priority;
					maxTask = task;
				}
			}
			return maxTask;
		}

		/// <summary>
		/// Runs on the player's timer thread when a sound ends; the highest-priority live task,
		/// possibly the same one, plays next.
		/// </summary>
		private void OnPlayCompleted( object sender, System.EventArgs e )
		{
			lock( m_sync )
			{
				StartNewPriorityTask();
			}
		}

		private void StartNewPriorityTask()
		{
			SoundTask nextTask = FindTaskMaxPriority();
			if( nextTask != null )
			{
				PlayTask( nextTask );
			}
			else
			{
				// With no live task left, listeners are told that playing has stopped.
				m_currentTask = null;
				RaiseTaskChangedEvent( false );
			}
		}

		private void RaiseTaskChangedEvent( bool isStart )
		{
			// Reading the delegate into a local means the null check and the call use the same
			// value.
			System.EventHandler handler = m_taskChangedEventDelegate;
			if( handler != null )
			{
				handler( this, new SoundTaskManagerEventArgs( m_projectItemId, isStart ) );
			}

		}
		#endregion
	}
}
