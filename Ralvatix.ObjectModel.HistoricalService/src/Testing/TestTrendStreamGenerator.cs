/*
 * Test helpers that produce synthetic attribute values and fill a trend stream with random points.
 * AttributeValueGenerator builds one value of a requested type from the current clock, with
 * TestObject as the payload for the object type. TrendStreamGenerator wraps the given stream in a
 * queued trend stream whose size and depth checks never fire. It then appends evenly spaced random
 * Int32, Double or Boolean points between two times.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.HistoricalService.TrendIO;

namespace Ralvatix.ObjectModel.HistoricalService.Testing
{
	internal class TestObject
	{
		public TestObject(long value)
		{
			this.value = value;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "test object {0}", this.value);
		}

		long value;
	};

	static class AttributeValueGenerator
	{
		public static AttributeValue Generate(AttributeValue.TypeCode attributeType)
		{
			// For the non-negative tick count the remainder is 0 to 98, and every numeric case
			// derives from it. For example, 1234567 % 99 = 1234567 - 1234530 = 37.
			var milliseconds = DateTime.Now.Ticks % 99;
			switch (attributeType)
			{
				case AttributeValue.TypeCode.Byte:
					return new AttributeValue((byte)milliseconds);
				case AttributeValue.TypeCode.Int16:
					return new AttributeValue((short)milliseconds);
				case AttributeValue.TypeCode.Int32:
					return new AttributeValue((int)milliseconds);
				case AttributeValue.TypeCode.Int64:
					return new AttributeValue(milliseconds);
				case AttributeValue.TypeCode.Single:
					return new AttributeValue((float)milliseconds + 0.5f);
				case AttributeValue.TypeCode.Double:
					return new AttributeValue((double)milliseconds + 0.125);
				case AttributeValue.TypeCode.Boolean:
					// This is true only for odd remainders, such as 37.
					return new AttributeValue(milliseconds % 2 == 1);
				case AttributeValue.TypeCode.Decimal:
					return new AttributeValue((decimal)milliseconds);
				case AttributeValue.TypeCode.DateTime:
					return new AttributeValue(DateTime.Now);
				case AttributeValue.TypeCode.String:
					return new AttributeValue(string.Format(CultureInfo.CurrentCulture, "string {0}", milliseconds));
				case AttributeValue.TypeCode.Object:
					return new AttributeValue((object)new TestObject(milliseconds));
				default:
					// Any type code without a case here is rejected, including values outside the
					// enum.
					throw new InvalidEnumArgumentException("attributeType", (int)attributeType, typeof(AttributeValue.TypeCode));
			}
		}
	}

	sealed class TrendStreamGenerator
	{
		public TrendStreamGenerator(Stream dataStream)
		{
			if (dataStream == null)
			{
				throw new ArgumentNullException("dataStream");
			}

			trendStream = new QueuedTrendStream(
				dataStream,
				IsConstraintOfDepthFired,
				IsConstraintOfSizeFired
			);
		}

		public void GenerateInt32(DateTime startTime, DateTime endTime, int minValue, int maxValue, int pointCount)
		{
			// The step is the span divided by pointCount, so a pointCount of zero throws
			// DivideByZeroException. For 0:00 to 1:00 with pointCount 4, the step is 15 minutes.
			// The loop includes endTime, so it appends five points, at 0:00, 0:15, 0:30, 0:45 and
			// 1:00.
			var timeInterval = new TimeSpan((endTime - startTime).Ticks / pointCount);
			var attributeValue = new AttributeValue(AttributeValue.TypeCode.Int32);
			var random = new Random();
			for (var time = startTime; time <= endTime; time += timeInterval)
			{
				// The upper bound of Random.Next is exclusive, so maxValue itself is never
				// produced.
				var value = random.Next(minValue, maxValue);
				attributeValue.SetValue(value, time.Ticks);
				trendStream.Append(attributeValue);
			}
		}

		public void GenerateDouble(DateTime startTime, DateTime endTime, double minValue, double maxValue, int pointCount)
		{
			var timeInterval = new TimeSpan((endTime - startTime).Ticks / pointCount);
			var attributeValue = new AttributeValue(AttributeValue.TypeCode.Double);
			var random = new Random();
			for (var time = startTime; time <= endTime; time += timeInterval)
			{
				// This scales a value in [0, 1) onto the range from minValue up to, but not
				// including, maxValue.
				var value = minValue + random.NextDouble() * (maxValue - minValue);
				attributeValue.SetValue(value, time.Ticks);
				trendStream.Append(attributeValue);
			}
		}

		public void GenerateBoolean(DateTime startTime, DateTime endTime, int pointCount)
		{
			var timeInterval = new TimeSpan((endTime.Ticks - startTime.Ticks) / pointCount);
			var attributeValue = new AttributeValue(AttributeValue.TypeCode.Boolean);
			var random = new Random();
			for (var time = startTime; time <= endTime; time += timeInterval)
			{
				var value = random.Next(0, 2) == 0 ? false : true;
				attributeValue.SetValue(value, time.Ticks);
				trendStream.Append(attributeValue);
			}
		}

		/// <summary>
		/// Both constraint callbacks report that no limit is reached, so the queued stream is never
		/// told that a size or depth limit applies.
		/// </summary>
		private static bool IsConstraintOfSizeFired(int incrementInBytes)
		{
			return false;
		}

		private static bool IsConstraintOfDepthFired(out int maxPointCount)
		{
			maxPointCount = int.MaxValue;
			return false;
		}

		TrendStream trendStream;
	}
}
