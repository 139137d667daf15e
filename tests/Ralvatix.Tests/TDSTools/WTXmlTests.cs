/*
 * Writes one Query tree that holds each supported attribute type plus a text child and a numeric
 * child, then reads it back through WTDataExchange loaders. Save and AssertTyped are shared: the
 * same typed checks run after a binary save, after an XML save and after converting binary to XML.
 * XML to binary is checked on its own because it yields strings. The remaining tests nest a saved
 * tree inside a binary packet with WriteRaw, and check that the loader refuses data without the
 * stamp and that the saver refuses an unknown format.
 */
using System;
using System.IO;
using System.Linq;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;
using Xunit;

namespace Ralvatix.Tests.TDSTools
{
    // The WTXml exchange format through WTDataExchange, in both encodings and across Convert.
    public class WTXmlTests
    {
        /// <summary>
        /// Fixed values let the round-tripped values be compared exactly.
        /// </summary>
        private static readonly Guid Id = new Guid("11111111-2222-3333-4444-555555555555");
        private static readonly DateTime When = new DateTime(2020, 1, 2, 3, 4, 5);

        private static ISavedData Save(ESavedDataType type)
        {
            ISavedData data;
            using (IDataSaver saver = WTDataExchange.CreateSaver(out data, type))
            {
                saver.WriteStartElement(EDefault.Query);
                // Non-ASCII text checks that both encodings keep the characters intact.
                saver.WriteAttribute(EDefault.sName, "имя");
                saver.WriteAttribute(EDefault.nID, 42);
                saver.WriteAttribute(EDefault.vID, Id);
                saver.WriteAttribute(EDefault.Version, 1.5);
                saver.WriteAttribute(EDefault.Code, 7L);
                saver.WriteAttribute(EDefault.IsSave, true);
                saver.WriteAttribute(EDefault.LastUpdateTime, When);
                saver.WriteAttribute(EDefault.nSize, 2.25m);
                saver.WriteAttribute(EDefault.nOffset, 3.5f);
                saver.WriteAttribute(EDefault.TimeStamp, TimeSpan.FromMinutes(5));
                // An offset of 0 and a count of 3 write the whole array.
                saver.WriteAttribute(EDefault.Value, new byte[] { 1, 2, 0xAB }, 0, 3);
                // WTSTag opens the Component element when it is created and closes it when it is
                // disposed.
                using (new WTSTag(saver, EDefault.Component))
                    saver.WriteValue("text");
                saver.WriteElementString(EDefault.Link, 99);
                saver.WriteEndElement();
            }
            return data;
        }

        private static void AssertTyped(IDataLoader loader)
        {
            // Single fails unless the root holds exactly one tag, the Query.
            IDataLoadTag query = loader.RootTag.Tags.Single();
            Assert.Equal(EDefault.Query, query.Name);
            string s; int i; Guid g; double d; long l; bool b; DateTime dt; decimal m; float f; TimeSpan ts; byte[] bytes;
            Assert.True(query.GetAttribute(EDefault.sName, out s)); Assert.Equal("имя", s);
            Assert.True(query.GetAttribute(EDefault.nID, out i)); Assert.Equal(42, i);
            Assert.True(query.GetAttribute(EDefault.vID, out g)); Assert.Equal(Id, g);
            Assert.True(query.GetAttribute(EDefault.Version, out d)); Assert.Equal(1.5, d);
            Assert.True(query.GetAttribute(EDefault.Code, out l)); Assert.Equal(7L, l);
            Assert.True(query.GetAttribute(EDefault.IsSave, out b)); Assert.True(b);
            Assert.True(query.GetAttribute(EDefault.LastUpdateTime, out dt)); Assert.Equal(When, dt);
            Assert.True(query.GetAttribute(EDefault.nSize, out m)); Assert.Equal(2.25m, m);
            Assert.True(query.GetAttribute(EDefault.nOffset, out f)); Assert.Equal(3.5f, f);
            Assert.True(query.GetAttribute(EDefault.TimeStamp, out ts)); Assert.Equal(TimeSpan.FromMinutes(5), ts);
            Assert.True(query.GetAttribute(EDefault.Value, out bytes)); Assert.Equal(new byte[] { 1, 2, 0xAB }, bytes);
            // An attribute that was never written makes GetAttribute return false rather than
            // throw.
            Assert.False(query.GetAttribute(EDefault.Links, out s));
            // Child tags come back in the order they were written.
            Assert.Equal(new[] { EDefault.Component, EDefault.Link }, query.Tags.Select(t => t.Name).ToArray());
            Assert.True(query.GetTags(EDefault.Component).Single().GetValue(out s)); Assert.Equal("text", s);
            Assert.True(query.GetTags(EDefault.Link).Single().GetValue(out i)); Assert.Equal(99, i);
        }

