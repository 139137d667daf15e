/*
 * Models a rectangular report item that owns a collection of child report items and adds
 * page-break and data-element settings. Each property setter skips equal values; otherwise it
 * records the old value in an undo transaction, changes the field and marks the item dirty. Dirty
 * and design-mode state pass between the rectangle and its child collection. Child changes and
 * z-order moves come back through the container interface and are raised as the ReportItemsChanged
 * and ReportItemZindexChanged events. Members are registered for XML serialization through getter
 * and reader delegates, both in the constructor and again in Clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Rectangle container for other report items.
	/// Supports data regions functionality, such as togglable submenus, layering etc.
	/// </summary>
	[TypeDescriptionProvider(typeof(RectangleReportItemTypeDescriptionProvider))]
	public sealed class RectangleReportItem : ReportItem, IInternalReportItemsContainer, IUndoPolicyProvider, IDesignMode
											, IDataElementProvider
	{
		#region Constructors
		public RectangleReportItem()
		{
			_reportItems = new ReportItemsCollection(this, new List<ReportItem>());

			// New rectangles default to 2 inches wide and 1 inch high, placed at location (0, 0).
			Width = new Dimension(2, DimensionUnit.Inch);
			Height = new Dimension(1, DimensionUnit.Inch);
			Location = new Size(new Dimension(0), new Dimension(0));

			// Registers the XML members for this instance; Clone repeats the call for each copy.
			RegisterXmlSerializableMembers();
		}
		#endregion

		#region Public methods
		public override string ReportItemClassName
		{
			get { return ClassName; }
		}

		[Browsable(false)] // currently the client needs to use TablixCell instead of Rectangle, so no need to show these properties
		[LCategory("Data"), LDisplayName("DataElementName"), LDescription("DataElementNameDesc")]
		public string DataElementName
		{
			get
			{
				return _DataElementName;
			}
			set
			{
				// Equal values return early, so reassigning the current value neither creates an
				// undo entry nor marks the item dirty.
				if (Equals(_DataElementName, value))
					return;

				// The transaction is created before the field changes so it holds the old value.
				// When CreateTransaction returns no transaction, the change is still applied and
				// nothing is committed.
				using ( Transaction transaction = PropertyCommand<string>.CreateTransaction( UndoPolicy, Strings.DataElementNameSet, this, "DataElementName", _DataElementName ) )
				{
					_DataElementName = value;
					IsDirty = true;
					if(transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable(false)] // currently the client needs to use TablixCell instead of Rectangle, so no need to show these properties
		[LCategory("Data"), LDisplayName("DataElementOutput"), LDescription("DataElementOutputDesc")]
		public DataElementOutput DataElementOutput
		{
			get
			{
				return _DataElementOutput;
			}
			set
			{
				if (Equals(_DataElementOutput, value))
					return;
				// Same pattern as DataElementName: the old value is recorded, the field set, the
				// item marked dirty and the transaction committed if one exists.
				using ( Transaction transaction = PropertyCommand<DataElementOutput>.CreateTransaction( UndoPolicy, Strings.DataElementOutputSet, this, "DataElementOutput", _DataElementOutput ) )
				{
					_DataElementOutput = value;
					IsDirty = true;
					if(transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable(true), LCategory("Layout"), LDisplayName("PageBreakAtStart"), LDescription("PageBreakAtStartDesc")]
		public bool PageBreakAtStart
		{
			get
			{
				return _PageBreakAtStart;
			}
			set
			{
				if (Equals(_PageBreakAtStart, value))
					return;
				using ( Transaction transaction = PropertyCommand<bool>.CreateTransaction( UndoPolicy, Strings.PageBreakAtStartSet, this, "PageBreakAtStart", _PageBreakAtStart ) )
				{
					_PageBreakAtStart = value;
					IsDirty = true;
					if(transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable(true), LCategory("Layout"), LDisplayName("PageBreakAtEnd"), LDescription("PageBreakAtEndDesc")]
		public bool PageBreakAtEnd
		{
			get
			{
				return _PageBreakAtEnd;
			}
			set
			{
				if (Equals(_PageBreakAtEnd, value))
					return;
				using ( Transaction transaction = PropertyCommand<bool>.CreateTransaction( UndoPolicy, Strings.PageBreakAtEndSet, this, "PageBreakAtEnd", _PageBreakAtEnd ) )
				{
					_PageBreakAtEnd = value;
					IsDirty = true;
					if(transaction != null)
						transaction.Commit();
				}
			}
		}
		#endregion

		#region Overriden public methods
		public override bool IsDesignMode
		{
			set
			{
				// Design mode is pushed down to every child so children match their container.
				base.IsDesignMode = value;
				_reportItems.SetDesignMode(value);
			}
		}

		public override bool IsDirty
		{
			get
			{
				// The rectangle counts as dirty when either its own flag or its child collection
				// reports changes.
				if (base.IsDirty)
					return true;

				if (_reportItems.IsDirty)
					return true;

				return false;
			}
			set
			{
				// Only the rectangle's own flag is set here, so assigning false leaves dirty
				// children dirty; ResetDirty clears both levels.
				base.IsDirty = value;
			}
		}

		public override void ResetDirty()
		{
			base.ResetDirty();

			_reportItems.ResetDirty();
		}

		public override object Clone()
		{
			var rectangleReportItem = (RectangleReportItem)base.Clone();

			// The children are cloned with the new rectangle as their owner, so the two rectangles
			// do not share a child collection.
			rectangleReportItem._reportItems = _reportItems.Clone(rectangleReportItem);
			// Subscribers of the original are dropped so they are not notified about changes to
			// the copy.
			rectangleReportItem.ReportItemZindexChanged = null;
			rectangleReportItem.ReportItemsChanged = null;


			// The registered delegates capture the instance they were created on, so the copy
			// registers its own set that reads and writes its own fields.
			rectangleReportItem.RegisterXmlSerializableMembers();

			return rectangleReportItem;
		}
		#endregion

		#region IInternalReportItemsContainer members
		/// <summary>
		/// Nothing is done before a child changes; only the completed change is reported.
		/// </summary>
		void IInternalReportItemsContainer.OnReportItemChanging(ReportItem item, CollectionChangeAction action)
		{
		}
		void IInternalReportItemsContainer.OnReportItemChanged(ReportItem item, CollectionChangeAction action)
		{
			// Forwards a child collection change as ReportItemsChanged, with this rectangle as
			// sender.
			if (ReportItemsChanged != null)
				ReportItemsChanged(this, new CollectionChangeEventArgs(action, item));
		}

		[Browsable(false)]
		public ICollection<string> ToggleItems
		{
			// Recomputed from the current children on each read, not cached.
			get { return ContainerModelHelper.GetToggleItemNames(ReportItems); }
		}

		[Browsable(false)]
		public ICollection DataRegionNames
		{
			get { return ContainerModelHelper.GetDataRegionNames(ReportItems); }
		}

		void IInternalReportItemsContainer.OnReportItemBroughtToFront(ReportItem reportItem)
		{
			// Z-order changes are carried out by the child collection itself.
			_reportItems.BringReportItemToFront(reportItem);
		}

		void IInternalReportItemsContainer.OnReportItemSentToBack(ReportItem reportItem)
		{
			_reportItems.SendReportItemToBack(reportItem);
		}

		public void OnReportItemZindexChanged(ReportItem itemInAction)
		{
			if (ReportItemZindexChanged != null)
				ReportItemZindexChanged(this, new ReportItemEventArgs(itemInAction));
		}
		#endregion IInternalReportItemsContainer members

		#region IReportItemsContainer members
		[Browsable(false)]
		public ICollection<ReportItem> ReportItems
		{
			get { return _reportItems; }
		}
		#endregion

		#region Public events
		public event EventHandler<ReportItemEventArgs> ReportItemZindexChanged;
		public event CollectionChangeEventHandler ReportItemsChanged;
		#endregion

		#region Private methods
		private void RegisterXmlSerializableMembers()
		{

			// Report items are read into the existing collection object rather than replacing it,
			// so the collection keeps this rectangle as its owner.
			RegisterXmlSerializableMember(
				new CollectionXmlSerializableMemberDescriptor(
					"ReportItems",
					() => _reportItems,
					(reader) =>
					{
						XmlDeserializationUtils.ReadXmlSerializableMember(reader, _reportItems);
					}));

			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<bool>(
					"PageBreakAtStart",
					() => _PageBreakAtStart,
					delegate(XmlReader reader) { _PageBreakAtStart = XmlDeserializationUtils.DeserializeBoolMember(reader); }));

			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<bool>(
					"PageBreakAtEnd",
					() => _PageBreakAtEnd,
					delegate(XmlReader reader) { _PageBreakAtEnd = XmlDeserializationUtils.DeserializeBoolMember(reader); }));

			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<string>(
					"DataElementName",
					() => _DataElementName,
					delegate(XmlReader reader) { _DataElementName = XmlDeserializationUtils.DeserializeStringMember(reader); }));

			// The enum member uses an enum-specific descriptor and reader rather than the generic
			// ones used for bool and string.
			RegisterXmlSerializableMember(
				new EnumXmlSerializableMemberDescriptor<DataElementOutput>(
					"DataElementOutput",
					() => _DataElementOutput,
					delegate(XmlReader reader) { _DataElementOutput = XmlDeserializationUtils.DeserializeEnumMember<DataElementOutput>(reader); }));
		}
		#endregion

		#region Public constants
		/// <summary>
		/// Returned by ReportItemClassName as this item's class name.
		/// </summary>
		public const string ClassName = "Rectangle";
		#endregion

		#region Private fields
		/// <summary>
		/// Not readonly because Clone replaces it with a copy owned by the cloned rectangle.
		/// </summary>
		private ReportItemsCollection _reportItems;
		private string _DataElementName;
		private DataElementOutput _DataElementOutput;
		private bool _PageBreakAtStart;
		private bool _PageBreakAtEnd;
		#endregion
	}
}
