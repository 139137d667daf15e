/*
 * Supplies one shared periodic tick for emulated tags. When the design mode state turns to
 * Starting, a TimerThread is created with TimerPeriod as both of its arguments, and each of its
 * ticks is raised again as TimerTick; on Stopping the timer is disposed and released. Subscribers
 * obtain the manager through GetService, which answers only for IEmulatorManager. Exceptions
 * thrown by TimerTick subscribers are written to the object-model trace rather than passed back to
 * the timer.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Emulator
{
    /// <summary>
    /// Менеджер эмулятора.
    /// </summary>
    [Serializable]
    internal sealed class EmulatorManager : ProjectItemBoundObject, IEmulatorManager
    {
        private const int TimerPeriod = 100;

        /// <summary>
        /// Null before the first Starting transition and again after Stopping; StopTimer relies on
        /// this to skip disposal when no timer exists.
        /// </summary>
        private TimerThread m_timer;

        //-----------------------------------------------------------------------
        #region Конструкторы

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        public EmulatorManager()
        {
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="info">Данные, необходимые для сериализации объекта.</param>
        /// <param name="context">Контекст сериализации.</param>
        private EmulatorManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, nameof(info));
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Методы

        /// <summary>
        /// Обрабатывает изменение режима проектирования.
        /// </summary>
        /// <param name="state">Состояние.</param>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // The base handler runs first, then the timer follows the new state; states other than
            // Starting and Stopping leave the timer as it is.
            base.OnDesignModeChanging(state);

            if (state == ProjectItemState.Stopping)
            {
                StopTimer();
            }
            else if (state == ProjectItemState.Starting)
            {
                StartTimer();
            }
        }

        /// <summary>
        /// Returns this instance only when asked for IEmulatorManager; every other type yields
        /// null, and the base class is not consulted.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType != typeof(IEmulatorManager))
            {
                return null;
            }

            return this;
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Обработчики событий

        public event EventHandler TimerTick;

        private void StartTimer()
        {
            m_timer = new TimerThread(TimerPeriod, TimerPeriod, "Ralvatix.SCADA.Core.Emulator.EmulatorManager");
            m_timer.Tick += OnTick;
            m_timer.Start();
        }

        private void StopTimer()
        {
            // The null check makes a Stopping transition without an earlier Starting, or a
            // repeated one, do nothing.
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            try
            {
                // Copying the delegate to a local keeps the null check and the call on the same
                // invocation list, even if a subscriber detaches between them.
                var handler = TimerTick;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with event id 0 and swallowed, so the remaining ticks keep
                // coming.
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        #endregion

        public static readonly Guid Id = new Guid("F719B966-4543-4b97-B4FE-65AA6DA824B9");
    }
}
