/*
 * Three chart scenarios are run by name in the host runner, and the tests read back the facts each
 * one records. In the first, C1 and its binding group are saved and reopened, moved from Obj1 to
 * Obj2 of a second project item, and saved again. In the second, a chart is cloned and only its
 * inner chart's width is set. In the third, a trend data provider reads its trend before a pen
 * exists, and that pen's binding is then replaced. The checks are the groups that survive the
 * move, the notifications the clone raises, and whether the provider reads the pen again.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Xunit;

namespace Ralvatix.Tests.TimeSeriesAnalysis
{
    public partial class TimeSeriesAnalysisTests
    {
        [Fact]
        public void AChartMovedToAnObjectOfAnotherItemKeepsItsBindingGroupsThroughASave()
        {
            // The "groups" fact is BindingNames' "group:template+template" text, read from C1
            // under Obj2 after the last reopen.
            IDictionary<string, string> facts = Run("MoveBindingGroups");

            Assert.Equal("B1:Good", facts["groups"]);
        }

        [Fact]
        public void ACopiedChartTellsWhenItsChartIsResized()
        {
            IDictionary<string, string> facts = Run("CopySize");

            // Only the width is set, yet the expected fact names both Width and Height, in that
            // order.
            Assert.Equal("Width,Height", facts["copySize"]);
        }

        [Fact]
        public void APenAddedAfterTheTrendIsReadIsReadAnewWhenItsBindingChanges()
        {
            IDictionary<string, string> facts = Run("Rebind");

            Assert.Equal("True", facts["rebound"]);
        }
    }

    public partial class TimeSeriesAnalysisHostRunner
    {
        /// <summary>C1 with its binding group saved and opened again (its groups not read yet), then moved onto Obj2 of
        /// another item (taken from its object and added to Obj2, as 019's move helper does); saved and opened again.</summary>
        private void MoveBindingGroups(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            // This second Normal item gets its own Obj2 at the root of its primary tree, and that
            // object is where the chart ends up.
            LocalProjectItem other = LocalProjectItem.Create("Item2", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(other);
            other.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj2", TaggedObject.Create());
            // The group is saved and the project disposed before the move, so the move acts on a
            // chart loaded from the file rather than on the one just built.
            AddBindingGroup(AddChart(node), node);
            Project.Instance.Save();
            Project.Instance.Dispose();
            IChartPresentation chart = OpenChart(file, item.Id, out node);
            // This is a delegate rather than a node because every Dispose and Open replaces
            // Project.Instance, so Obj2 must be looked up again in the project that is current
            // when it is called.
            Func<ObjectTreeNode> target = () => Project.Instance.ProjectItems[other.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj2"];
            ((ITaggedObject)((TaggedObjectHolderTreeNode)node).StoredObject).Presentations.Remove(chart);
            ((ITaggedObject)((TaggedObjectHolderTreeNode)target()).StoredObject).Presentations.Add(chart);
            // The chart now belongs to Obj2 of the other item, and this save has to store it there
            // together with its binding group.
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            // The expected "B1:Good" means the group and its single template came through both the
            // move and the second save.
            Fact("groups", BindingNames(Chart(target(), "C1")));
        }

        /// <summary>C1 copied (as the copy helpers clone it) and the copy's chart resized: the copy's size notifications.</summary>
        private void CopySize(string file)
        {
            LocalProjectItem item;
            // The clone is made through ICloneable and is never added to any object, so only the
            // copy's own notifications are collected.
            var copy = (AnaliticalChartPresentation)((ICloneable)AddChart(CreateProject(file, out item))).Clone();
            var changed = new List<string>();
            // Each PropertyName is appended in the order raised, so the fact joins them with
            // commas, for example "Width,Height".
            copy.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // The width is set on copy.Chart, not on the presentation, so names reach the list
            // only if the clone passes on its own chart's resize.
            copy.Chart.Width = 777;
            Fact("copySize", string.Join(",", changed));
        }

        /// <summary>C1's trend read by its data provider, a pen added to the trend after that, and the pen bound anew.</summary>
        private void Rebind(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            Trend trend = chart.Chart.ActiveSettingsGroup.Trends[0];
            using (var provider = new TrendDataProvider((IServiceProvider)chart, trend))
            {
                // Initialize reads the trend while it has no pens, so the pen added next is one
                // the provider has not yet read.
                provider.Initialize();
                PenTrend pen = AddPen(chart, node);
                // This is the pen's info as the provider gives it before the rebind, and it must
                // be non-null for the fact to be True.
                var before = provider.GetTrendPenInfo(pen);
                ITaggedObject taggedObject = ((ITaggedObjectTreeNode)node).StoredObject;
                var locator = AttributeDescriptorLocator.Load(taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")], "Value", node, PathType.Absolute);
                // The new source is the same T.Value in the history group G2 instead of G, and
                // setting PenBind is the change the provider has to notice.
                pen.PenBind = new PenSourceInfo(new BindingToAttribute(locator, "G2"));
                // The fact is True only when both infos exist and are different objects, so
                // returning the earlier object after the rebind makes it False.
                Fact("rebound", before != null && provider.GetTrendPenInfo(pen) != before);
            }
        }
    }
}
