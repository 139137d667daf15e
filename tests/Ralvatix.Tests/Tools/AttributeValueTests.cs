using System;
using System.IO;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // AttributeValue, the typed value with quality and timestamp that tags, bindings and trends carry.
    public class AttributeValueTests
    {
        [Fact]
        public void ValueKeepsItsTypeAndConvertsWhereIsConvertibleAllows()
        {
            var value = new AttributeValue(42);
            Assert.Equal(AttributeValue.TypeCode.Int32, value.ValueType);

            // A string assigned to an Int32 value is parsed; the type stays.
            long time = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc).Ticks;
            Assert.True(value.SetValue("17", time, 0xC0));
            Assert.Equal(AttributeValue.TypeCode.Int32, value.ValueType);
            Assert.Equal(17, value.AsInt32);
            Assert.Equal(17.0, value.AsDouble);
            Assert.Equal("17", value.AsString);
            Assert.Equal(0xC0, value.Quality);
            Assert.Equal(time, value.LastChangingTime);
            // The same value, time and quality again: nothing changed.
            Assert.False(value.SetValue(17, time, 0xC0));

            Assert.True(AttributeValue.IsConvertible(AttributeValue.TypeCode.Double, AttributeValue.TypeCode.Int32));
            Assert.True(AttributeValue.IsConvertible(AttributeValue.TypeCode.String, AttributeValue.TypeCode.DateTime));
            Assert.False(AttributeValue.IsConvertible(AttributeValue.TypeCode.DateTime, AttributeValue.TypeCode.Double));
            Assert.False(AttributeValue.IsConvertible(AttributeValue.TypeCode.Boolean, AttributeValue.TypeCode.DateTime));
        }

        [Fact]
        public void ValueSurvivesTheBinaryAndCustomFormats()
        {
            var value = new AttributeValue(2.5);
            long time = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc).Ticks;
            value.SetValue(3.25, time, 0x40);

            // The binary format holds the value only; the reader creates the value of the right type first.
            var stream = new MemoryStream();
            value.WriteData(new BinaryWriter(stream));
            stream.Position = 0;
            var data = new AttributeValue(AttributeValue.TypeCode.Double);
            data.ReadData(new BinaryReader(stream));
            Assert.Equal(3.25, data.AsDouble);

            // The custom serializer (project files) keeps type, quality and time as well.
            stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, value);
            stream.Position = 0;
            var copy = new CustomSerializer().Deserialize<AttributeValue>(stream);
            Assert.Equal(AttributeValue.TypeCode.Double, copy.ValueType);
            Assert.Equal(3.25, copy.AsDouble);
            Assert.Equal(0x40, copy.Quality);
            Assert.Equal(time, copy.LastChangingTime);
            Assert.Equal(value, copy);
            Assert.Equal(value, (AttributeValue)value.Clone());
        }

        [Fact]
        public void CopyTakesEmptyStringsAndSignChanges_NegativeNumbersAreTrue()
        {
            // AssignFrom is how a tag's stored value takes a new one: every value is copied.
            var text = new AttributeValue("abc");
            text.AssignFrom(new AttributeValue(string.Empty));
            Assert.Equal(string.Empty, text.AsString);
            var number = new AttributeValue(double.PositiveInfinity);
            number.AssignFrom(new AttributeValue(double.NegativeInfinity));
            Assert.Equal(double.NegativeInfinity, number.AsDouble);

            // Any non-zero number reads as true, as the Boolean setter and conversions treat it.
            Assert.True(new AttributeValue(-5).AsBoolean);
            Assert.True(new AttributeValue(-0.5).AsBoolean);
        }
    }
}
