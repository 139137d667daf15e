/*
 * Tests Ralvatix.PPD data points and the system-message texts. XmlRoundTrip saves a point into a
 * new XmlDocument and loads it back into a fresh point. The simple-point tests use it, along with
 * GetData/SetData and Clone, to check that values and time stamps survive. Other tests cover
 * conversions on read, complex points with named attributes, and the message and parameter names
 * for known and out-of-range codes.
 */
using System;
using System.Xml;
using Ralvatix.PPD;
using Ralvatix.PPD.PointManager;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.DataTypes;
using SysLogSupport;
using Xunit;

namespace Ralvatix.Tests.PPD
{
    // Data points and system-message texts.
    public class DataPointTests
    {
        private static SDataPoint XmlRoundTrip(SDataPoint point)
        {
            XmlDocument doc = new XmlDocument();
            // The writer appends to the document and must be disposed before the document holds
            // the saved element that Load reads.
            using (XmlWriter writer = doc.CreateNavigator().AppendChild())
            {
                point.Save(writer);
            }
            SDataPoint read = new SDataPoint();
            read.Load(doc.DocumentElement);
            return read;
        }

        [Fact]
        public void SimplePointRoundTrips()
        {
            SDataPoint point = CComplexType.MakeSympleType(ETypeCode.Int32);
            point.SetValue(123456);
            int n = 0;
            point.GetValue(ref n);
            Assert.Equal(123456, n);
            double d = 0;
            // An Int32 point also reads into a double, giving 123456.0.
            point.GetValue(ref d);
            Assert.Equal(123456.0, d);

            SDataPoint copy = new SDataPoint();
            // Copying the raw data into a fresh point keeps both the value and the time stamp.
            copy.SetData(point.GetData());
            n = 0;
            copy.GetValue(ref n);
            Assert.Equal(123456, n);
            Assert.Equal(point.ftTime, copy.ftTime);

            n = 0;
            XmlRoundTrip(point).GetValue(ref n);
            Assert.Equal(123456, n);

            SDataPoint text = CComplexType.MakeSympleType(ETypeCode.String);
            text.SetValue("pump 7");
            string s = null;
            text.Clone().GetValue(ref s);
            Assert.Equal("pump 7", s);
            text.Kill();
        }

        [Fact]
        public void DecimalKeepsItsFraction_BooleanReadsBackItsText_TextAndStampsSurviveLoadAndClone()
        {
            SDataPoint money = CComplexType.MakeSympleType(ETypeCode.Decimal);
            // The double 2.7 reads back as exactly 2.7m, with no binary rounding carried into the
            // decimal.
            money.SetValue(2.7);
            decimal m = 0;
            money.GetValue(ref m);
            Assert.Equal(2.7m, m);

            SDataPoint flag = CComplexType.MakeSympleType(ETypeCode.Boolean);
            flag.SetValue(false);
            string s = null;
            // The Boolean false is read as text and set back from that text. Reading it as bool
            // again must give false.
            flag.GetValue(ref s);
            flag.SetValue(s);
            bool b = true;
            flag.GetValue(ref b);
            Assert.False(b);

            SDataPoint text = CComplexType.MakeSympleType(ETypeCode.String);
            text.SetValue("pump 7");
            // The time stamp is set explicitly, so the Clone check compares a known value.
            text.ftTime = new DateTime(2020, 1, 2);
            s = null;
            XmlRoundTrip(text).GetValue(ref s);
            Assert.Equal("pump 7", s);
            Assert.Equal(text.ftTime, text.Clone().ftTime);
            text.Kill();
        }

        [Fact]
        public void ComplexPointKeepsAttributes()
        {
            SCompoundTypeInfo info = new SCompoundTypeInfo();
            info.vID = Guid.NewGuid();
            SAttributeInfo[] attrs =
            {
                new SAttributeInfo { nId = 1, sName = "Level", nType = ETypeCode.Double, bIsDefault = true },
                new SAttributeInfo { nId = 2, sName = "Tag", nType = ETypeCode.String },
            };
            // The type has two attributes: Level, a Double marked as default, and Tag, a String.
            // Values are set and read by attribute name through this type.
            CComplexType type = new CComplexType(info, attrs);
            SDataPoint point = type.MakeComplexTypePoint();
            // The point reports the compound type's id, taken from info.vID.
            Assert.Equal(info.vID, point.ComplexType());
            point.SetValue(2.5, type, "Level");
            point.SetValue("north", type, "Tag");
            double d = 0;
            point.GetValue(ref d, type, "Level");
            string s = null;
            point.GetValue(ref s, type, "Tag");
            Assert.Equal(2.5, d);
            Assert.Equal("north", s);
            point.Kill();
        }

        [Fact]
        public void SystemMessageTexts()
        {
            GetSysMessages messages = new GetSysMessages();
            Assert.Equal("Project engine loaded", messages.GetMessage((int)SysMessages.LoadPPD));
            Assert.Equal("Project engine started", messages.GetMessage((int)SysMessages.StartPPD));
            // Code 99 is not a known message, so the text "Invalid" comes back. Parameter code 5
            // gives the same for parameter names.
            Assert.Equal("Invalid", messages.GetMessage(99));
            Assert.Equal("User", messages.GetParamName((int)SysMessageParams.User));
            Assert.Equal("Invalid", messages.GetParamName(5));
        }
    }
}
