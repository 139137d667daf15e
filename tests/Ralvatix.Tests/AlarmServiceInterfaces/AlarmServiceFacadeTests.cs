/*
 * Calls AlarmServiceHelper, the screen reaction builders, SeverityEventFilter and the column
 * helpers with no alarm service behind them. Each test makes only static calls or constructs a
 * filter, so the tests share no state.
 */
using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.AlarmServiceInterfaces
{
    // The facades as they stand before 020 installs its helpers: nothing is sent or read, arguments are checked.
    public class AlarmServiceFacadeTests
    {
        [Fact]
        public void EventsAreDroppedWithoutTheAlarmService()
        {
            // The host creates the log before any plug-in runs; the dropped events are traced there.
            if (Log.LogFileFolder == null) Log.Create();
            AlarmServiceHelper.SendSimpleEvent(new object(), "source", 1, 500, "message");
            AlarmServiceHelper.ExportAlarms(new object(), ".", ExportFileFormats.Xls);
            // A read with no service gives an empty collection, not null or an exception.
            Assert.Empty(AlarmServiceHelper.ReadEvents(new object(), DateTime.Now.AddHours(-1), DateTime.Now));
        }

        [Fact]
        public void ObsoleteSendEventChecksItsArgumentsFirst()
        {
#pragma warning disable 618
            // An empty second argument is refused with an ArgumentException or a subclass of it.
            Assert.ThrowsAny<ArgumentException>(() => AlarmServiceHelper.SendEvent(new object(), "", "attribute", 1));
#pragma warning restore 618
        }

        [Fact]
        public void ScreenReactionsRefuseAMissingClientOrAlgorithm()
        {
            Assert.Throws<ArgumentNullException>(() => AlgorithmEventsProtocol.FunctionExpression(null, Guid.NewGuid()));
            Assert.Throws<ArgumentNullException>(() => AlgorithmAlarmLog.FunctionExpression(null, Guid.NewGuid()));
        }

        [Fact]
        public void SeverityFilterBoundsAreChecked()
        {
            // One filter has bounds 0 and 1001, the other a lower bound above its upper bound;
            // both are refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SeverityEventFilter(0, 1001));
            Assert.Throws<ArgumentOutOfRangeException>(() => new SeverityEventFilter(600, 500));
        }

        [Fact]
        public void ColumnsAndQualitiesGetTheirDisplayNames()
        {
            // Quality 192 has a name, while 216 falls back to its number as text.
            Assert.Equal("Good", EventColumnTypeHelper.GetQualityAsString(192));
            Assert.Equal("216", EventColumnTypeHelper.GetQualityAsString(216));
            ColumnType columnType;
            // The lookup goes by a column's display text.
            Assert.True("Severity name".TryGetColumnType(out columnType));
            Assert.Equal(ColumnType.SeverityName, columnType);
            Assert.False("No such column".TryGetColumnType(out columnType));
        }
    }
}
