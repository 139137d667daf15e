using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel {
	/// <summary>
	/// Abstract base class for all report entity.
	/// </summary>
	public abstract class ReportItem : ReportWidget, IOwnedObject<IInternalReportItemsContainer>, INamed {
		/// <summary>
		/// Initializes the newly created instance of <see cref="ReportItem"/>
		/// </summary>
		protected ReportItem() {
			Visibility = new VisibilityDescriptor {
				Owner = this
			};
			RegisterXmlSerializableMembers();
		}

		/// <summary>
		/// Initializes the newly created instance of <see cref="ReportItem"/>
		/// </summary>
		/// <param name="name">Report item name</param>
		protected ReportItem(string name)
			: this() {
			_Name = name;
		}

		#region Properties

		/// <summary>
		/// Gets the name of report item type
		/// </summary>
		/// <value>
		/// The name of report item type.
		/// </value>
		[Browsable(false)]
		public abstract string ReportItemClassName { get; }

		/// <summary>
		/// Determinates the conditions under which report item should be rendered or not. 
		/// </summary>
		[LDisplayName("ReportItemVisibility")]
		[LDescription("ReportItemVisibilityDesc")]
		[LCategory("Layout")]
		public VisibilityDescriptor Visibility { get; private set; }

		public override IServiceProvider ExternalServices {
			get {
				return Owner == null ? null : ((IReportItemsContainer)Owner).ExternalServices;
			}
		}

		/// <summary>
		/// Gets or sets the report item location.
		/// </summary>
		/// <remarks>
		/// Report item location determines its top-left corner position within the report item container.
		/// </remarks>
		[LDisplayName("Location")]
		[LDescription("LocationDesc")]
		[LCategory("Layout")]
		public Size Location {
			get {
				// Inside a cell the item has no own position, so Location reads as zero even
				// though Left and Top keep their stored values.
				return IsNestedInCell ? new Size() : new Size(Left, Top);
			}
			set {
				// Left and Top are grouped into one undo sequence so a single undo restores both;
				// sq may be null when the undo policy records nothing.
				using (TransactionSequence sq = TransactionSequence.Create(UndoPolicy, Strings.LocationDesc)) {
					Left = value.X;
					Top = value.Y;

					if (sq != null)
						sq.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of report item.
		/// </summary>
		/// <value>
		/// The size of report item.
		/// </value>
		/// <remarks>
		/// Size of report item represents the rectangle within report item container which displays report item.
		/// All report item contents must fit within its dimensions.
		/// </remarks>
		[LDisplayName("Size")]
		[LDescription("SizeDesc")]
		[LCategory("Layout")]
		public Size Size {
			get {
				return new Size(Width, Height);
			}
			set {
				// Width and Height share one undo sequence; either setter may throw on an
				// out-of-range value, ending the sequence without a commit.
				using (TransactionSequence sq = TransactionSequence.Create(UndoPolicy, Strings.SizeDesc)) {
					Width = value.X;
					Height = value.Y;

					if (sq != null)
						sq.Commit();
				}
			}
		}

		[Browsable(true)]
		[Editor(typeof(ExpressionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[LCategory("Misc")]
		[LDisplayName("Label")]
		[LDescription("LabelDesc")]
		public string Label {
			get {
				return _label;
			}
			set {
				if (Equals(_label, value))
					return;

				using (Transaction tx = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.LabelSet, this, "Label", _label)) {
					_label = value;
					this.IsDirty = true;

					if (tx != null)
						tx.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the report item z-order index.
		/// </summary>
		[Browsable(false)]
		public int ZIndex {
			get {
				return _ZIndex;
			}
			set {
				// Negative stacking indices are rejected before any change or undo step is made.
				Constraints.CheckBounds(value, 0, int.MaxValue, "value");

				if (Equals(_ZIndex, value))
					return;

				using (Transaction tx = PropertyCommand<int>.CreateTransaction(UndoPolicy, Strings.ZIndexSet, this, "ZIndex", _ZIndex)) {
					_ZIndex = value;
					IsDirty = true;

					if (tx != null)
						tx.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the report item width.
		/// </summary>
		[Browsable(false)]
		public virtual Dimension Width {
			get {
				Dimension width;
				// Nested items report the width held by the cell helper; the stored field is used
				// only when the helper has no value.
				if (_isNestedInCell && CellularReportItemsContainerHelper.TryGetNestedReportItemWidth(this, out width)) {
					return width;
				}
				return _Width;
			}
			set {
				// For an item nested in a cell, width belongs to the cell helper; when it accepts
				// the value, no range check, undo step or WidthChanged event happens here.
				if (_isNestedInCell && CellularReportItemsContainerHelper.TrySetNestedReportItemWidth(this, value)) {
					return;
				}

				if (Equals(_Width, value))
					return;

				// Lines may be zero wide; other items must be at least SectionWidthMin wide. The
				// message shows the section height and width limits together.
				Dimension sectionWidthMin = this is LineReportItem ? ReportLayoutConstants.ZeroDimension : ReportLayoutConstants.SectionWidthMin;
				if ((value.Pixels > ReportLayoutConstants.SectionWidthMax.Pixels || value.Pixels < sectionWidthMin.Pixels)) {
					throw new ArgumentOutOfRangeException(
						string.Format(
							Strings.ReportItemSizeOutOfRange,
							ReportLayoutConstants.SectionHeightMin.ToString(DimensionUnit.Cm),
							ReportLayoutConstants.SectionHeightMax.ToString(DimensionUnit.Cm),
							ReportLayoutConstants.SectionWidthMin.ToString(DimensionUnit.Cm),
							ReportLayoutConstants.SectionWidthMax.ToString(DimensionUnit.Cm)
						)
					);
				}

				using (Transaction tx = CreatePropertyChangeUndoTransaction(Strings.WidthSet, "Width", _Width)) {
					_Width = value;
					IsDirty = true;
					OnWidthChanged();

					if (tx != null)
						tx.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the report item left position.
		/// </summary>
		[Browsable(false)]
		public Dimension Left {
			get {
				return _Left;
			}
			set {
				if (Equals(_Left, value))
					return;

				using (Transaction tx = CreatePropertyChangeUndoTransaction(Strings.LeftSet, "Left", _Left)) {
					_Left = value;
					IsDirty = true;
					OnLeftChanged();

					if (tx != null)
						tx.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the report item top position.
		/// </summary>
		[Browsable(false)]
		public Dimension Top {
			get {
				return _Top;
			}
			set {
				if (Equals(_Top, value))
					return;

				using (Transaction tx = CreatePropertyChangeUndoTransaction(Strings.TopSet, "Top", _Top)) {
					_Top = value;
					IsDirty = true;
					OnTopChanged();

					if (tx != null)
						tx.Commit();
				}
			}
		}

		/// <summary>
		/// Gets the height.
		/// </summary>
		public override Dimension Height {
			get {
				Dimension height;
				return _isNestedInCell && CellularReportItemsContainerHelper.TryGetNestedReportItemHeight(this, out height)
						   ? height
						   : base.Height;
			}
			set {
				if (_isNestedInCell && CellularReportItemsContainerHelper.TrySetNestedReportItemHeight(this, value)) {
					return;
				}
				base.Height = value;
			}
		}


		/// <summary>
		/// Gets the report template that this report entity is member of.
		/// </summary>
		public override ReportTemplate ReportTemplate {
			get {
				var reportSection = Owner as ReportWidget;
				return reportSection == null ? null : reportSection.ReportTemplate;
			}
		}

		/// <summary>
		/// Gets or sets the report item name which identifies report entity uniquely in the container.
		/// </summary>
		/// <remarks>
		/// Report item names must be unique within a container.
		/// 
		/// Report item names must comply with the CLS type member name restrictions:
		/// 1) the name must be composed of letters, digits, underscore (_), plus sign (+), and dash (-);
		/// 2) name must begin with a letter or underscore.
		/// </remarks>
		[Browsable(true)]
		[LCategory("Design")]
		[LDisplayName("Name")]
		[LDescription("NameDesc")]
		[UniqueMember]
		public string Name {
			get {
				return _Name;
			}
			set {
				Constraints.CheckNotNullOrEmpty(value, "value");

				// Setting a name equal to the current one is a no-op; uniqueness and CLS checks
				// run after that shortcut and before the null-name shortcut.
				if (Equals(_Name, value))
					return;

				CheckNameIsUniqueAndClsCompliant(value);

				// A null name means the item was never named or was reset by ResetIdentification;
				// the first assignment raises NameChanged but records no undo step and does not
				// mark the item dirty.
				if (_Name == null) {
					ReplaceNullName(value);
					return;
				}

				using (Transaction tx = CreatePropertyChangeUndoTransaction(Strings.NameSet, "Name", _Name)) {
					_Name = value;
					this.IsDirty = true;
					OnNameChanged();

					if (tx != null)
						tx.Commit();
				}
			}
		}


		internal bool IsNestedInCell {
			get {
				return _isNestedInCell;
			}
			set {
				// Location is announced as changed because its getter depends on this flag. No
				// equality check is made, so setting the same value still records an undo step.
				using (var tx = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.IsNestedInCellChanged, this, "IsNestedInCell", IsNestedInCell)) {
					_isNestedInCell = value;
					OnPropertyChanged("Location");
					if (tx != null)
						tx.Commit();
				}
			}
		}


		IInternalReportItemsContainer IOwnedObject<IInternalReportItemsContainer>.Owner {
			get {
				return Owner;
			}
			set {
				Owner = value;
			}
		}

		/// <summary>
		/// Gets or sets the owner of this report item.
		/// </summary>
		/// <remarks>
		/// The report item owner can only be a report section or another report item.
		/// This property should be used by the report item only.
		/// </remarks>
		[Browsable(false)]
		internal IInternalReportItemsContainer Owner {
			get {
				return _owner;
			}
			set {
				// Reassigning the same owner raises no OwnerChanged event. Owner changes are not
				// recorded for undo.
				if (_owner == value)
					return;
				_owner = value;
				OnOwnerChanged();
			}
		}

		/// <summary>
		/// Gets or sets the bookmark.
		/// </summary>
		/// <value>
		/// The bookmark.
		/// </value>
		[Browsable(true)]
		[TypeConverter(typeof(Expression.StringConverter))]
		[Editor(typeof(ExpressionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[LCategory("Misc")]
		[LDisplayName("Bookmark")]
		[LDescription("BookmarkDesc")]
		public string BookMark {
			get {
				return _bookMark;
			}
			set {
				if (Equals(_bookMark, value))
					return;


				using (Transaction tx = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.BookMarkSet, this, "BookMark", _bookMark)) {
					_bookMark = value;
					this.IsDirty = true;

					if (tx != null)
						tx.Commit();
				}
			}
		}


		/// <summary>
		/// Gets or sets the tooltip.
		/// </summary>
		/// <value>
		/// The tooltip.
		/// </value>
		[Browsable(false)]
		[LCategory("Misc")]
		[LDisplayName("ToolTip")]
		[LDescription("ToolTipDesc")]
		[Editor(typeof(ExpressionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ToolTip {
			get {
				return _ToolTip;
			}
			set {
				if (Equals(_ToolTip, value))
					return;


				using (Transaction tx = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.ToolTipSet, this, "ToolTip", _ToolTip)) {
					_ToolTip = value;
					IsDirty = true;

					if (tx != null)
						tx.Commit();
				}
			}
		}

		[Browsable(false)]
		[LCategory("Layout")]
		[LDisplayName("RepeatWith")]
		[LDescription("RepeatWithDesc")]
		[TypeConverter(typeof(RepeatWithTypeConverter))]
		public string RepeatWith {
			get {
				return _repeatWith;
			}
			set {
				if (value == RepeatWith)
					return;

				using (Transaction tx = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.RepeatWithSet, this, "RepeatWith", RepeatWith)) {
					_repeatWith = value;
					IsDirty = true;

					if (tx != null)
						tx.Commit();
				}
			}
		}

		private class RepeatWithTypeConverter : StringConverter {
			public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context) {
				// Only the listed data region names may be chosen; free text is not accepted.
				return true;
			}

			public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) {
				return true;
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
				if (context != null) {
					var wrapper = context.Instance as CustomTypeDescriptorWrapper;
					if (wrapper != null) {
						// The grid wraps the selection; the first selected item's owner supplies
						// the data region names offered for all selected items.
						var reportItems = wrapper.Unwrap as System.Collections.IList;

						if (reportItems != null && reportItems.Count > 0) {
							var reportItem = reportItems[0] as ReportItem;
							if (reportItem != null && reportItem.Owner != null)
								return new StandardValuesCollection(reportItem.Owner.DataRegionNames);
						}
					}
				}

				return base.GetStandardValues(context);
			}
		}


		#endregion


		#region IHasOwner members

		/// <summary>
		/// Gets the root owner of specified report entity.
		/// </summary>
		[Browsable(false)]
		public ReportSection OwnerSection {
			get {
				if (Owner != null) {
					ReportSection section = Owner as ReportSection;
					if (section != null)
						return section;

					ReportItem reportItem = Owner as ReportItem;
					if (reportItem != null)
						return reportItem.OwnerSection;
				}

				return null;
			}
		}

		#endregion IHasOwner members


		#region Events


		/// <summary>
		/// Invokes whenever the report item owner changes.
		/// </summary>
		public event EventHandler OwnerChanged;

		/// <summary>
		/// Invokes whenever all cached representations of the report item should be reset.
		/// </summary>
		/// <remarks>
		/// Report item output representation must be regenerated after this event was fired.
		/// </remarks>
		public event EventHandler ViewReloadRequired;

		/// <summary>
		/// Invokes whenever the report item Width is changed.
		/// </summary>
		public event PropertyChangedEventHandler WidthChanged;

		private void OnWidthChanged() {
			var handler = WidthChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs("Width"));
			}
		}

		/// <summary>
		/// Invokes whenever the report item Left is changed.
		/// </summary>
		public event PropertyChangedEventHandler LeftChanged;

		private void OnLeftChanged() {
			var handler = LeftChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs("Left"));
			}
		}

		/// <summary>
		/// Invokes whenever the report item Top is changed.
		/// </summary>
		public event PropertyChangedEventHandler TopChanged;

		private void OnTopChanged() {
			var handler = TopChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs("Top"));
			}
		}

		/// <summary>
		/// Invokes whenever the report item Name is changed.
		/// </summary>
		public event PropertyChangedEventHandler NameChanged;

		private void OnNameChanged() {
			var handler = NameChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs("Name"));
			}
		}

		#endregion


		#region IDirtiable members

		public override bool IsDesignMode {
			set {
				base.IsDesignMode = value;
				// Design mode is passed on to Visibility so both stay in the same mode.
				Visibility.IsDesignMode = value;
			}
		}

		public override bool IsDirty {
			get {
				// The item counts as changed if either its own state or its visibility settings
				// changed; ResetDirty clears both.
				if (base.IsDirty)
					return true;
				if (Visibility.IsDirty)
					return true;
				return false;
			}
			set {
				base.IsDirty = value;
			}
		}

		public override void ResetDirty() {
			base.ResetDirty();
			Visibility.ResetDirty();
		}

		#endregion


		/// <summary>
		/// Fires ViewReloadRequired event.
		/// </summary>
		protected internal void ReloadView() {
			// Reload requests are suppressed while view updates are locked, and skipped when
			// nobody listens.
			if (LockViewUpdateCount == 0 && ViewReloadRequired != null) {
				ViewReloadRequired(this, null);
			}
		}


		private void OnOwnerChanged() {
			var handler = OwnerChanged;
			if (handler != null) {
				handler(this, null);
			}
		}

		private void RegisterXmlSerializableMembers() {

			RegisterXmlSerializableMember(
				new ConditionalXmlSerializableMemberDescriptor<Dimension>(
					"Left",
					() => { return _Left; },
					reader => { _Left = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader); },
					c => !_isNestedInCell)
			);


			RegisterXmlSerializableMember(
				new ConditionalXmlSerializableMemberDescriptor<Dimension>(
					"Top",
					() => { return _Top; },
					reader => { _Top = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader); },
					c => !_isNestedInCell)
			);

			RegisterXmlSerializableMember(
				new PersistentXmlSerializableMemberDescriptor<Dimension>(
					"Width",
					() => { return _Width; },
					reader => { _Width = GetWidth(XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader)); }
				)
			);

			RegisterXmlSerializableMember(
				new PersistentXmlSerializableMemberDescriptor<Dimension>(
					"Height",
					() => { return Height; },
					reader => { Height = GetHeight(XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader)); }
				)
			);

			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<int>(
					"ZIndex",
					() => { return _ZIndex; },
					reader => { _ZIndex = XmlDeserializationUtils.DeserializeIntMember(reader); }
				)
			);

			RegisterXmlSerializableMember(
				new ConditionalXmlSerializableMemberDescriptor<VisibilityDescriptor>(
					"Visibility",
					() => { return Visibility; },
					reader => { XmlDeserializationUtils.ReadXmlSerializableMember(reader, Visibility); },
					value => value != null && value.IsOverridden)
			);
			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<string>(
					"Label",
					() => { return _label; },
					reader => { _label = XmlDeserializationUtils.DeserializeStringMember(reader); }
				)
			);

			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<string>(
					"Bookmark",
					() => { return _bookMark; },
					reader => { _bookMark = XmlDeserializationUtils.DeserializeStringMember(reader); }
				)
			);

			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<string>(
					"ToolTip",
					() => { return _ToolTip; },
					reader => { _ToolTip = XmlDeserializationUtils.DeserializeStringMember(reader); }
				)
			);
		}

		private Dimension GetHeight(Dimension height) {
			var minHeight = this is LineReportItem ? ReportLayoutConstants.ZeroDimension : ReportLayoutConstants.SectionHeightMin;
			if (height < minHeight) {
				return minHeight;
			}
			return height;
		}

		private Dimension GetWidth(Dimension width) {
			// Lines may collapse to zero; other items are held to the section width minimum. A
			// width of zero on a text item, for instance, becomes SectionWidthMin.
			var minWidth = this is LineReportItem ? ReportLayoutConstants.ZeroDimension : ReportLayoutConstants.SectionWidthMin;
			if (width < minWidth) {
				return minWidth;
			}
			return width;
		}

		public override void OnSizeUnitChanged(DimensionUnit newDimensionUnit) {
			base.OnSizeUnitChanged(newDimensionUnit);

			// Width is converted to the new unit here and WidthChanged raised so listeners redraw
			// with the converted value.
			_Width.OnSizeUnitChanged(newDimensionUnit);
			OnWidthChanged();
		}

		#region IXmlSerializable members

		public override void WriteXml(XmlWriter writer) {
			// Name is written as an attribute ahead of the base content, and can be null after
			// ResetIdentification.
			writer.WriteAttributeString("Name", _Name);
			base.WriteXml(writer);
		}

		#endregion IXmlSerializable members


		#region ICloneable members

		public override object Clone() {
			ReportItem reportItem = (ReportItem)base.Clone();

			// Visibility is deep-copied and re-owned so the clone's visibility state and dirty
			// tracking stay independent of the source item.
			reportItem.Visibility = (VisibilityDescriptor)Visibility.Clone();
			reportItem.Visibility.Owner = reportItem;

			// The clone comes from base.Clone, so without these resets it would still share the
			// original's owner and event subscribers, and edits to the copy would notify listeners
			// of the original.
			reportItem.Owner = null;
			reportItem.LeftChanged = null;
			reportItem.WidthChanged = null;
			reportItem.TopChanged = null;
			reportItem.NameChanged = null;
			reportItem.OwnerChanged = null;
			reportItem.ViewReloadRequired = null;

			// Serializable members are re-registered because the descriptors registered in the
			// constructor capture the original instance's fields in their lambdas; the clone would
			// otherwise read and write the source item's values.
			reportItem.RegisterXmlSerializableMembers();

			return reportItem;
		}

		#endregion ICloneable members


		public void ResetIdentification() {
			// Clears stacking order and name so a copy can be given a fresh identity, typically
			// through AcquireNewName.
			_ZIndex = 0;
			_Name = null;
		}

		public void AcquireNewName(IServiceProvider services) {
			IReportItemNameCreationService service =
				(IReportItemNameCreationService)services.GetService(typeof(IReportItemNameCreationService));
			if (service == null) {
				throw new ReportingException(string.Format(Strings.ServiceNotAvailable, "IReportItemNameCreationService"));
			}
			// The generated name is stored directly, skipping the uniqueness check, undo and
			// NameChanged.
			_Name = service.CreateReportItemName(GetType());
		}

		[Browsable(false)]
		public string FullName {
			get {
				return Name;
			}
		}

		[Browsable(false)]
		public bool IsVisibleName {
			get {
				return true;
			}
		}

		private void ReplaceNullName(string value) {
			_Name = value;
			OnNameChanged();
		}

		private void CheckNameIsUniqueAndClsCompliant(string value) {
			// Without an owner chain there are no external services, so a detached item accepts
			// any non-empty name unchecked.
			if (ExternalServices == null)
				return;

			IReportItemNameCreationService service = (IReportItemNameCreationService)ExternalServices.GetService(typeof(IReportItemNameCreationService));
			if (service == null)
				throw new ReportingException(Strings.FailedToGetReportItemNameCreationService);

			if (service.CheckNameExists(value))
				throw new ArgumentException(Strings.ReportItemNameMustBeUnique);

			if (!StringUtilities.IsValidCLSName(value))
				throw new ArgumentException(Strings.ReportItemNameMustBeClsCompliant);
		}

		#region Fields

		private Dimension _Width;
		private Dimension _Left;
		private Dimension _Top;
		private string _Name;
		private IInternalReportItemsContainer _owner;
		private string _label;
		private int _ZIndex;
		private string _bookMark;
		private string _ToolTip;
		private bool _isNestedInCell;
		private string _repeatWith;

		#endregion
	}
}
