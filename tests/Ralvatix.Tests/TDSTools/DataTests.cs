/*
 * Tests ModuleUpdater request handling and the KeepersData settings object. Query builds a binary
 * request that holds only a FromCommand number. Answer passes that request to ParseRequest,
 * collects the reply as XML, and returns the single reply element along with the handled flag. The
 * keeper tests save settings to XML and load them into a new object, clone it, and check the range
 * limits and duplicate rules on intervals and tags.
 */
using System;
using System.Linq;
using Ralvatix.TDS.Tools.DataKeeper;
using Ralvatix.TDS.Tools.UpdateCheck;
using Ralvatix.WT.Attributes;
using Ralvatix.WT.Tools;
using Xunit;

namespace Ralvatix.Tests.TDSTools
{
    // Change polling and data-keeper settings, through WTXml as the server answers.
    public class DataTests
    {
        /// <summary>
        /// The loader is handed out so the caller can dispose of it only after it has finished with
        /// the returned tag; Single throws unless there is exactly one element.
        /// </summary>
        private static IDataLoadTag Query(EWTProjectAttributeNames command, out IDataLoader loader)
        {
            ISavedData data;
            using (IDataSaver saver = WTDataExchange.CreateSaver(out data, ESavedDataType.BinaryData))
            {
                saver.WriteStartElement(EDefault.Query);
                saver.WriteAttribute((int)EWTProjectAttributeNames.FromCommand, (int)command);
                saver.WriteEndElement();
            }
            loader = WTDataExchange.CreateLoader(data);
            return loader.RootTag.Tags.Single();
        }

        private static IDataLoadTag Answer(ModuleUpdater updater, EWTProjectAttributeNames command, out bool handled)
        {
            IDataLoader query;
            IDataLoadTag request = Query(command, out query);
            ISavedData data;
            bool result = false;
            // The request is binary but the answer is XML, so both formats go through
            // ParseRequest.
            using (IDataSaver saver = WTDataExchange.CreateSaver(out data, ESavedDataType.XMLData))
            {
                saver.WriteStartElement(EDefault.Query);
                result = updater.ParseRequest(request, saver);
                saver.WriteEndElement();
            }
            // Disposed only after ParseRequest has finished reading the request tag.
            query.Dispose();
            handled = result;
            return WTDataExchange.CreateLoader(data).RootTag.Tags.Single();
        }

        [Fact]
        public void ModuleUpdaterAnswersStateAndTreeWithChangedItems()
        {
            var updater = new ModuleUpdater();
            var item = new ModuleItemUpdater(updater);
            bool handled;
            Guid before;
            Assert.True(Answer(updater, EWTProjectAttributeNames.TransactionGetState, out handled)
                .GetAttribute((int)EWTProjectAttributeNames.StateLast, out before));
            Assert.True(handled);

            Guid user = Guid.NewGuid();
            // Marks the item as changed by user. The tree answer then carries a new StateLast, a
            // LastModified time, and exactly one File element whose UpdateUser is that user.
            item.Changed(user);
            IDataLoadTag tree = Answer(updater, EWTProjectAttributeNames.TransactionGetTree, out handled);
            Guid after, updateUser;
            DateTime modified;
            Assert.True(tree.GetAttribute((int)EWTProjectAttributeNames.StateLast, out after));
            Assert.NotEqual(before, after);
            Assert.True(tree.GetAttribute((int)EWTProjectAttributeNames.LastModified, out modified));
            IDataLoadTag file = tree.GetTags((int)EWTProjectAttributeNames.File).Single();
            Assert.True(file.GetAttribute((int)EWTProjectAttributeNames.UpdateUser, out updateUser));
            Assert.Equal(user, updateUser);

            // Name is not a command ModuleUpdater handles, so ParseRequest returns false.
            Answer(updater, EWTProjectAttributeNames.Name, out handled);
            Assert.False(handled);
        }

        [Fact]
        public void KeepersDataSavesLoadsAndClonesItsTags()
        {
            // The constructor argument is kept as ConnectionString, which is checked after the
            // reload.
            var keepers = new KeepersData("Server=localhost");
            keepers.DataProvider = "Npgsql";
            keepers.RetryConnectionInterval = 5000;
            keepers.OverflowBorder = 500;
            keepers.StorageSettings = "settings";
            keepers.StorageVersionNumber = "2";
            var tag = new KeeperTag("In1", "Tag1", "C1", true);
            bool added;
            // The attribute is a float trend value, read back later at index 0 of the tag.
            tag.AddAttribute(new KeeperTagAttribute("Value", KeeperValueType.Float, true, true, 1), out added);
            keepers.AddTag(tag);

            ISavedData data;
            using (IDataSaver saver = WTDataExchange.CreateSaver(out data, ESavedDataType.XMLData))
            {
                // The settings are written inside a MultiTag element, and LoadSettings is later
                // given that same element.
                saver.WriteStartElement(EDefault.MultiTag);
                keepers.SaveSettings(saver);
                saver.WriteEndElement();
            }
            var loaded = new KeepersData();
            using (IDataLoader loader = WTDataExchange.CreateLoader(data))
                loaded.LoadSettings(loader.RootTag.Tags.Single());

            Assert.Equal("Server=localhost", loaded.ConnectionString);
            Assert.Equal("Npgsql", loaded.DataProvider);
            Assert.Equal(5000, loaded.RetryConnectionInterval);
            Assert.Equal(500, loaded.OverflowBorder);
            Assert.Equal("In1", loaded["Tag1"].InputName);
            // Looking up by tag name and by input name returns the same KeeperTag object.
            Assert.Same(loaded["Tag1"], loaded.GetTagByInputName("In1"));
            Assert.Equal(KeeperValueType.Float, loaded["Tag1"][0].Type);
            Assert.True(loaded["Tag1"][0].IsTrend);

            var clone = (KeepersData)loaded.Clone();
            // The clone holds new KeeperTag objects with the same values.
            Assert.NotSame(loaded["Tag1"], clone["Tag1"]);
            Assert.Equal("C1", clone["Tag1"].Code);
        }

        [Fact]
        public void KeepersDataChecksIntervalsAndDuplicates()
        {
            var keepers = new KeepersData();
            // 99 is below the lower bound, and the exception message names the bound 100; 3600001
            // on the next line is above its range.
            var error = Assert.Throws<ArgumentOutOfRangeException>(() => keepers.InputsInquiryInterval = 99);
            Assert.Contains("100", error.Message);
            Assert.Throws<ArgumentOutOfRangeException>(() => keepers.RetryOperationExecutingInterval = 3600001);
            // OverflowBorder does not throw on a low value; 5 is raised to minOverflowBorder.
            keepers.OverflowBorder = 5;
            Assert.Equal(KeepersData.minOverflowBorder, keepers.OverflowBorder);

            keepers.AddTag(new KeeperTag("In1", "Tag1"));
            // Tags are unique by name: "Tag1" is refused even with a different input name.
            // Removing by input name then leaves zero tags.
            Assert.Throws<Ralvatix.TDS.Tools.Exceptions.AlreadyExistException>(() => keepers.AddTag(new KeeperTag("In2", "Tag1")));
            keepers.RemoveTagByInputName("In1");
            Assert.Equal(0, keepers.TagsCount);
        }
    }
}
