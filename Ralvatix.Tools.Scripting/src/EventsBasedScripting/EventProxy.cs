using System;

using Ralvatix.Tools.Logging;
namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
    /// <summary>
    /// Invokes CLR Event Handlers at Script Engine App Domain.
    /// Implements problem of exceptions transfering between app domains 
    /// </summary>
    public sealed class EventProxy : MarshalByRefObject
    {
        /// <summary>
        /// Caller must ensure that parameter is not null
        /// </summary>
        /// <param name="handler">Event handler to invoke</param>
        public EventProxy(EventHandler handler)
        {
            m_handler = handler;
        }
        /// <summary>
        /// Event handler propagation
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        public void OnEvent(object sender, EventArgs e)
        {
            try
            {
                if (m_handler != null)
                    m_handler(sender, e);
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex, null, false);
            }
        }

        /// <summary>
        /// Delegate event
        /// </summary>
        private readonly EventHandler m_handler;
    }
}
