/*
 * Tests drive ScheduleProcessor through Initialize, Advise, Start, Stop and Clear, and TimerThread
 * through Tick, Period and Stop. Schedules are registered by Guid in Initialize, and only then can
 * Advise attach a callback to one; Advise answers false for an id never registered and, after
 * running, for a schedule with no run left. Callbacks come from the processor's or timer's own
 * thread, so counters use Interlocked and each wait on a ManualResetEvent has a timeout that fails
 * the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.ScheduleManaging;
using Ralvatix.Tools.Synchronization;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // A one-time or recurring schedule fires its callback at its next time (ScheduleProcessor as the
    // schedule service and alarm notifications run it).
    public class ScheduleTests
    {
        [Fact]
        public void OneTimeScheduleFiresOnce_RepeatedDailyScheduleKeepsFiring()
        {
            Guid once = Guid.NewGuid(), repeated = Guid.NewGuid(), unknown = Guid.NewGuid();
            // Daily with DailyFrequencyType.Repeatedly, 1 and TimeUnits.Second between
            // TimeSpan.Zero and 23:59:59, from today with no end date: the callback is expected
            // about once a second.
            var everySecond = new Schedule(RecurringJobType.Daily, 1, 1, Weekdays.Monday,
                MonthlyRecurringSubtype.DayOfMonthBasis, 1, 1, OrdinalNumber.First, DayOfWeek.Monday, 1,
                1, MonthlyRecurringSubtype.DayOfMonthBasis, 1, OrdinalNumber.First, DayOfWeek.Monday, 1,
                DailyFrequencyType.Repeatedly, TimeSpan.Zero,
                1, TimeUnits.Second, TimeSpan.Zero, new TimeSpan(23, 59, 59), TimeSpan.Zero, false,
                false, DateTime.Now.Date, null);

            int onceFired = 0, repeatedFired = 0;
            // Set by the one-time callback so the test waits for that fire instead of a fixed
            // delay.
            var onceDone = new ManualResetEvent(false);
            using (var processor = new ScheduleProcessor())
            {
                // The one-time schedule is one second from now, so it fires soon after Start.
                processor.Initialize(new List<KeyValuePair<Guid, Schedule>>
                {
                    new KeyValuePair<Guid, Schedule>(once, new Schedule(DateTime.Now.AddSeconds(1))),
                    new KeyValuePair<Guid, Schedule>(repeated, everySecond),
                });
                Assert.True(processor.Advise(once, (sender, e) => { Interlocked.Increment(ref onceFired); onceDone.Set(); }));
                Assert.True(processor.Advise(repeated, (sender, e) => Interlocked.Increment(ref repeatedFired)));
                // This id was never passed to Initialize, so there is no schedule to attach to.
                Assert.False(processor.Advise(unknown, (sender, e) => { }));

                processor.Start();
                Assert.True(processor.IsRunning);
                // Up to 5 s for a fire expected about 1 s after Start.
                Assert.True(onceDone.WaitOne(5000));
                // The one-time schedule gets time to fire again, which the count of 1 then rules
                // out, and the repeating one gets several seconds.
                Thread.Sleep(3500);
                // Stop ends firing before Clear empties the processor and before the counts are
                // read.
                processor.Stop();
                processor.Clear();
            }

            Assert.Equal(1, onceFired);
            // From Start to Stop is about 1 s plus 3.5 s, so about four fires; the range leaves
            // room for timer jitter.
            Assert.InRange(repeatedFired, 2, 6);
        }

        [Fact]
        public void ScheduleWithNoRunLeftIsDropped_LeapDayScheduleWaitsForLeapYear()
        {
            // A daily 00:00 run whose period ends today has no run left today or later; a yearly run on
            // 29 February counted from 2025, a non-leap year, waits for the next leap year.
            Guid endsToday = Guid.NewGuid(), leapDay = Guid.NewGuid();
            // Runs once a day at 00:00, from three days ago to today; today's 00:00 has already
            // passed, so no run is left.
            var lastDay = new Schedule(RecurringJobType.Daily, 1, 1, Weekdays.Monday,
                MonthlyRecurringSubtype.DayOfMonthBasis, 1, 1, OrdinalNumber.First, DayOfWeek.Monday, 1,
                1, MonthlyRecurringSubtype.DayOfMonthBasis, 1, OrdinalNumber.First, DayOfWeek.Monday, 1,
                DailyFrequencyType.Once, TimeSpan.Zero,
                1, TimeUnits.Second, TimeSpan.Zero, new TimeSpan(23, 59, 59), TimeSpan.Zero, false,
                true, DateTime.Today.AddDays(-3), DateTime.Today);
            // Yearly on day 29 of month 2, counted from 1 March 2025; 2026 and 2027 are not leap
            // years, so the next run is 29 February 2028.
            var everyLeapDay = new Schedule(RecurringJobType.Yearly, 1, 1, Weekdays.Monday,
                MonthlyRecurringSubtype.DayOfMonthBasis, 1, 1, OrdinalNumber.First, DayOfWeek.Monday, 1,
                1, MonthlyRecurringSubtype.DayOfMonthBasis, 29, OrdinalNumber.First, DayOfWeek.Monday, 2,
                DailyFrequencyType.Once, TimeSpan.Zero,
                1, TimeUnits.Second, TimeSpan.Zero, new TimeSpan(23, 59, 59), TimeSpan.Zero, false,
                true, new DateTime(2025, 3, 1), null);

            using (var processor = new ScheduleProcessor())
            {
                processor.Initialize(new List<KeyValuePair<Guid, Schedule>>
                {
                    new KeyValuePair<Guid, Schedule>(endsToday, lastDay),
                    new KeyValuePair<Guid, Schedule>(leapDay, everyLeapDay),
                });
                // Half a second lets the processor work out each schedule's next run and drop
                // those without one.
                processor.Start();
                Thread.Sleep(500);
                processor.Stop();

                // After Stop, Advise tells which schedules the processor still holds.
                Assert.False(processor.Advise(endsToday, (sender, e) => { }));
                Assert.True(processor.Advise(leapDay, (sender, e) => { }));
                processor.Clear();
            }
        }

        // The periodic worker timer (TimerThread, as the connectors' read timers run it): a new period is waited in
        // full, and a Tick handler may stop its own timer.
        [Fact]
        public void TimerThreadWaitsAFullPeriodAfterAChange_AndStopsFromItsOwnTick()
        {
            // The timer traces through Log.System, which a program creates at start.
            if (Log.System == null)
                Log.Create();
            int ticks = 0;
            var firstTick = new ManualResetEvent(false);
            // The first tick is expected within 5 s, long before the 60000 period.
            using (var timer = new TimerThread(0, 60000, "PeriodChange"))
            {
                timer.Tick += (s, e) => { Interlocked.Increment(ref ticks); firstTick.Set(); };
                timer.Start();
                Assert.True(firstTick.WaitOne(5000));
                // The period is set to the value it already had: a wait that restarted at once
                // would tick again and make the count 2, while a full 60 s wait leaves it at 1
                // after 500 ms.
                timer.Period = 60000;
                Thread.Sleep(500);
                Assert.Equal(1, ticks);
            }

            var stopped = new ManualResetEvent(false);
            // Not in a using block: Dispose comes only after Stopped has been raised.
            var selfStopping = new TimerThread(0, 10, "StopFromTick");
            selfStopping.Tick += (s, e) => selfStopping.Stop();
            selfStopping.Stopped += (s, e) => stopped.Set();
            selfStopping.Start();
            // If stopping from inside the Tick handler never completes, Stopped is not raised and
            // the 5 s wait fails.
            Assert.True(stopped.WaitOne(5000));
            selfStopping.Dispose();
        }
    }
}