        [Fact]
        public void EveryValueTypeRoundTripsInBothFormatsAndAfterConversion()
        {
            ISavedData bin = Save(ESavedDataType.BinaryData);
            ISavedData xml = Save(ESavedDataType.XMLData);
            Assert.Equal(ESavedDataType.BinaryData, bin.GetDataType());
            // The XML form writes attributes as plain text, in the order they were written.
            Assert.Contains("<Query sName=\"имя\" nID=\"42\"", ((XMLSavedData)xml).Value);

            using (IDataLoader loader = WTDataExchange.CreateLoader(bin)) AssertTyped(loader);
            using (IDataLoader loader = WTDataExchange.CreateLoader(xml)) AssertTyped(loader);
            // Binary to XML keeps every value, the XML text is typed by the reader.
            using (IDataLoader loader = WTDataExchange.Convert(bin, ESavedDataType.XMLData)) AssertTyped(loader);

            // XML to binary carries the values as strings, the form XML holds them in.
            using (IDataLoader loader = WTDataExchange.Convert(xml, ESavedDataType.BinaryData))
            {
                IDataLoadTag query = loader.RootTag.Tags.Single();
                string s;
                // After XML to binary, the int comes back as its decimal text.
                Assert.True(query.GetAttribute(EDefault.nID, out s)); Assert.Equal("42", s);
                // The DateTime is held in the XML as its tick count, so after conversion it reads
                // as When.Ticks in text.
                Assert.True(query.GetAttribute(EDefault.LastUpdateTime, out s)); Assert.Equal(When.Ticks.ToString(), s);
                Assert.True(query.GetTags(EDefault.Link).Single().GetValue(out s)); Assert.Equal("99", s);
            }
        }

        [Fact]
        public void RawPacketAndBinarySaveToLoadFromKeepTheTree()
        {
            ISavedData inner = Save(ESavedDataType.XMLData);
            // SaveTo runs the callback on a binary saver and returns the packet, and WriteRaw
            // places the whole XML tree as a child of Components.
            Stream packet = BINSavedData.SaveTo(saver =>
            {
                saver.WriteStartElement(EDefault.Components);
                saver.WriteRaw(inner);
                saver.WriteEndElement();
            });
            int seen = 0;
            // LoadFrom calls the callback for each top-level tag, so Components should be seen
            // once, with the embedded Query under it.
            BINSavedData.LoadFrom(packet, tag =>
            {
                seen++;
                Assert.Equal(EDefault.Components, tag.Name);
                string s;
                Assert.True(tag.Tags.Single().GetAttribute(EDefault.sName, out s));
                Assert.Equal("имя", s);
            });
            Assert.Equal(1, seen);
        }

        [Fact]
        public void LoaderRejectsAStreamWithoutTheStamp()
        {
            // A buffer without the stamp is rejected with ArgumentException when the loader is
            // created, before anything is read.
            var data = new BINSavedData(new byte[64]);
            Assert.Throws<ArgumentException>(() => WTDataExchange.CreateLoader(data));
            // A format value outside those the saver handles also throws ArgumentException.
            Assert.Throws<ArgumentException>(() => { ISavedData d; WTDataExchange.CreateSaver(out d, (ESavedDataType)5); });
        }
    }
}
