using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using System.Diagnostics;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Synchronization
{
	/// <summary>
	/// Represents a thread that accepts method calls from other threads to invoke.
	/// </summary>
	public class WorkerThread : ISynchronizeInvoke, IDisposable
	{
		/// <summary>
		/// Read by the worker loop and by callers without a lock. Dispose sets it; volatile makes
		/// the worker see the change once m_messageEvent wakes it.
		/// </summary>
		private volatile bool m_isStop;


		/// <summary>
		/// Initializes a new instance of the <see cref="WorkerThread"/> class.
		/// </summary>
		public WorkerThread() : this( String.Empty )
		{
		}

		/// <summary>
		/// Null is rejected, and an empty name leaves the thread unnamed. The thread starts before
		/// the constructor returns, so field initializers such as m_messageEvent must already exist
		/// by then.
		/// </summary>
		public WorkerThread( string name )
		{
			Constraints.CheckNotNull( name, "name" );

			m_thread = new Thread( DoWork );
			if( !StringUtilities.IsEmpty( name ) )
			{
				m_thread.Name = name;
			}
			m_thread.Start();
		}

		public WorkerThread( string name, bool isUseSTA )
		{
			Constraints.CheckNotNull( name, "name" );

			m_thread = new Thread( DoWork );
			if( isUseSTA )
			{
				// The apartment state has to be set before Start; once the thread is running, it
				// can no longer be changed.
				m_thread.SetApartmentState( ApartmentState.STA );
			}
			// Unlike the other constructor, this one always assigns the name, even when it is
			// empty.
			m_thread.Name = name;
			m_thread.Start();

		    if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
		    {
		        Log.System.TraceData(TraceEventType.Information, 0, m_thread.Name);
		    }

            if (Log.System.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                Log.System.TraceData(TraceEventType.Verbose, 0, StringUtilities.Format("WorkerThread: {0};{1}{2}", m_thread.Name, Environment.NewLine, Environment.StackTrace));
            }
        }

		public Thread Thread
		{
			get
			{
				return m_thread;
			}
		}

		/// <summary>
		/// Drops queued entries that have not been dequeued yet. A call that is already running is
		/// not affected.
		/// </summary>
		public void Clear()
		{
			// This is the same lock that MarshaledInvoke and InvokeMarshaledCallbacks take around
			// the queue.
			lock( ( (System.Collections.ICollection) m_threadCallbackList ).SyncRoot )
			{
				m_threadCallbackList.Clear();
			}
		}


		#region ISynchronizeInvoke implementation

		#region InvokeRequired implementation

		/// <summary>
		/// Gets a value that represents whether the caller must call an asynchronous method.
		/// </summary>
		/// <value>
		/// If this property returns <lang>true</lang>, the caller must call a method that is marshaled using
		/// the <see cref="BeginInvoke"/> or <see cref="Invoke"/> methods.
		/// </value>
		/// 
		public bool InvokeRequired
		{
			get
			{
				return Thread.CurrentThread.ManagedThreadId != Thread.ManagedThreadId;
			}
		} 
		#endregion 

		#region BeginInvoke implementation

		/// <include file='doc\WorkerThread.uex' path='docs/doc[@for="WorkerThread.BeginInvoke"]/*' />
		/// 
		public IAsyncResult BeginInvoke( Delegate method, params object[] args )
		{
			// Returns the queued ThreadMethodEntry as the IAsyncResult. After Dispose it returns
			// null and queues nothing.
			return (IAsyncResult) MarshaledInvoke( method, args, false );
		}
		#endregion

		#region EndInvoke implementation

		/// <include file='doc\WorkerThread.uex' path='docs/doc[@for="WorkerThread.EndInvoke"]/*' />
		/// 
		public object EndInvoke( IAsyncResult result )
		{
			if( result == null )
			{
				throw new ArgumentNullException( "result" );
			}
			// Only results produced by this class's BeginInvoke are accepted.
			ThreadMethodEntry entry = result as ThreadMethodEntry;
			if( entry == null )
			{
				throw new ArgumentException( "BadAsyncResult", "result" );
			}
			//
			// Check to see if the operation has completed.  If it hasn't and we are on the same worker thread
			// that we queued the operation to, we need to run the marshaled callbacks here to avoid a deadlock.
			// 
			if( !result.IsCompleted )
			{
				if( !InvokeRequired )
				{
					// Blocking here on the worker thread would wait on itself. Instead the queue
					// is drained inline, which runs this entry as well.
					InvokeMarshaledCallbacks();
				}
				else
				{
					WaitForWaitHandle( result.AsyncWaitHandle );
					result.AsyncWaitHandle.Close();
				}
			}
			if( entry.m_exception != null )
			{
				// Rethrown as the base exception itself. Invoke wraps the same exception in
				// TargetInvocationException instead.
				throw entry.m_exception;
			}
			return entry.m_retVal;
		}
		#endregion

		#region Invoke implementation

		/// <include file='doc\WorkerThread.uex' path='docs/doc[@for="WorkerThread.Invoke"]/*' />
		/// 
		public object Invoke( Delegate method, params object[] args )
		{
			// Blocks until the worker has run the call. After Dispose it returns null without
			// running anything.
			return MarshaledInvoke( method, args, true );
		}
		#endregion

		#endregion

		#region Shutdown and Cleanup

		/// <include file='doc\WorkerThread.uex' path='docs/doc[@for="WorkerThread.Dispose"]/*' />
		/// 
		public void Dispose()
		{
			// The flag must be set before the event, so the woken worker sees the stop. Join comes
			// before disposing the event, so the worker never waits on a disposed handle.
			m_isStop = true;
			if( m_messageEvent != null )
			{
				m_messageEvent.Set();
			}
			if( m_thread != null && m_thread.IsAlive )
			{
				// Shut down the thread by setting the shutdown flag to true, thus
				// collapsing the DoWork method loop.  Once the m_messageEvent flag
				// is set, the thread is free to run.
				//
				m_thread.Join();
			}
			if( m_messageEvent != null )
			{
				m_messageEvent.Dispose();
			}
		}
		#endregion

		#region private methods

		#region Thread marshaling helper method

		/// <summary>
		/// Queues one call. A synchronous call made from the worker thread itself runs inline;
		/// every other call is signalled to the worker loop.
		/// </summary>
		private object MarshaledInvoke( Delegate method, object[] args, bool synchronous )
		{
			if( m_isStop )
			{
				return null;
			}
			// == binds tighter than &, so this reads (same thread) & synchronous. It is true only
			// for Invoke called on the worker thread.
			bool isMarshalingRequired = Thread.CurrentThread.ManagedThreadId ==
										m_thread.ManagedThreadId & synchronous;
			ExecutionContext context = null;
			if( !isMarshalingRequired )
			{
				//
				//	Grab the caller's ExecutionContext.  This will allow them to flow
				//	their security and logical call context across the thread
				//
				context = ExecutionContext.Capture();
			}
			//
			//	Pack the input into a ThreadMethodEntry instance.
			//
			ThreadMethodEntry entry = new ThreadMethodEntry( method, args, synchronous, context );
			lock( ( (System.Collections.ICollection) m_threadCallbackList ).SyncRoot )
			{
				m_threadCallbackList.Enqueue( entry );
			}
			// The inline drain runs every queued entry in FIFO order, including entries queued
			// earlier by other threads.
			if( isMarshalingRequired )
			{
				InvokeMarshaledCallbacks();
			}
			else
			{
				// AutoResetEvent collapses several Sets into one wake-up. That is enough, because
				// each wake-up drains the whole queue.
				AutoResetEvent messageEvent = m_messageEvent;
				if( messageEvent != null )
				{
					m_messageEvent.Set();
				}
			}
			if( !synchronous )
			{
				return entry;
			}
			if( !entry.IsCompleted )
			{
				WaitForWaitHandle( entry.AsyncWaitHandle );
				entry.AsyncWaitHandle.Close();
			}
			if( entry.m_exception != null )
			{
				// The inner exception is already the base exception, unwrapped in
				// InvokeMarshaledCallbacks.
				throw new TargetInvocationException( entry.m_exception );
			}
			return entry.m_retVal;
		}
		#endregion

		#region Marshaled callback helpers

		/// <summary>
		/// Drains until the queue is empty. The lock is held only for the Dequeue, so a callback
		/// can queue further calls without blocking.
		/// </summary>
		private void InvokeMarshaledCallbacks()
		{
			while( true )
			{
				ThreadMethodEntry entry = null;
				lock( ( (System.Collections.ICollection) m_threadCallbackList ).SyncRoot )
				{
					if( m_threadCallbackList.Count > 0 )
					{
						entry = m_threadCallbackList.Dequeue();
					}
				}
				if( entry == null )
				{
					return;
				}
				if( entry.m_method != null )
				{
					try
					{
						InvokeMarshaledCallback( entry );
					}
					catch( Exception e )
					{
						// DynamicInvoke wraps the callee's exception in TargetInvocationException;
						// GetBaseException reaches the innermost one.
						entry.m_exception = e.GetBaseException();
						Log.System.TraceInformation( e.ToString() );
					}
					finally
					{
						// Completed in finally, so waiters wake whether the call returned or
						// threw.
						entry.Complete();
					}
				}
			}
		}

		private void InvokeMarshaledCallback( ThreadMethodEntry entry )
		{
			if( entry.m_executionContext != null )
			{
				// Cached in a static field so the callback is not allocated on every call.
				if( m_invokeMarshaledCallbackHelperDelegate == null )
				{
					m_invokeMarshaledCallbackHelperDelegate =
						new ContextCallback( InvokeMarshaledCallbackHelper );
				}
				if( SynchronizationContext.Current == null )
				{
					//
					//	Install the WorkerThreadSynchronizationContext if needed.  This will
					//	replace the default synchronization context doing 
					//	simple blocking waits with a specialized one that allows marshaling
					//	back to the worker thread after a blocking wait is done.  This will allow
					//	components to be oblivious of running on a WorkerThread as opposed to 
					//	just being called on a random MTA thread.
					//
					WorkerThreadSynchronizationContext.InstallIfNeeded( this );
				}
				//
				//	Pass the current SyncronizationContext so that it can be restored in 
				//	the call back.  This is because the SynchronizationContext is already 
				//	restored on the other side by the ExecutionContext.Run call
				//
				entry.m_syncContext = SynchronizationContext.Current;
				//
				//	Use the ExecutionContext of the caller to marshal the call across
				//	the thread.
				//
				ExecutionContext.Run( entry.m_executionContext, m_invokeMarshaledCallbackHelperDelegate,
					entry );
			}
			else
			{
				InvokeMarshaledCallbackHelper( entry );
			}
		}

		/// <summary>
		/// Runs either under ExecutionContext.Run or directly when no context was captured.
		/// </summary>
		private static void InvokeMarshaledCallbackHelper( object obj )
		{
			ThreadMethodEntry entry = (ThreadMethodEntry) obj;
			//
			//	This is only passed when using ExecutionContext.Run
			//
			if( entry.m_syncContext != null )
			{
				//
				//	Since the call to ExecutionContext.Run already restores 
				//	the SynchronizationContext at the appropriate time, we need to also restore 
				//	it after the DelegateInvoke so that it doesn't break the sync context.
				//
				SynchronizationContext oldContext = SynchronizationContext.Current;
				try
				{
					SynchronizationContext.SetSynchronizationContext( entry.m_syncContext );
					entry.m_retVal = entry.m_method.DynamicInvoke( entry.m_args );
				}
				finally
				{
					SynchronizationContext.SetSynchronizationContext( oldContext );
				}
			}
			else
			{
				entry.m_retVal = entry.m_method.DynamicInvoke( entry.m_args );
			}
		}
		#endregion

		#region WaitForWaitHandle Helper

		/// <summary>
		/// Polls in 1-second slices so a dead worker thread cannot leave the caller blocked
		/// forever.
		/// </summary>
		private void WaitForWaitHandle( WaitHandle waitHandle )
		{
			bool isWaitSatisfied = false;
			while( !isWaitSatisfied )
			{
				//
				// Check to see if we should just exit.  This has to happen when we are shutting down
				// or when m_thread died as a result of an unhandled exception or something.
				//
				if( !Thread.IsAlive ||  AppDomain.CurrentDomain.IsFinalizingForUnload() )
				{
					// When the worker is dead or the domain is unloading, this makes one 1 ms
					// check and gives up. The caller then reads whatever result the entry holds.
					waitHandle.WaitOne( 1, false );
					break;
				}
				// We wake up every 1 second to check the status of the thread to avoid a deadlock
				// where m_thread dies between the time we check for the AsyncResult.IsCompleted
				// property and when we call AsyncResult.WaitOne
				//
				isWaitSatisfied = waitHandle.WaitOne( 1000, false );
			}
		}
		#endregion

		#region SThread Entry point

		/// <summary>
		/// Worker thread entry point. Each wake-up drains the queue until Dispose sets m_isStop.
		/// </summary>
		private void DoWork()
		{
            // Runs before the first queued call.
            HostConfiguration.Instance.ApplyLanguageToThread();
            //
            //	Install the WorkerThread SynchronizationContext before doing any work
            //
            WorkerThreadSynchronizationContext.InstallIfNeeded( this );
			//
			//	Wait for a message to arrive
			//
			while( !m_isStop )
			{
				AutoResetEvent messageEvent = m_messageEvent;
                if (messageEvent != null)
				   messageEvent.WaitOne();
                
				//
				//	Check to see if we need to kill the thread
				//
				if( m_isStop )
				{
					// Checked after waking, so the Set from Dispose ends the loop without draining
					// the entries that remain.
					break;
				}
				//
				//	If we got here, there must be something to process
				//
				InvokeMarshaledCallbacks();
			}
			// Restores on this thread the context that was in place before InstallIfNeeded.
			WorkerThreadSynchronizationContext.Uninstall();
		}
		#endregion

		#region class WorkerThread.WorkerThreadSychroniztionContext implementation

		/// <summary>
		/// Implementation of the SynchronizationContext class that integrates with the 
		/// WorkerThread.  This allows a user to marshal calls between a brand new 
		/// thread and the worker thread without knowing about this implementation
		/// </summary>
		/// 
		private sealed class WorkerThreadSynchronizationContext : SynchronizationContext
		{
			/// <summary>
			/// Bound to one WorkerThread. Post queues the call without waiting; Send blocks until
			/// the worker has run it.
			/// </summary>
			private WorkerThreadSynchronizationContext( WorkerThread thread )
			{
				m_workerThread = thread;
			}

			public override SynchronizationContext CreateCopy()
			{
				return new WorkerThreadSynchronizationContext( m_workerThread );
			}

			public override void Post( SendOrPostCallback d, object state )
			{
				if( m_workerThread != null )
				{
					// The IAsyncResult is discarded. An exception from the callback is therefore
					// only logged by InvokeMarshaledCallbacks.
					m_workerThread.BeginInvoke( d, new object[] { state } );
				}
			}

			public override void Send( SendOrPostCallback d, object state )
			{
				Thread thread = m_workerThread.Thread;
				//
				//	Can't marshal a call if we've been disposed 
				//	or our thread no longer exists
				//
				if( thread == null || !thread.IsAlive )
				{
					throw new InvalidAsynchronousStateException( "ThreadNoLongerValid" );
				}
				m_workerThread.Invoke( d, new object[] { state } );
			}

			/// <summary>
			/// Installs only over no context or a plain base SynchronizationContext. Any derived
			/// context already in place is left alone. m_previousSyncContext is per thread, so the
			/// check is per thread too.
			/// </summary>
			internal static void InstallIfNeeded( WorkerThread workerThread )
			{
				if( SynchronizationContext.Current == null )
				{
					m_previousSyncContext = null;
				}
				if( m_previousSyncContext == null )
				{
					SynchronizationContext oldSyncContext = AsyncOperationManager.SynchronizationContext;

					// don't proceed if a syncContext has already been installed
					if( oldSyncContext != null && oldSyncContext.GetType() != typeof( SynchronizationContext ) )
					{
						return;
					}
					m_previousSyncContext = oldSyncContext;
					//
					//	Assert ControlPrincipal permission to call  SynchronizationContext.SetSynchronizationContext; because we're
					//	not revealing the object outside the thread itself
					//
					PermissionSet ps = new PermissionSet( PermissionState.Unrestricted );
					// The Assert is reverted in finally, so it covers only this assignment.
					ps.Assert();
					try
					{
						AsyncOperationManager.SynchronizationContext =
							new WorkerThreadSynchronizationContext( workerThread );
					}
					finally
					{
						CodeAccessPermission.RevertAssert();
					}
				}
			}

			/// <summary>
			/// Acts only when this thread's current context is one of ours. It puts back the saved
			/// context, or a new base context if none was saved.
			/// </summary>
			internal static void Uninstall()
			{
				WorkerThreadSynchronizationContext syncContext =
					AsyncOperationManager.SynchronizationContext as WorkerThreadSynchronizationContext;
				if( syncContext != null )
				{
					try
					{
						PermissionSet ps = new PermissionSet( PermissionState.Unrestricted );
						ps.Assert();
						if( m_previousSyncContext == null )
						{
							AsyncOperationManager.SynchronizationContext = new SynchronizationContext();
						}
						else
						{
							AsyncOperationManager.SynchronizationContext = m_previousSyncContext;
						}
					}
					finally
					{
						m_previousSyncContext = null;
						CodeAccessPermission.RevertAssert();
					}
				}
			}

			private readonly WorkerThread m_workerThread;
			[ThreadStatic]
			private static SynchronizationContext m_previousSyncContext;
		}
		#endregion

		#region data members

		private readonly Thread m_thread;
		/// <summary>
		/// Starts unsignalled, so the worker blocks until the first call is queued.
		/// </summary>
		private readonly AutoResetEvent m_messageEvent = new AutoResetEvent( false );
		private static ContextCallback m_invokeMarshaledCallbackHelperDelegate;
		private Queue<ThreadMethodEntry> m_threadCallbackList = new Queue<ThreadMethodEntry>();

		#endregion

		#region class WorkerThread.ThreadMethodEntry implementation

		/// <summary>
		/// One queued call. It doubles as the IAsyncResult handed to callers, holding the result or
		/// exception and the completion state.
		/// </summary>
		private sealed class ThreadMethodEntry : IAsyncResult
		{
			internal ThreadMethodEntry( Delegate method, object[] arguments, bool synchronous,
				ExecutionContext executionContext )
			{
				m_invokeSyncObject = new object();
				m_method = method;
				m_args = arguments;
				m_exception = null;
				m_retVal = null;
				m_synchronous = synchronous;
				m_isCompleted = false;
				m_resetEvent = null;
				m_executionContext = executionContext;
			}

			#region IAsyncResult properties

			public bool IsCompleted
			{
				get
				{
					lock( m_invokeSyncObject )
					{
						return m_isCompleted;
					}
				}
			}

			/// <summary>
			/// Created lazily with double-checked locking. It starts signalled if the entry already
			/// completed, and Complete sets it under the same lock, so no wake-up is lost.
			/// </summary>
			public WaitHandle AsyncWaitHandle
			{
				get
				{
					if( m_resetEvent == null )
					{
						lock( m_invokeSyncObject )
						{
							if( m_resetEvent == null )
							{
								m_resetEvent = new ManualResetEvent( m_isCompleted );
							}
						}
					}
					return m_resetEvent;
				}
			}

			public object AsyncState
			{
				get
				{
					return null;
				}
			}

			public bool CompletedSynchronously
			{
				get
				{
					lock( m_invokeSyncObject )
					{
						// True only for entries queued through Invoke, and only once they have
						// finished.
						return m_isCompleted && m_synchronous;
					}
				}
			}
			#endregion

			internal void Complete()
			{
				lock( m_invokeSyncObject )
				{
					m_isCompleted = true;

					if( m_resetEvent != null )
					{
						m_resetEvent.Set();
					}
				}
			}

			internal readonly Delegate m_method;
			internal readonly object[] m_args;
			internal readonly bool m_synchronous;
			internal readonly ExecutionContext m_executionContext;
			internal SynchronizationContext m_syncContext;
			internal Exception m_exception;
			internal object m_retVal;
			private volatile bool m_isCompleted;
			private ManualResetEvent m_resetEvent;
			private readonly object m_invokeSyncObject;
		}
		#endregion
		#endregion
	}
}
