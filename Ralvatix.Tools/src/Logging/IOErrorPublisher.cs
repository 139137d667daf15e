using System;
using System.Diagnostics;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Публикация ошибок ввода\вывода.
    /// </summary>
    public static class IOErrorPublisher
    {
        private static readonly object s_sync = new object();
        private static TraceSource s_trace;

        /// <summary>
        /// Событие об ошибке ввода\вывода.
        /// </summary>
        public static event EventHandler<IOErrorEventArgs> ErrorRaised;

        /// <summary>
        /// Класс трассировки ошибок ввода\вывода.
        /// </summary>
        public static TraceSource Trace
        {
            get
            {
                EnsureCreated();

                return s_trace;
            }
        }

        /// <summary>
        /// Генерация ошибки ввода\вывода.
        /// </summary>
        /// <param name="sender">Объект, сгенерировший событие.</param>
        /// <param name="exception">Ошибка ввода\вывода.</param>
        public static void Publish(object sender, Exception exception)
        {
            Constraints.CheckNotNull(exception, "e");

            // Errors coming from a trace listener are not traced again, which would recurse
            // through that listener.
            if (!(sender is TraceListener))
            {
                // A null sender has no type, so "null" is written in its place.
                Trace.TraceData(TraceEventType.Warning, 0, (sender != null ? sender.GetType().ToString() : "null") + ": " + exception);
            }
            // Copying the delegate first avoids a race where the last handler unsubscribes between
            // the check and the call.
            EventHandler<IOErrorEventArgs> handler = ErrorRaised;

            if (handler != null)
            {
                handler(sender, new IOErrorEventArgs(exception));
            }
        }

        /// <summary>
        /// Double-checked creation: the outer test avoids locking on each access, the inner one
        /// prevents two threads from creating two sources.
        /// </summary>
        internal static void EnsureCreated()
        {
            if (s_trace == null)
            {
                lock (s_sync)
                {
                    if (s_trace == null)
                    {
                        s_trace = Log.CreateTrace("IOErrors", SourceLevels.Error);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Параметры события об ошибке ввода\вывода.
    /// </summary>
    public class IOErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="IOErrorEventArgs"/>.
        /// </summary>
        /// <param name="exception">Ошибка ввода\вывода.</param>
        public IOErrorEventArgs(Exception exception)
        {
            Constraints.CheckNotNull(exception, "e");

            m_error = exception;
        }

        /// <summary>
        /// Ошибка ввода\вывода.
        /// </summary>
        public Exception Error
        {
            get
            {
                return m_error;
            }
        }

        private readonly Exception m_error;
    }
}
