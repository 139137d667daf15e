/*
 * Models chart groupings for the report designer. A DataGrouping creates one DynamicGroupingMember
 * and one StaticMembersCollection with itself as owner. ExternalServices lookups climb these owner
 * links up to the ChartReportItem, dirty checks combine each item's flag with its children's, and
 * Clone rebuilds every child so the copy starts detached. DynamicGroupingMember and StaticMember
 * register their own XML members, whose closures read and write their fields.
 */
using System;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
	/// <summary>
	/// A category or series grouping of a chart: either dynamic (grouped by expressions, with
	/// sorting and a label) or a list of static members.
	/// </summary>
	public abstract class DataGrouping : ModelItem, IOwnedObject<ChartReportItem>
	{
		private ChartReportItem _owner;
		private DynamicGroupingMember _dynamicMembers;
		private StaticMembersCollection _staticMembers;

		protected DataGrouping()
		{
			// Both children are created with this grouping as owner, so their ExternalServices
			// resolve through it.
			_dynamicMembers = new DynamicGroupingMember { Owner = this };
			_staticMembers = new StaticMembersCollection(this);
		}

		public DynamicGroupingMember DynamicMembers
		{
			get { return _dynamicMembers; }
		}

		public StaticMembersCollection StaticMembers
		{
			get { return _staticMembers; }
		}

		public ChartReportItem Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public override IServiceProvider ExternalServices
		{
			// Null until an owner is set, which includes every fresh clone.
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public override bool IsDirty
		{
			// Dirty if this grouping or either child is dirty. The setter touches only this item's
			// own flag, so assigning false leaves dirty children dirty; ResetDirty clears all
			// three.
			get { return base.IsDirty || _dynamicMembers.IsDirty || _staticMembers.IsDirty; }
			set { base.IsDirty = value; }
		}

		public override void ResetDirty()
		{
			base.ResetDirty();
			_dynamicMembers.ResetDirty();
			_staticMembers.ResetDirty();
		}

		public override object Clone()
		{
			// Derived classes register their members again on the clone.
			var ret = (DataGrouping)base.Clone();
			// The clone starts with no owner, so its ExternalServices is null until Owner is set.
			ret._owner = null;
			ret._dynamicMembers = (DynamicGroupingMember)_dynamicMembers.Clone();
			ret._dynamicMembers.Owner = ret;
			// Static members go through ArrayUtilities.DeepClone into a new collection owned by
			// the clone, so the two groupings never share a collection object.
			ret._staticMembers = new StaticMembersCollection(ret, Ralvatix.Tools.Utilities.ArrayUtilities.DeepClone<StaticMember>(_staticMembers));
			return ret;
		}
	}

	/// <summary>
	/// The dynamic members of a chart grouping (RDL DynamicCategories / DynamicSeries).
	/// </summary>
	public class DynamicGroupingMember : ModelItem, IOwnedObject<ModelItem>
	{
		private ModelItem _owner;
		private GroupingDescriptor _grouping;
		private SortingDescriptor _sorting;
		private string _label;

		public DynamicGroupingMember()
		{
			// Grouping and sorting descriptors are created with this member as their owner.
			_grouping = new GroupingDescriptor { Owner = this };
			_sorting = new SortingDescriptor(this);
			RegisterXmlSerializableMembers();
		}

		public GroupingDescriptor Grouping
		{
			get { return _grouping; }
		}

		public SortingDescriptor Sorting
		{
			get { return _sorting; }
		}

		public string Label
		{
			get { return _label; }
			set { _label = value; IsDirty = true; }
		}

		/// <summary>
		/// Written only when it groups by something.
		/// </summary>
		public bool IsOverridden
		{
			// Example: with zero group expressions this is false, and adding one makes it true,
			// whatever Sorting or Label hold.
			get { return _grouping.GroupExpressions.Count > 0; }
		}

		public ModelItem Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public override IServiceProvider ExternalServices
		{
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || _grouping.IsDirty || _sorting.IsDirty; }
			set { base.IsDirty = value; }
		}

		public override void ResetDirty()
		{
			base.ResetDirty();
			_grouping.ResetDirty();
			_sorting.ResetDirty();
		}

		public override object Clone()
		{
			var ret = (DynamicGroupingMember)base.Clone();
			ret._owner = null;
			// Grouping is cloned and re-owned, Sorting is rebuilt from deep-cloned sort entries,
			// and members are registered again so their closures use the clone's fields, not the
			// source's.
			ret._grouping = (GroupingDescriptor)_grouping.Clone();
			ret._grouping.Owner = ret;
			ret._sorting = new SortingDescriptor(ret, Ralvatix.Tools.Utilities.ArrayUtilities.DeepClone<SortByDescriptor>(_sorting));
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<GroupingDescriptor>(
				"Grouping",
				() => _grouping,
				reader =>
				{
					// Reading Grouping replaces the descriptor object, so its Owner has to be set
					// again; Sorting is filled in place instead.
					_grouping = XmlDeserializationUtils.DeserializeNameAttributedMember<GroupingDescriptor>(reader);
					_grouping.Owner = this;
				}));
			RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor(
				"Sorting",
				() => _sorting,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _sorting)));
			// The predicate passed for Label is false for a null or empty label.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>(
				"Label",
				() => _label,
				reader => _label = XmlDeserializationUtils.DeserializeStringMember(reader),
				value => !string.IsNullOrEmpty(value)));
		}
	}

	/// <summary>
	/// A static member of a chart grouping (RDL StaticMember).
	/// </summary>
	public class StaticMember : ModelItem, IOwnedObject<DataGrouping>, IXmlNameProvider
	{
		private DataGrouping _owner;
		private string _label;

		public StaticMember()
		{
			RegisterXmlSerializableMembers();
		}

		public string Label
		{
			get { return _label; }
			// Every assignment marks the member dirty, even with the same value, and records no
			// undo step.
			set { _label = value; IsDirty = true; }
		}

		public DataGrouping Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public string RdlName
		{
			get { return "StaticMember"; }
		}

		public override IServiceProvider ExternalServices
		{
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public override object Clone()
		{
			var ret = (StaticMember)base.Clone();
			ret._owner = null;
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		private void RegisterXmlSerializableMembers()
		{
			// The getter never hands the serializer null: a null label is given as an empty
			// string.
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				"Label",
				() => _label ?? string.Empty,
				reader => _label = XmlDeserializationUtils.DeserializeStringMember(reader)));
		}
	}

	/// <summary>
	/// Holds a grouping's static members. The second constructor starts from an existing list,
	/// which DataGrouping.Clone uses with deep-cloned items.
	/// </summary>
	public class StaticMembersCollection : XmlSerializableOwnedItemsCollection<DataGrouping, StaticMember, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>
	{
		public StaticMembersCollection(DataGrouping owner)
			: base(owner)
		{
		}

		public StaticMembersCollection(DataGrouping owner, System.Collections.Generic.IList<StaticMember> items)
			: base(owner, items)
		{
		}
	}
}
