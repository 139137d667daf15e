/*
 * Tests for the hierarchical data sources that feed the site's tree views. Alarm nodes are
 * addressed by names joined with dots, and an empty path selects the root. The pen-binding tree is
 * built from groups under a root named "Data sources". The tree's own Find takes slash-separated
 * paths, while its data source takes dotted ones. Unknown paths give an empty view or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Alarms;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Xunit;

namespace Ralvatix.Tests.WebControlLib
{
    // The site's TreeViews read the alarm and pen-binding trees through these data sources.
    public class HierarchicalDataSourceTests
    {
        /// <summary>
        /// The parent is passed to the constructor and the child is added to parent.Childs, linking
        /// the two nodes both ways.
        /// </summary>
        private static WebAlarmsTreeNode Add(WebAlarmsTreeNode parent, string name, AlarmNodeType type)
        {
            var node = new WebAlarmsTreeNode(name, parent, type);
            parent.Childs.Add(node);
            return node;
        }

        private static List<IHierarchyData> Select(IHierarchicalDataSource source, string path)
        {
            return source.GetHierarchicalView(path).Select().Cast<IHierarchyData>().ToList();
        }

        [Fact]
        public void AlarmTreeIsWalkedByDotPaths()
        {
            var root = new WebAlarmsTreeNode("Project", null, AlarmNodeType.Project);
            var boiler = Add(root, "Boiler", AlarmNodeType.ProjectItem);
            var high = Add(boiler, "High", AlarmNodeType.Alarm);
            Add(root, "Pump", AlarmNodeType.ProjectItem);
            var source = new AlarmHeirarchicalDataSource { DataSource = root };

            // The empty path yields the root itself, and its Path is its own name.
            var top = Select(source, "");
            Assert.Same(root, Assert.Single(top).Item);
            Assert.Equal("Project", top[0].Path);
            Assert.Equal(new[] { "Boiler", "Pump" }, Select(source, "Project").Select(d => ((WebAlarmsTreeNode)d.Item).Name));
            Assert.Same(high, Assert.Single(Select(source, "Project.Boiler")).Item);
            Assert.Empty(Select(source, "Project.Valve"));

            Assert.Same(root, source.GetHierarchyData("Project").Item);
            Assert.Same(high, source.GetHierarchyData("Project.Boiler.High").Item);
            // GetParent goes up one level, so the dotted path loses its last segment.
            Assert.Equal("Project.Boiler", source.GetHierarchyData("Project.Boiler.High").GetParent().Path);
            Assert.Null(source.GetHierarchyData("Project.Valve"));
        }

        [Fact]
        public void PenBindingTreeIsBuiltFromGroups()
        {
            var group = new BindingsGroupInfo { Name = "Boiler" };
            group.BindingsForPen.Add(new BindingForPenInfo { Name = "Temperature", PenName = "T1" });
            group.BindingsForPen.Add(new BindingForPenInfo { Name = "Pressure", PenName = "P1" });
            // CreateTree places each group under a root named "Data sources", with one leaf for
            // each pen binding.
            WebPenBindingTreeNode root = WebPenBindingTreeNode.CreateTree(new List<BindingsGroupInfo> { group });

            Assert.Equal("Data sources", root.Name);
            WebPenBindingTreeNode leaf = root.Find("Data sources/Boiler/Pressure");
            Assert.Equal("P1", ((BindingForPenInfo)leaf.Tag).PenName);
            // A leaf's Tag holds its BindingForPenInfo, and the group node's Tag holds the
            // BindingsGroupInfo.
            Assert.Same(group, leaf.Parent.Tag);
            Assert.Null(root.Find("Data sources/Boiler/Level"));

            var source = new PenBindingHierarchicalDataSource(root);
            Assert.Same(root, Assert.Single(Select(source, "")).Item);
            Assert.Equal(new[] { "Temperature", "Pressure" },
                Select(source, "Data sources.Boiler").Select(d => ((WebPenBindingTreeNode)d.Item).Name));
            // A leaf has no children, so selecting below it gives an empty view.
            Assert.Empty(Select(source, "Data sources.Boiler.Pressure"));
        }
    }
}
