/*
 * Keeps a table of schedules keyed by Guid and raises their subscribed EventHandler callbacks once
 * each schedule's next UTC fire time has passed. Initialize fills the table, and Start arms a
 * System.Threading.Timer that calls TimerElapsed every 100 ms. Each tick fires the due entries and
 * drops entries whose next fire time is null. ScheduleInfo works out first and next launch dates
 * for once, daily, weekly, monthly and yearly schedules, each with one run or repeated runs per
 * day. Stop leaves _isRunning set, so Start and Initialize keep throwing until Clear resets it.
 */
namespace Ralvatix.Tools.ScheduleManaging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;

    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Resources;

    #region ScheduleManager Class

    /// <summary> Background schedule processing</summary>		
    public class ScheduleProcessor : IDisposable
    {

        /// <summary>Конструктор</summary>
        public ScheduleProcessor()
        {
            // The single-argument Timer constructor creates the timer with infinite due time and
            // period, so nothing runs until Start calls Change.
            _timer = new Timer(TimerElapsed);
        }

        /// <summary> Задержка выполнения таймера; локальный таймер не входит в фазу выполнения
        /// раньше ScheduleDealy миллисекунд после окончания предыдущего</summary>
        private const int ScheduleDelay = 100;

        /// <summary> Задержка для работающего обработчика таймера. Если обработчик выполняется в этот
        /// момент, то обработка текущего события откладывается.</summary>
        private const int ScheduleWait = 90;

        /// <summary> Schedules table</summary>
        private Dictionary<Guid, ScheduleInfo> _schedulesTable;

        /// <summary> Признак того, что процесс чека запущен</summary>
        private bool _isRunning;

        /// <summary> Таймер проверки расписаний</summary>
        private readonly Timer _timer;

        /// <summary> Синхронизирующий объект для метода TimerElapsed() </summary>
        private readonly object _timerElapsedMutex = new object();

        /// <summary> Синхронизирующий объект для _schedulesTable </summary>
        private readonly object _schedulesTableMutex = new object();
        // Не ConcurrentDictionary, потому что мы кидает исключение, если уже есть ключ для этого элемента

        #region Public Methods and Properties

        /// <summary>Признак того, что процесс проверки расписаний запущен</summary>
        public bool IsRunning { get { return _isRunning; } }

        #region Initialize()

        /// <summary> Scanning database</summary>
        public void Initialize(IList<KeyValuePair<Guid, Schedule>> items)
        {
            // Initialize is refused between Start and Clear. Stop alone does not clear the flag.
            if (_isRunning)
            {
                throw new InvalidOperationException(Strings.AlreadyRunning);
            }

            // Any previous table is replaced wholesale. Items with a duplicate key make
            // Dictionary.Add throw ArgumentException, and the partly filled table stays assigned.
            _schedulesTable = new Dictionary<Guid, ScheduleInfo>(items.Count);

            foreach (var scheduleItem in items)
            {
                // The ScheduleInfo constructor computes the first fire time at once. A schedule
                // with no future run gets null and is removed on the first tick.
                _schedulesTable.Add(scheduleItem.Key, new ScheduleInfo(scheduleItem.Value));
            }
        }
        #endregion

        #region Start/Stop

        /// <summary> Start processing</summary>
        public void Start()
        {
            if (_isRunning)
            {
                throw new InvalidOperationException(Strings.AlreadyRunning);
            }

            // A due time of 0 runs the first tick at once, and later ticks follow every
            // ScheduleDelay ms. The flag is set only after the timer is armed.
            _timer.Change(0, ScheduleDelay);
            _isRunning = true;
        }

        /// <summary> Stop processing</summary>
        public void Stop()
        {
            // Both arguments equal Timeout.Infinite, which disables the timer. The table and
            // _isRunning are left as they are, and a tick already in progress finishes its work.
            _timer.Change(-1, -1);
        }
        #endregion

        #region Clear()

        /// <summary> Clear cached schedules</summary>
        public void Clear()
        {
            // The flag is cleared first. The locks are then taken in the same order TimerElapsed
            // uses (timer mutex, then table mutex), so Clear waits for a running tick to finish
            // instead of deadlocking with it.
            _isRunning = false;

            lock (_timerElapsedMutex)
            {
                lock (_schedulesTableMutex)
                {
                    if (_schedulesTable != null)
                    {
                        _schedulesTable.Clear();
                    }

                    // After this, each tick returns at its first null check, and Advise returns
                    // false.
                    _schedulesTable = null;
                }
            }
        }
        #endregion

        #region Advise, Unadvise

        /// <summary> Register for progress ticks</summary>
        public bool Advise(Guid scheduleId, EventHandler callbackDelegate)
        {
            // Taking the table lock keeps the dictionary from being removed from, or set to null
            // by Clear, during the lookup.
            lock (_schedulesTableMutex)
            {
                // False tells the caller that nothing was subscribed: either the table does not
                // exist yet or the id is unknown.
                if (_schedulesTable == null || !_schedulesTable.ContainsKey(scheduleId))
                {
                    return false;
                }

                // The handler is added under the ScheduleInfo's own delegate lock, which nests
                // inside the table lock here.
                _schedulesTable[scheduleId].Advise(callbackDelegate);
            }

            return true;
        }

        /// <summary> Unregister from progress ticks</summary>
        public void Unadvise(Guid scheduleId, EventHandler callbackDelegate)
        {
            lock (_schedulesTableMutex)
            {
                // Unknown ids and a missing table are ignored silently.
                if (_schedulesTable == null || !_schedulesTable.ContainsKey(scheduleId))
                {
                    return;
                }

                _schedulesTable[scheduleId].Unadvise(callbackDelegate);
            }
        }
        #endregion

        #region Dispose()

        /// <summary> Release the timer</summary>
        public void Dispose()
        {
            // Only the timer is released. The table and any subscribed handlers stay until Clear
            // is called.
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }
        #endregion
        #endregion

        #region Timer based processing

        /// <summary> Timer callback. Called from separate system thread every 100ms</summary>
        /// <remarks> Локальный таймер не входит в фазу выполнения раньше ScheduleDealy миллисекунд
        /// после окончания предыдущего; Если обработчик выполняется в данный  момент, то
        /// обработка данного события откладывается</remarks>
        private void TimerElapsed(object state)
        {
            // Unlocked early exit for ticks that arrive before Initialize or after Clear. This
            // avoids waiting on the mutex.
            if (_schedulesTable == null)
            {
                return;
            }

            // Only one tick at a time gets past this point. A tick that waits more than
            // ScheduleWait ms gives up.
            if (Monitor.TryEnter(_timerElapsedMutex, ScheduleWait))
            {
                try
                {
                    // A tick that passed the check above while Stop and Clear ran takes the mutex
                    // after Clear has released it: the table is gone and the tick ends here.
                    if (_schedulesTable == null)
                    {
                        return;
                    }

                    HostConfiguration.Instance.ApplyLanguageToThread();

                    // Removals are collected first and applied after the loop, because a
                    // Dictionary cannot be modified while it is being enumerated.
                    List<Guid> removeScheduleIds = new List<Guid>(_schedulesTable.Count);

                    // The dictionary is walked under the timer mutex only. Advise and Unadvise
                    // change the ScheduleInfo delegates, not the dictionary, so they do not touch
                    // the entry set.
                    foreach (var pair in _schedulesTable)
                    {
                        // A null next fire time means the schedule has no further runs, so the
                        // entry is scheduled for removal and not fired.
                        if (pair.Value.NextFireTime == null)
                        {
                            removeScheduleIds.Add(pair.Key);
                            continue;
                        }

                        // NextFireTime is in UTC, so it is compared with UtcNow. Fire moves it
                        // forward, so a due entry fires once per tick. If the new time is still in
                        // the past, the entry fires again on the next tick.
                        if (pair.Value.NextFireTime.Value < DateTime.UtcNow)
                        {
                            pair.Value.Fire();   // Schedule start
                        }
                    }

                    // Removal takes the table lock so that Advise and Unadvise never see the
                    // dictionary while it is changing.
                    lock (_schedulesTableMutex)
                    {
                        foreach (var scheduleId in removeScheduleIds)
                        {
                            _schedulesTable.Remove(scheduleId);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(_timerElapsedMutex);
                }
            }
        }
        #endregion

        /// <summary> Class represent informational part of each schedule</summary>
        private class ScheduleInfo
        {
            /// <summary>Ctor</summary>
            public ScheduleInfo(Schedule schedule)
            {
                // The schedule settings are stored before Start reads them to compute _startTime
                // and the first fire time.
                _schedule = schedule;
                Start();
            }

            /// <summary>Add handler to invoke.</summary>
            /// <param name="handler"></param>
            public void Advise(EventHandler handler)
            {
                // The delegate lock serialises subscription changes with Fire, which reads and
                // trims the invocation list under the same lock.
                lock (_delegateSyncObject)
                {
                    _callbackDelegate += handler;
                }
            }

            /// <summary>Remove handler from invoking</summary>
            /// <param name="handler"></param>
            public void Unadvise(EventHandler handler)
            {
                lock (_delegateSyncObject)
                {
                    _callbackDelegate -= handler;
                }
            }

            /// <summary>Один ScheduleInfo (одна задача) может вызвать несколько методов событий за раз (обратывается каждый подписанный метод)</summary>
            public void Fire()
            {
                // Each task could raise a few event methods. We process each subscribed method.                
                
                lock (_delegateSyncObject) // single task syncronization
                {
                    // A null delegate means nobody is subscribed. The next fire time is still
                    // advanced below.
                    if (_callbackDelegate != null)
                    {
                        // Each subscribed handler is started separately, so one slow handler does
                        // not delay the others beyond the shared semaphore limit.
                        Delegate[] dels = _callbackDelegate.GetInvocationList();

                        foreach (EventHandler del in dels)
                        {
                            // This blocks the timer thread until one of the process-wide handler
                            // slots is free. The delegate lock is held meanwhile, so Advise or
                            // Unadvise on this schedule also waits.
                            s_handlersSemaphore.WaitOne(); // global syncronization

                            try
                            {
                                // The handler runs asynchronously with this ScheduleInfo as
                                // sender. The handler itself is passed as AsyncState so that
                                // OnDelegateInvokeEnd can call EndInvoke on it and release the
                                // slot.
                                del.BeginInvoke(this, null, OnDelegateInvokeEnd, del);
                            }
                            catch (Exception ex)
                            {
                                Log
                                    .System
                                    .TraceData(TraceEventType.Error, 0, ex);

                                // Only a failure to start the call lands here. An exception thrown
                                // by the handler itself comes out of EndInvoke in the callback.
                                // The slot taken just above is released on this path.
                                s_handlersSemaphore.Release();
                                // A handler whose call could not be started is unsubscribed, so it
                                // is not tried again on later fires.
                                _callbackDelegate -= del;
                            }
                        }
                    }
                }

                // The next fire time is always advanced from the current _nextLaunchDateTime,
                // whether or not any handler ran. A once-only schedule gets null here and is
                // removed on the next tick.
                _nextLaunchDateTime = GetNextLaunchDateTime();
            }

            /// <summary> Next time in UTC to fire the schedule</summary>
            /// <remarks>Remember that time always is UTC</remarks>
            public DateTime? NextFireTime
            {
                // A UTC value, or null when the schedule has no more runs. TimerElapsed uses null
                // to remove the entry.
                get { return _nextLaunchDateTime; }
            }

            /// <summary> Maximum handlers count to process simultaneously</summary>
            private const int MaxHandlerCount = 64;

            /// <summary> Minimum handlers count to process simultaneously</summary>
            private const int MinHandlerCount = 8;

            /// <summary> Semaphore for all handlers</summary>
            private static readonly Semaphore s_handlersSemaphore;

            /// <summary> Initiate schedule's runtime data</summary>
            private void Start()
            {
                // The order matters: the first-launch calculations read _startTime, so it must be
                // resolved first.
                ResolveStartTime();
                _nextLaunchDateTime = GetFirstLaunchDateTime();
            }

            /// <summary> Static ctor</summary>
            static ScheduleInfo()
            {
                int handlerCount;

                try
                {
                    // The slot count is twice the processor count, kept between 8 and 64. For
                    // example, 2 cores give 4, which is raised to 8; 12 cores give 24; 40 cores
                    // give 80, which is capped at 64.
                    handlerCount = Math.Min(
                        MaxHandlerCount, Math.Max(MinHandlerCount, Environment.ProcessorCount * 2));
                }
                catch (Exception ex)
                {
                    Log
                        .System
                        .TraceData(TraceEventType.Error, 0, ex);

                    // If the count cannot be computed, the lower bound is used so that the
                    // semaphore still exists.
                    handlerCount = MinHandlerCount;
                }

                // One semaphore is shared by every ScheduleInfo. It starts with all slots free and
                // limits how many handlers run at once across all schedules.
                s_handlersSemaphore = new Semaphore(handlerCount, handlerCount);
            }

            /// <summary> Callback delegates to advise</summary>
            private EventHandler _callbackDelegate;
            /// <summary>
            /// Guards _callbackDelegate in Advise, Unadvise and Fire.
            /// </summary>
            private readonly object _delegateSyncObject = new object();

            /// <summary> Handle result of EventHandler.BeginInvoke()</summary>
            private static void OnDelegateInvokeEnd(IAsyncResult res)
            {
                try
                {
                    EventHandler del = (EventHandler)res.AsyncState;
                    // EndInvoke completes the call and rethrows anything the handler threw. That
                    // exception is not caught here.
                    del.EndInvoke(res);
                }
                finally
                {
                    // Every successful BeginInvoke takes one slot in Fire, and this finally gives
                    // it back even when the handler failed.
                    s_handlersSemaphore.Release(); // Release semaphore always
                }
            }

            #region Get start time

            /// <summary> Время начала отсчета для отсчета следующих повторений</summary>
            private DateTime _startTime;

            /// <summary>
            /// Set once by the constructor and only read afterwards. All schedule settings come
            /// from it.
            /// </summary>
            private readonly Schedule _schedule;

            /// <summary> When task invoked time has come it return date of the next calculated launch </summary>
            private DateTime? _nextLaunchDateTime;

            /// <summary> Determine start date of the schedule. For recurring schedules date is resolved
            /// and includes in the schedule's period. For only-once schedule date is current datetime.</summary>
            private void ResolveStartTime()
            {
                // Start time is the local time now. Only recurring schedules with
                // UseDurationOption start counting from PeriodStartDate.
                _startTime = DateTime.Now;

                if (_schedule.ScheduleType == ScheduleType.Recurring)
                {
                    if (_schedule.UseDurationOption)
                    {
                        _startTime = _schedule.PeriodStartDate;
                    }
                }
            }
            #endregion

            #region First launch datetime

            /// <summary> Refresh NextOccurence property of the scheduleInfo</summary>
            private DateTime? GetFirstLaunchDateTime()
            {
                // Null is returned when the schedule has no future run.
                DateTime? result = null;

                switch (_schedule.ScheduleType)
                {
                    case ScheduleType.Once:
                        // A one-time run whose moment has already passed gets no fire time at all.
                        if (_schedule.OneTimeJobDateTime > DateTime.Now)    // Я не вижу одноразовых запусков в прошлом!
                        {
                            result = _schedule.OneTimeJobDateTime;
                        }

                        break;
                    case ScheduleType.Recurring:
                        
                        // The first day on or after today that fits the recurrence, or null when
                        // none is left within the period.
                        result = GetFirstLaunchDay();

                        if (result == null)
                        {
                            return null;
                        }
                                                                       
                        // Asks whether that day still has a launch time left. Only today can run
                        // out of times, since later days have already passed the time checks.
                        TimeSpan? launchTime = GetFirstLaunchTime(result.Value);

                        // если сегодня не осталось эвентов, выбираем след. день
                        while (launchTime == null)
                        {
                            // Today has no time left, so the next recurrence day is tried. Null
                            // there means the period has ended.
                            result = GetNextLaunchDay(result.Value);
                            if (result == null)
                            {
                                return null;
                            }
                            launchTime = GetFirstLaunchTime(result.Value);
                        }

                        // The result is the local date plus the local time of day.
                        result = result + launchTime;
                        
                        break;
                }

                if (result == null)
                {
                    return null;
                }

                // The local value is converted to UTC. A OneTimeJobDateTime whose Kind is Utc
                // comes back unchanged.
                return result.Value.ToUniversalTime();
            }

            /// <summary> Get result first schedule launch Date and Time</summary>
            private DateTime? GetFirstLaunchDay()
            {
                // DateTime.MinValue serves as the "no launch day" marker for the per-type helpers.
                DateTime resultDt = DateTime.MinValue;

                if (_schedule.UseDurationOption)
                {
                    if (_schedule.PeriodEndDate != null)
                    {
                        // A period that ended before today has no days left. Only the date parts
                        // are compared here.
                        if (_schedule.PeriodEndDate.Value.Date < DateTime.Today)
                        {
                            return null;  // Период выполнения прошел
                        }
                    }
                }

                switch (_schedule.RecurringJobType)
                {
                    case RecurringJobType.Daily:
                        resultDt = GetFirstLaunchDateForDailyRecurring();
                        break;

                    case RecurringJobType.Weekly:
                        resultDt = GetFirstLaunchDateForWeeklyRecurring();
                        break;

                    case RecurringJobType.Monthly:
                        resultDt = GetFirstLaunchDateForMonthlyRecurring();
                        break;

                    case RecurringJobType.Yearly:
                        resultDt = GetFirstLaunchDateForYearlyRecurring();
                        break;
                }

                // An unknown recurring type, or a helper that found no day, leaves the marker in
                // place.
                if (resultDt == DateTime.MinValue)
                {
                    return null;  // По расписанию запускать не надо
                }

                // Check if resulting date is larger then End Period date
                if (_schedule.UseDurationOption)
                {
                    if (_schedule.PeriodEndDate != null)
                    {
                        // The first candidate day lies after the period end, so the schedule never
                        // runs.
                        if (_schedule.PeriodEndDate < resultDt)
                        {
                            return null; // First result lies for the end of the scheduled events
                        }
                    }
                }

                return resultDt;
            }

            /// <summary>
            /// Вычисляет дату первого запуска заданного ежегодного расписания
            /// </summary>
            private DateTime GetFirstLaunchDateForYearlyRecurring()
            {
                DateTime resultDt = _startTime.Date;

                // s is the interval in years.
                var s = _schedule.YearlyRecurringYearsCount;

                // For s > 1, the first candidate year is s-1 years after the start year. With
                // start year Y and s = 3, the candidates are Y+2, then Y+5, then Y+8.
                if (s > 1)
                {
                    resultDt = resultDt.AddYears(s - 1);
                }

                // first_done is true only before the first pass, so the first candidate year is
                // used without adding s.
                bool first_done = true;
                bool accept = true;

                do
                {
                    if (!first_done)
                    {
                        resultDt = resultDt.AddYears(s);
                    }

                    switch (_schedule.YearlyRecurringSubtype)
                    {
                        case MonthlyRecurringSubtype.DayOfMonthBasis: // "2-го января каждого года"
                            // A year whose month lacks the day, for example 29 February in a
                            // non-leap year, is skipped.
                            accept = _schedule.YearlyRecurringDayOfMonth <= DateTime.DaysInMonth(
                                resultDt.Year, _schedule.YearlyRecurringMonthOrdNum);
                            if (accept)
                            {
                                resultDt = new DateTime(
                                    resultDt.Year, _schedule.YearlyRecurringMonthOrdNum, _schedule.YearlyRecurringDayOfMonth);
                            }
                            break;
                        case MonthlyRecurringSubtype.WeekdayBasis:    // "Первый понедельник июня каждого года"
                            // On the weekday basis every year has a match, so accept keeps its
                            // initial true value.
                            resultDt = GetDayOfWeekInMonthByOrdinal(
                                new DateTime(resultDt.Year, _schedule.YearlyRecurringMonthOrdNum, 1), 
                                _schedule.YearlyRecurringWeekday, 
                                _schedule.YearlyRecurringWeekdayOrdNum);
                            break;
                    }

                    // The loop repeats while the day does not exist in the year or the date is
                    // before today.
                    first_done = false;
                }
                while (!accept || resultDt < DateTime.Today);

                return resultDt;
            }

            /// <summary>
            /// Вычисляет дату первого запуска заданного ежемесячного расписания
            /// </summary>
            private DateTime GetFirstLaunchDateForMonthlyRecurring()
            {
                // An unknown subtype returns MinValue, which GetFirstLaunchDay turns into null.
                DateTime resultDt = DateTime.MinValue;

                switch (_schedule.MonthlyRecurringSubtype)
                {
                    case MonthlyRecurringSubtype.DayOfMonthBasis:
                        resultDt = GetFirstLaunchDateForMonthlyRecurringDayOfMonthBasis();
                        break;

                    case MonthlyRecurringSubtype.WeekdayBasis:
                        resultDt = GetFirstLaunchDateForMonthlyRecurringDayOfWeekBasis();
                        break;
                }

                return resultDt;
            }

            private DateTime GetFirstLaunchDateForMonthlyRecurringDayOfWeekBasis()
            {
                DateTime resultDt = _startTime.Date;

                // k is the interval in months.
                var k = _schedule.MonthlyRecurring_WD_MonthOrdNum;

                // For k > 1, the first candidate month is k-1 months after the start month: the
                // first of the next month plus k-2 months. With start month M and k = 3, the first
                // candidate is in month M+2.
                if (k > 1)
                {
                    resultDt = GetFirstDayOfNextMonth(resultDt);
                    resultDt = resultDt.AddMonths(k - 2);
                }

                // Picks the configured weekday occurrence within the candidate's month.
                resultDt = GetDayOfWeekInMonthByOrdinal(
                    resultDt, _schedule.WeekdayInMonth, _schedule.OrdinalWeekdayOfMonth);
                // Until the date is today or later, the search jumps k months ahead: the first of
                // the next month plus k-1 months.
                while (resultDt < DateTime.Today)
                {
                    resultDt = GetFirstDayOfNextMonth(resultDt);
                    resultDt = resultDt.AddMonths(k - 1);
                    resultDt = GetDayOfWeekInMonthByOrdinal(resultDt,
                                                _schedule.WeekdayInMonth,
                                                _schedule.OrdinalWeekdayOfMonth);
                }

                return resultDt;
            }

            /// <summary>
            ///  Return DateTime with needed day/week/ordinal number in the month 
            /// </summary>
            private static DateTime GetDayOfWeekInMonthByOrdinal(DateTime date, 
                DayOfWeek dayOfWeek, OrdinalNumber ordinal)
            {
                // For ordinals other than Last, the enum's numeric value counts whole weeks after
                // the first matching weekday. Value 0 gives the first occurrence, and value 2
                // gives the date 14 days after it.
                if (ordinal != OrdinalNumber.Last)
                {
                    date = GetFirstDayOfWeek(date, dayOfWeek);
                    date = date.AddDays((int)ordinal * 7);
                }
                else
                {
                    // For Last, the search starts on the last day of the month and walks back. If
                    // the month ends on a Wednesday and Monday is asked for, it steps back two
                    // days.
                    date = GetFirstDayOfNextMonth(date).AddDays(-1);

                    while (date.DayOfWeek != dayOfWeek)
                    {
                        date = date.AddDays(-1);
                    }
                }

                return date;
            }

            /// <summary>
            /// Return DateTime with first day of the given week in the month
            /// </summary>
            private static DateTime GetFirstDayOfWeek(DateTime date, DayOfWeek dayOfWeek)
            {
                // Only the year and month of date are used. The search always starts from day 1
                // and moves forward to the first matching weekday.
                var result = new DateTime(date.Year, date.Month, 1);

                while(result.DayOfWeek != dayOfWeek)
                {
                    result = result.AddDays(1);
                }

                return result;
            }

            private DateTime GetFirstLaunchDateForMonthlyRecurringDayOfMonthBasis()
            {
                DateTime currentDate = _startTime.Date;

                // k is the month interval. The month offset for k > 1 works as in the
                // weekday-basis method.
                var k = _schedule.MonthlyRecurring_DM_MonthOrdNum;

                bool accept = false; // Do we have day to launch

                if (k > 1)
                {
                    currentDate = GetFirstDayOfNextMonth(currentDate);
                    currentDate = currentDate.AddMonths(k - 2);
                }

                // The day must exist in the month. Day 31 in a 30-day month leaves accept false,
                // and the loop moves on by k months.
                if (_schedule.MonthlyRecurringDayOfMonth <= DateTime.DaysInMonth(currentDate.Year, currentDate.Month))
                {
                    currentDate = new DateTime(
                        currentDate.Year, currentDate.Month, _schedule.MonthlyRecurringDayOfMonth);
                    accept = true;
                }

                while (!accept || currentDate < DateTime.Today)
                {
                    currentDate = GetFirstDayOfNextMonth(currentDate);
                    // This moves exactly k months from the current candidate month. With k = 1,
                    // day 31 skips every shorter month.
                    currentDate = currentDate.AddMonths(k - 1);
                    if (_schedule.MonthlyRecurringDayOfMonth <= DateTime.DaysInMonth(currentDate.Year, currentDate.Month))
                    {
                        currentDate = new DateTime(
                            currentDate.Year, currentDate.Month, _schedule.MonthlyRecurringDayOfMonth);
                        accept = true;
                    }
                    else accept = false;
                }

                return currentDate;
            }
            /// <summary>
            /// Return DateTime with first day of next month
            /// </summary>
            private static DateTime GetFirstDayOfNextMonth(DateTime date)
            {
                // посчитаем месяц данной даты
                do
                {
                    // Steps forward at least one day, so day 1 of a month also yields day 1 of the
                    // following month. The time of day is kept.
                    date = date.AddDays(1);
                }
                while (date.Day != 1);
                // текущая date.Day==1 -> и месяц следующий
                return date;
            }

            private DateTime GetFirstLaunchDateForDailyRecurring()
            {
                DateTime currentDate;

                // The first run is k-1 days after the start date. After that, runs come every k
                // days until one is not before today. With start day D and k = 3, the runs are
                // D+2, D+5, D+8 and so on.
                int k = _schedule.DailyRecurringDaysCount;

                // первый запуск, если открытие расписания незапущенной задачи
                currentDate = _startTime.Date.AddDays(k-1);
                // а если уже был запуск, старт < сегодня
                while (currentDate < DateTime.Today)
                {
                    currentDate = currentDate.Date.AddDays(k);
                }

                return currentDate;
            }

            /// <summary>
            /// Вычисляет дату первого запуска заданного еженедельного расписания.
            /// </summary>
            private DateTime GetFirstLaunchDateForWeeklyRecurring()
            {
                DateTime resultDt = _startTime.Date;

                // k is the interval in weeks. Weeks run from Monday to Sunday.
                var k = _schedule.WeeklyRecurringWeeksCount;

                // For k > 1, the first candidate week is k-1 weeks after the start's week: the
                // next Monday plus k-2 weeks.
                if (k > 1)
                {
                    resultDt = GetNextMonday(resultDt);
                    resultDt = resultDt.AddDays((k - 2) * 7);
                }

                // Finds the first selected weekday on or after the candidate date, still within
                // the same week.
                DateTime? next = GetFirstInThisWeek(resultDt);
                if (next == null)
                {
                    // No selected day remains this week, so the search moves k weeks on. If that
                    // week has none either, no weekday is selected at all.
                    next = GetFirstInThisWeek(GetNextMonday(resultDt).AddDays((k - 1) * 7));
                    if (next == null) { return DateTime.MinValue; }
                }
                resultDt = next.Value;

                // Catches up to today. It steps to the next selected day in the week, or to the
                // first selected day k weeks later.
                while (resultDt < DateTime.Today)
                {
                    next = GetNextInThisWeek(resultDt);
                    if (next == null)
                    {
                        resultDt = GetNextMonday(resultDt);
                        resultDt = resultDt.AddDays((k - 1) * 7);
                        var dateTime = GetFirstInThisWeek(resultDt);
                        // A week with no selected day ends the search with the MinValue marker.
                        resultDt = dateTime ?? DateTime.MinValue;
                        if (resultDt == DateTime.MinValue)
                        {
                            return resultDt;
                        }
                    }
                    else
                    {
                        resultDt = next.Value;
                    }
                }

                return resultDt;
            }

            /// <summary>
            /// Опредеяет дату ближайшего понедельника
            /// </summary>
            private static DateTime GetNextMonday(DateTime value)
            {
                // Always moves forward at least one day, so a Monday input yields the Monday of
                // the following week.
                do
                {
                    value = value.AddDays(1);
                }
                while (value.DayOfWeek != DayOfWeek.Monday);

                return value;
            }

            /// <summary>
            /// Опредеяет дату следующего включенного в расписание дня (валидация идет по дню
            /// недели в переданной дате)
            /// </summary>
            /// <returns><b>System.DateTime</b> value - либо подходящая дата, либо null, если
            /// больше нет ни одного дня данной недели, включенного в расписание</returns>
            private DateTime? GetNextInThisWeek(DateTime value)
            {
                // Searches strictly after value and stops at Sunday, the end of the week. For
                // example, from a Friday with only Tuesday selected, it checks Saturday and Sunday
                // and returns null.
                Weekdays dt;

                do
                {
                    if (value.DayOfWeek == DayOfWeek.Sunday)
                    {
                        return null;
                    }

                    value = value.AddDays(1);
                    dt = DayOfWeekToWeekdays(value.DayOfWeek);
                }
                while ((dt & _schedule.WeeklyRecurringWeekdays) != dt);

                return value;
            }

            /// <summary>
            /// Определяет дату первого включенного в расписание запуска (проверка идет по дню
            /// недели, в который попадает переданная дата)
            /// </summary>
            private DateTime? GetFirstInThisWeek(DateTime date)
            {
                // Unlike GetNextInThisWeek, the given date itself counts, so a selected Sunday is
                // returned before the Sunday check is reached.
                Weekdays dt = DayOfWeekToWeekdays(date.DayOfWeek);

                while ((dt & _schedule.WeeklyRecurringWeekdays) != dt)
                {
                    if (date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        return null;
                    }

                    date = date.AddDays(1);
                    dt = DayOfWeekToWeekdays(date.DayOfWeek);
                }

                return date;
            }
            #endregion

            #region Next start datetime

            /// <summary> Determine next launch datetime (UTC) after the current one</summary>
            private DateTime? GetNextLaunchDateTime()
            {
                // A one-time schedule has no next run, so its entry is removed on the next tick
                // after firing.
                if (_schedule.ScheduleType == ScheduleType.Once)
                {
                    return null;
                }

                // Fire is only reached when NextFireTime has a value, so _nextLaunchDateTime is
                // set. It is a UTC value, and this first looks for a later time on the same day.
                TimeSpan? launchTime = GetNextLaunchTime(_nextLaunchDateTime.Value);

                if (launchTime != null)
                {
                    // A same-day repeat keeps the UTC date of the current fire time plus a UTC
                    // time of day, so no conversion is needed.
                    return _nextLaunchDateTime.Value.Date + launchTime.Value;
                }

                // Day stepping works in local time, so the UTC value is converted back before the
                // next recurrence day is chosen.
                DateTime? nextDay = GetNextLaunchDay(_nextLaunchDateTime.Value.ToLocalTime());

                if (nextDay == null)
                {
                    return null;
                }

                launchTime = GetFirstLaunchTime(nextDay.Value);

                if (launchTime == null)
                {
                    return null;
                }

                DateTime? result = nextDay.Value.Date + launchTime;

                // The local date plus the local time is converted to UTC, matching
                // GetFirstLaunchDateTime.
                return result.Value.ToUniversalTime();
            }

            /// <summary> Determine next schedule execution date</summary>
            private DateTime? GetNextLaunchDay(DateTime currentPoint)
            {
                if (_schedule.ScheduleType == ScheduleType.Once)
                {
                    return null;
                }

                // An unknown recurring type leaves MinValue, and the end-date check below does not
                // turn MinValue into null.
                DateTime result = DateTime.MinValue;

                switch (_schedule.RecurringJobType)
                {
                    case RecurringJobType.Daily:
                        result = GetNextLaunchDateForDailyRecurring(currentPoint);
                        break;

                    case RecurringJobType.Weekly:
                        result = GetNextLaunchDateForWeeklyRecurring(currentPoint);
                        break;

                    case RecurringJobType.Monthly:
                        result = GetNextLaunchDateForMonthlyRecurring(currentPoint);
                        break;

                    case RecurringJobType.Yearly:
                        result = GetNextLaunchDateForYearlyRecurring(currentPoint);
                        break;
                }

                // A next day beyond PeriodEndDate ends the schedule.
                if (_schedule.UseDurationOption)
                {
                    if (_schedule.PeriodEndDate != null)
                    {
                        if (_schedule.PeriodEndDate < result)
                        {
                            return null; // End interval
                        }
                    }
                }

                return result;
            }

            private DateTime GetNextLaunchDateForYearlyRecurring(DateTime currentPoint)
            {

                // s is the year interval. The month is taken from currentPoint, the previous
                // launch, rather than from the settings.
                var s = _schedule.YearlyRecurringYearsCount;
                var currentDate = new DateTime(currentPoint.Year, currentPoint.Month, 1);                        // самое начало месяца

                switch (_schedule.YearlyRecurringSubtype)
                {
                    case MonthlyRecurringSubtype.DayOfMonthBasis:
                        bool accept = false;

                        do
                        {
                            // Adds s years each pass until the month has the configured day. For
                            // example, day 29 in February skips non-leap years.
                            currentDate = currentDate.AddYears(s);
                            var k = DateTime.DaysInMonth(currentDate.Year, currentDate.Month);
                            if (_schedule.YearlyRecurringDayOfMonth <= k) // В заданном месяце есть этот день!
                            {
                                currentDate = new DateTime(
                                    currentDate.Year, currentDate.Month, _schedule.YearlyRecurringDayOfMonth);
                                accept = true;
                            }
                        }
                        while (!accept);
                        break;
                    case MonthlyRecurringSubtype.WeekdayBasis:
                        // Every year has a weekday occurrence, so a single jump of s years is
                        // enough.
                        currentDate = currentDate.AddYears(s);
                        currentDate = GetDayOfWeekInMonthByOrdinal(
                            currentDate,
                            _schedule.YearlyRecurringWeekday,
                            _schedule.YearlyRecurringWeekdayOrdNum);
                        break;
                }

                return currentDate;
            }

            private DateTime GetNextLaunchDateForMonthlyRecurring(DateTime curPoint)
            {
                switch (_schedule.MonthlyRecurringSubtype)
                {
                    case MonthlyRecurringSubtype.DayOfMonthBasis:
                        return GetNextLaunchDateForMonthlyRecurringDayOfMonthBasis(curPoint);
                        
                    case MonthlyRecurringSubtype.WeekdayBasis:
                        return GetNextLaunchDateForMonthlyRecurringDayOfWeekBasis(curPoint);

                    // An unknown subtype returns the MinValue marker.
                    default:
                        return DateTime.MinValue; 
                }
            }

            private DateTime GetNextLaunchDateForMonthlyRecurringDayOfWeekBasis(DateTime curPoint)
            {
                var k = _schedule.MonthlyRecurring_WD_MonthOrdNum;

                // Moves exactly k months: the first of the next month plus k-1 months. Then it
                // takes the configured weekday occurrence in that month.
                curPoint = GetFirstDayOfNextMonth(curPoint.Date);
                curPoint = curPoint.AddMonths(k - 1); 
                curPoint = GetDayOfWeekInMonthByOrdinal(curPoint,
                               _schedule.WeekdayInMonth,
                               _schedule.OrdinalWeekdayOfMonth
                               );
                              
                return curPoint;
            }

            private DateTime GetNextLaunchDateForMonthlyRecurringDayOfMonthBasis (DateTime curPoint)
            {
                var k = _schedule.MonthlyRecurring_DM_MonthOrdNum;

                bool accept = false; // Do we have day to launch

                do
                {
                    // Each pass moves k months from the current point. The loop repeats only while
                    // the month lacks the configured day.
                    curPoint = GetFirstDayOfNextMonth(curPoint.Date);
                    curPoint = curPoint.AddMonths(k - 1);               // дата следующего запуска

                    if (_schedule.MonthlyRecurringDayOfMonth <= DateTime.DaysInMonth(curPoint.Year, curPoint.Month))
                    {
                        curPoint = new DateTime(
                            curPoint.Year, curPoint.Month, _schedule.MonthlyRecurringDayOfMonth);
                        accept = true;                                  // В заданном месяце есть этот день!
                    }
                }
                while (!accept);

                return curPoint;
            }
            
            private DateTime GetNextLaunchDateForWeeklyRecurring(DateTime curPoint)
            {
                // The time of day is dropped. Weekday stepping then works on local dates.
                DateTime resultDt = curPoint.Date;

                var k = _schedule.WeeklyRecurringWeeksCount;

                // The next selected day later in the same week comes first. Otherwise the search
                // moves to the week k weeks ahead.
                var next = GetNextInThisWeek(resultDt);
                if (next == null)
                {
                    resultDt = GetNextMonday(resultDt);
                    resultDt = resultDt.AddDays((k - 1) * 7);
                    var dateTime = GetFirstInThisWeek(resultDt);
                    // A week with no selected day yields MinValue, which GetNextLaunchDay returns
                    // as is unless an end date cuts it off.
                    resultDt = dateTime ?? DateTime.MinValue;
                }
                else
                {
                    resultDt = next.Value;
                }
                
                return resultDt;
            }

            private DateTime GetNextLaunchDateForDailyRecurring(DateTime currentPoint)
            {
                // k is the interval in days.
                var k = _schedule.DailyRecurringDaysCount;

                DateTime result = currentPoint.Date;

                do
                {
                    // Adds k days at least once, then repeats until the day is not before today.
                    // This skips runs missed while the processor was not firing.
                    result = result.Date.AddDays(k);
                }
                while (result < DateTime.Today);

                return result;
            }
            #endregion

            #region Support

            private static Weekdays DayOfWeekToWeekdays(DayOfWeek dayOfWeek)
            {
                // Maps DayOfWeek to the Weekdays flags that WeeklyRecurringWeekdays is tested
                // against. Any value outside the seven days throws.
                switch (dayOfWeek)
                {
                    case DayOfWeek.Monday: 
                        return Weekdays.Monday;
                    case DayOfWeek.Tuesday:
                        return Weekdays.Tuesday;
                    case DayOfWeek.Wednesday:
                        return Weekdays.Wednesday;
                    case DayOfWeek.Thursday:
                        return Weekdays.Thursday;
                    case DayOfWeek.Friday:
                        return Weekdays.Friday;
                    case DayOfWeek.Saturday:
                        return Weekdays.Saturday;
                    case DayOfWeek.Sunday:
                        return Weekdays.Sunday;
                    default: 
                        throw new ArgumentOutOfRangeException("dayOfWeek", dayOfWeek, "Invalid cast attempted!");
                }
            }
            #endregion

            #region Support methods

            /// <summary> Return next execution time</summary>
            private TimeSpan? GetNextLaunchTime(DateTime date)
            {
                // date is the current UTC fire time. The repeated steps start from its time of
                // day.
                TimeSpan resultTs = date.TimeOfDay;

                switch (_schedule.DailyFrequency)
                {
                    // One run per day has no further time today, so the caller moves on to the
                    // next day.
                    case DailyFrequencyType.Once:
                        return null;

                    case DailyFrequencyType.Repeatedly:
                        // Moves one repeat interval past the current fire time.
                        resultTs = GetNextInstanceWithinDay(resultTs);

                        // date is a UTC date-time, and only its day is compared. The
                        // catch-up to the current time applies to runs of the current UTC day.
                        if (date.Date == DateTime.UtcNow.Date)
                        {
                            // event of today
                            while (resultTs < DateTime.UtcNow.TimeOfDay)
                            {
                                resultTs = GetNextInstanceWithinDay(resultTs);
                            }

                            // Caught up past the end of the window, so there is no more run today.
                            if (!IsInInterval(resultTs, date))
                            {
                                return null;
                            }

                        }

                        if (!IsInInterval(resultTs, date))
                        {
                            return null;
                        }

                        return resultTs;
                    default:
                        // For an unknown frequency, TimeSpan.MinValue is returned as a value
                        // rather than null.
                        return TimeSpan.MinValue;
                }
            }


            /// <summary> Проверяем, попадает ли дата в интервал между началом и концом</summary>
            private bool IsInInterval(TimeSpan curTime, DateTime date)
            {
                // The window is built from today's local start and end times, each converted to
                // UTC. The candidate is date's day plus curTime. With a local offset of +3 and a
                // window of 09:00–18:00 local, the bounds are 06:00–15:00 UTC, and both ends count
                // as inside.
                DateTime endTime = DateTime.Now.Date + _schedule.EndTimeForRepeatedDailyJob;
                endTime = endTime.ToUniversalTime();
                var startTime = DateTime.Now.Date + _schedule.StartTimeForRepeatedDailyJob;
                startTime = startTime.ToUniversalTime();
                DateTime convertedPoint = date.Date + curTime;

                return startTime <= convertedPoint && convertedPoint <= endTime;
            }

            /// <summary> Determine time of an first daily launch at the given date</summary>
            private TimeSpan? GetFirstLaunchTime(DateTime date)
            {
                // TimeSpan.MinValue marks "no time found" and becomes null at the end.
                TimeSpan launchTime = TimeSpan.MinValue;

                switch (_schedule.DailyFrequency)
                {
                    case DailyFrequencyType.Once:
                        launchTime = _schedule.OnceADayExecutionTime;
                        // Only for today can the single run time already be past. date is a local
                        // midnight from the day helpers, so it is compared with DateTime.Today.
                        if (date == DateTime.Today)
                        {
                            // проверить, что елмент еще есть
                            if (launchTime < DateTime.Now.TimeOfDay)
                            {
                                return null;       // эвента на сегодня нет
                            }
                        }
                        break;

                    case DailyFrequencyType.Repeatedly:
                        // With the system start time in use, the later of that time and the window
                        // start is used. If the system start is 10:00 and the window starts at
                        // 08:00, the first run is at 10:00.
                        if (_schedule.UseStartSystemTime)
                        {
                            // Если есть системное время
                            if (_schedule.StartSystemTimeForRepeatedDailyJob >
                                _schedule.StartTimeForRepeatedDailyJob)
                            {
                                // системное после начала интевала?
                                launchTime = _schedule.StartSystemTimeForRepeatedDailyJob;
                            }
                            else
                            {
                                // системное до начала интервала?
                                launchTime = _schedule.StartTimeForRepeatedDailyJob;
                            }
                        }
                        else
                        {
                            // начинаем с начала интервала
                            launchTime = _schedule.StartTimeForRepeatedDailyJob;
                        }

                        // а если уже был запуск, старт < сегодня
                        if (date == DateTime.Today)
                        {
                            // Steps forward by whole repeat intervals until the time is not before
                            // now. With a 08:00 start, a 30-minute step and a current time of
                            // 09:10, this gives 09:30.
                            while (launchTime < DateTime.Now.TimeOfDay)
                            {
                                launchTime = GetNextInstanceWithinDay(launchTime);
                            }

                            // Once the stepped time passes the window end, today has no run left.
                            // The caller then tries the next day.
                            if (launchTime > _schedule.EndTimeForRepeatedDailyJob)
                            {
                                return null;
                            }
                        }

                        break;
                }

                if (launchTime == TimeSpan.MinValue)
                {
                    return null;
                }

                return launchTime;
            }

            /// <summary> Return next instance within day</summary>
            private TimeSpan GetNextInstanceWithinDay(TimeSpan currInstance)
            {
                // k is the repeat count in the configured unit.
                var k = _schedule.UnitsCountRepeatedDailyJob;

                // An unknown unit returns the time unchanged. The result can exceed 24 hours:
                // 23:00 plus 2 hours gives 1.01:00.
                switch (_schedule.UnitTypeForRepeatedJob)
                {
                    case TimeUnits.Hour:

                        currInstance = currInstance.Add(new TimeSpan(k, 0, 0));
                        break;

                    case TimeUnits.Minute:
                        currInstance = currInstance.Add(new TimeSpan(0, k, 0));
                        break;

                    case TimeUnits.Second:
                        currInstance = currInstance.Add(new TimeSpan(0, 0, k));
                        break;

                    case TimeUnits.Millisecond:
                        currInstance = currInstance.Add(new TimeSpan(0, 0, 0, 0, k));
                        break;
                }

                return currInstance;
            }
            #endregion
        }
    }
    #endregion
}
