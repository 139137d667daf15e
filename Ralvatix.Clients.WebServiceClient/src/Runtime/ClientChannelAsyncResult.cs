/*
 * Runs an action asynchronously through the delegate's BeginInvoke and gives the caller its own
 * IAsyncResult wrapper. Begin creates a ClientChannelAsyncResult, which stores the caller's
 * callback and state and then starts the action. When the action finishes, the wrapper calls
 * EndInvoke, traces any exception, and then invokes the caller's callback with itself. The
 * wrapper's completion flag and wait handle come from the inner delegate result.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Ralvatix.Tools;

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
    public class ClientChannelExecutor
    {
        private sealed class ClientChannelAsyncResult : IAsyncResult
        {
            AsyncCallback m_Callback;
            Object m_State;
            SimpleAction m_Action;

            Object[] ToArray(Object[] source)
            {
                int count = source != null ? source.Length : 0; ;
                Object[] clone = new object[count];
                for (int i = 0; i < count; i++)
                {
                    clone[i] = source[i];
                }
                return clone;
            }

            /// <summary>
            /// Completion callback for the inner BeginInvoke. It records the inner result and ends
            /// the call so that any exception from the action surfaces here. The finally block
            /// makes sure the caller's callback still runs when the action threw.
            /// </summary>
            void EndMethodCall(IAsyncResult ar)
            {
                m_AsyncResult = ar;
                try
                {
                    m_Action.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    // Traced, not rethrown: an exception leaving this thread-pool callback would
                    // end the process.
                    Trace.TraceError(ex.ToString());
                }
                finally
                {
                    if (m_Callback != null)
                    {
                        // The caller receives the wrapper, not the inner result, so its AsyncState
                        // is the state that was passed to Begin.
                        m_Callback((IAsyncResult)this);
                    }
                }
            }

            private IAsyncResult m_AsyncResult;


            public void MethodCall(SimpleAction action, AsyncCallback callback, Object state)
            {
                m_Callback = callback;
                m_State = state;
                m_Action = action;
                // The state passed to BeginInvoke is null because the caller's state is already
                // kept in m_State.
                m_AsyncResult = action.BeginInvoke(new AsyncCallback(EndMethodCall), null);
            }


            #region IAsyncResult Члены

            public bool IsCompleted
            {
                // Reports true while m_AsyncResult is still null, that is, before BeginInvoke has
                // returned a result.
                get { return m_AsyncResult == null || m_AsyncResult.IsCompleted; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return m_AsyncResult == null ? null : m_AsyncResult.AsyncWaitHandle; }
            }

            public Object AsyncState
            {
                get { return m_State; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }
            #endregion
        }

        private void WaitForWaitHandle(WaitHandle waitHandle)
        {
            // A null handle returns at once. Otherwise the method waits in one-second slices.
            // During app-domain unload it makes a single 1 ms attempt and then stops waiting
            // either way. After the wait it closes the handle.
            if (waitHandle == null) return; 
            bool isSignaled = false;
            while (!isSignaled)
            {
                if (AppDomain.CurrentDomain.IsFinalizingForUnload())
                {
                    bool signaled = waitHandle.WaitOne(1, false);
                    if (signaled)
                    {
                        break;
                    }
                    break;
                }
                isSignaled = waitHandle.WaitOne(1000, false);
            }
            waitHandle.Close();
        }



        public IAsyncResult Begin(SimpleAction action, AsyncCallback callback, Object state)
        {
            ClientChannelAsyncResult result = new ClientChannelAsyncResult();
            result.MethodCall(action, callback, state);
            return result;
        }


    }
}
