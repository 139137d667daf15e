/*
 * Models a chart report item in the report designer: a data region holding a title, a legend, two
 * axes, 3D and plot-area settings, series and category groupings, and chart data made of series of
 * data points holding data values. Property setters wrap each change in an undo transaction, mark
 * the item dirty and raise a per-property event, and a ChartType change also resets the subtype
 * and reshapes the data to suit the new type. Scatter and Bubble are multivalue types, whose data
 * is kept as one series with one data point whose value list has a fixed length for the type. When
 * series or series groupings are added or removed, a static series grouping is rebalanced to match
 * the series. Dirty state, design mode, cloning and XML serialization are all spread across the
 * owned sub-objects.
 */
#region Using Directives



using System;

using System.Collections.Generic;

using System.ComponentModel;



using Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors;



using Ralvatix.Reporting.Core.DesignerModel.Utils;

using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;



using Ralvatix.Reporting.Core.Resources;


using Ralvatix.Tools.UndoServices;

using Ralvatix.Tools.Utilities;



#endregion // Using Directives



namespace Ralvatix.Reporting.Core.DesignerModel.Chart

{

	/// <summary>
	/// The provider type given here controls how the designer describes this item's properties.
	/// </summary>
	[TypeDescriptionProvider(typeof(ChartReportItemTypeDescriptionProvider))]

	public class ChartReportItem : DataRegion, IInitializableReportItem

	{

		/// <summary>
		/// Value returned by ReportItemClassName for every chart item.
		/// </summary>
		public const string ClassName = "Chart";



		/// <summary>
		/// Property names passed to the change events and undo transactions;
		/// ChartElementOutputPropertyName is also used as the XML member name for that value.
		/// </summary>
		private const string ChartSubtypePropertyName = "ChartSubtype";

		private const string PointWidthPropertyName = "PointWidth";

		private const string PalettePropertyName = "Palette";

		private const string ChartElementOutputPropertyName = "ChartElementOutput";



		/// <summary>
		/// Backing fields for the chart properties; the XML reader delegates assign them directly,
		/// which bypasses the setters' undo, dirty and event logic.
		/// </summary>
		private ChartType _ChartType;

		private ChartSubType _ChartSubtype;

		private int _PointWidth;

		private ChartPalette _Palette;

		private ChartElementOutput _chartElementOutput;



		#region Public listenable events

		#region Chart custom events

		#region Chart properties and Style properties changed



		/// <summary>
		/// Raised after ChartType changes, before the subtype and the data are reshaped for the new
		/// type.
		/// </summary>
		public event PropertyChangedEventHandler ChartTypeChanged;

		private const string ChartTypePropertyName = "ChartType";



		private void OnChartTypeChanged()

		{

			// Copying the delegate first means a handler removed between the null check and the
			// call cannot leave a null to invoke; the other raisers in this class follow the same
			// pattern.
			PropertyChangedEventHandler propertyChanged = ChartTypeChanged;

			if (propertyChanged != null)

				propertyChanged(this, new PropertyChangedEventArgs(ChartTypePropertyName));

		}



		public event PropertyChangedEventHandler ChartSubtypeChanged;

		private void OnChartSubtypeChanged()

		{

			PropertyChangedEventHandler propertyChanged = ChartSubtypeChanged;

			if (propertyChanged != null)

				propertyChanged(this, new PropertyChangedEventArgs(ChartSubtypePropertyName));

		}



		public event PropertyChangedEventHandler PointWidthChanged;

		private void OnPointWidthChanged()

		{

			PropertyChangedEventHandler propertyChanged = PointWidthChanged;

			if (propertyChanged != null)

				propertyChanged(this, new PropertyChangedEventArgs(PointWidthPropertyName));

		}



		public event PropertyChangedEventHandler PaletteChanged;

		private void OnPaletteChanged()

		{

			PropertyChangedEventHandler propertyChanged = PaletteChanged;

			if (propertyChanged != null)

				propertyChanged(this, new PropertyChangedEventArgs(PalettePropertyName));

		}

		#endregion



		#region Title events



		/// <summary>
		/// Created in the constructor and replaced only by Clone; the private setter stops callers
		/// from swapping it.
		/// </summary>
		[LCategory("Layout")]

		[LDisplayName("ChartTitle")]

		[LDescription("ChartTitleDesc")]

		public Title Title { get; private set; }



		/// <summary>
		/// Subscriptions are stored on the current Title object rather than on the chart, so they
		/// stay with that instance.
		/// </summary>
		public event PropertyChangedEventHandler TitleCaptionChanged

		{

			add { Title.CaptionChanged += value; }

			remove { Title.CaptionChanged -= value; }

		}



		public event PropertyChangedEventHandler TitlePositionChanged

		{

			add { Title.PositionChanged += value; }

			remove { Title.PositionChanged -= value; }

		}

		#endregion



		#region Grouping events



		/// <summary>
		/// Raised through the matching internal On methods below; Clone clears all nine grouping
		/// events on the copy.
		/// </summary>
		public event EventHandler<ChartSeriesEventArgs> ChartSeriesAdded;



		public event EventHandler<ChartSeriesEventArgs> ChartSeriesRemoved;



		public event EventHandler<ChartSeriesEventArgs> ChartSeriesChanged;



		public event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingAdded;



		public event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingRemoved;



		public event EventHandler<DataGroupingEventArgs<CategoryGrouping>> CategoryGroupingChanged;



		public event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingAdded;



		public event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingRemoved;



		public event EventHandler<DataGroupingEventArgs<SeriesGrouping>> SeriesGroupingChanged;

		#endregion // Grouping events



		#region Chart Data Events



		/// <summary>
		/// DataValue events identify the series by its index in ChartData rather than by reference.
		/// </summary>
		public event EventHandler<DataValueEventArgs> DataValueAdded;



		public event EventHandler<DataValueEventArgs> DataValueRemoved;



		public event EventHandler<DataValueEventArgs> DataValueChanged;



		/// <summary>
		/// Raised with null event args once a chart type change has reshaped the data.
		/// </summary>
		public event EventHandler ChartDataChanged;

		#endregion // Chart Data Events

		#endregion // Chart custom events



		#region Chart Sevice integration events

		#region Chart Legend

		/// <summary>
		/// Like the title events, these pass the subscription on to the Legend instance, so Clone's
		/// clearing of the chart's event fields does not touch them.
		/// </summary>
		public event PropertyChangedEventHandler LegendVisibleChanged

		{

			add { Legend.VisibleChanged += value; }

			remove { Legend.VisibleChanged -= value; }

		}



		public event PropertyChangedEventHandler LegendPositionChanged

		{

			add { Legend.PositionChanged += value; }

			remove { Legend.PositionChanged -= value; }

		}



		public event PropertyChangedEventHandler LegendLayoutChanged

		{

			add { Legend.LayoutChanged += value; }

			remove { Legend.LayoutChanged -= value; }

		}



		public event PropertyChangedEventHandler LegendInsidePlotAreaChanged

		{

			add { Legend.InsidePlotAreaChanged += value; }

			remove { Legend.InsidePlotAreaChanged -= value; }

		}

		#endregion // Chart Legend

		#endregion // Chart Sevice integration events

		#endregion // Public listenable events



		#region Constructors

		/// <summary>
		/// Every sub-object is created with Owner set to this chart, and the default size is 3 by 2
		/// inches; RegisterXmlSerializableMembers runs last, after all sub-objects exist.
		/// </summary>
		public ChartReportItem()

		{

			Title = new Title { Owner = this };

			SeriesGroupings = new SeriesGroupings(this);

			CategoryGroupings = new CategoryGroupings(this);

			ChartData = new ChartData(this);

			Legend = new Legend {Owner = this};

			CategoryAxis = new Axis {Owner = this};

			ValueAxis = new Axis {Owner = this};

			ThreeDProperties = new ThreeDProperties {Owner = this};

			PlotAreaStyle = new PlotAreaStyleDescriptor {Owner = this};



			Width = new Dimension(3d, DimensionUnit.Inch);

			Height = new Dimension(2d, DimensionUnit.Inch);



			RegisterXmlSerializableMembers();

		}

		#endregion // Constructors



		#region IInitializableReportItem Members



		/// <summary>
		/// Sets the starting look of a newly placed chart: major grid lines, scalar mode and
		/// visibility are turned on for both axes. The width, height and services arguments are not
		/// used here, so the size set by the constructor is left as it is.
		/// </summary>
		public void Initialize(Dimension width, Dimension height, IServiceProvider services)

		{

			// Set the default style to Chart

			ValueAxis.MajorGridLines.ShowGridLines = true;

			ValueAxis.Scalar = true;

			ValueAxis.AxisVisible = true;



			CategoryAxis.MajorGridLines.ShowGridLines = true;

			CategoryAxis.Scalar = true;

			CategoryAxis.AxisVisible = true;

		}

		#endregion



		#region ReportItem Members



		#region ReportItem Properties



		public override string ReportItemClassName

		{

			get { return ClassName; }

		}



		#region Chart Custom Properties

		[LCategory("Appearance")]

		[LDisplayName("ChartType")]

		[LDescription("ChartTypeDesc")]

		public ChartType ChartType

		{

			get { return _ChartType; }

			set

			{

				// As in the other setters, assigning the current value does nothing: no
				// transaction is opened, the item is not marked dirty and no event is raised.
				if (Equals(_ChartType, value))

					return;



				// The old value goes into the transaction; for ChartType the override below builds
				// a ChartPropertyChangedUndoCommand instead of the base command.
				using (Transaction tran = CreatePropertyChangeUndoTransaction(Strings.ChartTypeSet, ChartTypePropertyName, _ChartType))

				{

					_ChartType = value;

					IsDirty = true;



					// The public event fires before the reshaping, so its handlers see the new
					// type together with the old subtype and the old data.
					OnChartTypeChanged();



					// Reshaping is skipped while UndoManager.Instance.IsInOperation is true.
					// Outside that state the subtype and data changes run before this transaction
					// is committed.
					if (!UndoManager.Instance.IsInOperation)

						OnChartTypeChangedInternal();



					// The factory may return null, so Commit is guarded.
					if (tran != null)

						tran.Commit();

				}

			}

		}



		[LCategory("Appearance")]

		[LDisplayName("ChartSubType")]

		[LDescription("ChartSubTypeDesc")]

		[TypeConverter(typeof(ChartSubTypeConverter))]

		public ChartSubType ChartSubtype

		{

			get { return _ChartSubtype; }

			set

			{

				if (Equals(_ChartSubtype, value))

					return;



				// Also reached from SetChartSubType while a ChartType change is in progress.
				using (Transaction tran = CreatePropertyChangeUndoTransaction(Strings.ChartSubtypeSet, ChartSubtypePropertyName, _ChartSubtype))

				{

					_ChartSubtype = value;

					IsDirty = true;



					OnChartSubtypeChanged();



					if (tran != null)

						tran.Commit();

				}

			}

		}



		[LCategory("Appearance")]

		[LDisplayName("PointWidth")]

		[LDescription("PointWidthDesc")]

		public int PointWidth

		{

			get { return _PointWidth; }

			set

			{

				if (Equals(_PointWidth, value))

					return;



				using (Transaction tran = CreatePropertyChangeUndoTransaction(Strings.PointWidthSet, PointWidthPropertyName, _PointWidth))

				{

					_PointWidth = value;

					IsDirty = true;



					OnPointWidthChanged();



					if (tran != null)

						tran.Commit();

				}

			}

		}



		[LCategory("Appearance")]

		[LDisplayName("ChartPalette")]

		[LDescription("ChartPaletteDesc")]

		public ChartPalette Palette

		{

			get { return _Palette; }

			set

			{

				if (Equals(_Palette, value))

					return;



				using (Transaction tran = CreatePropertyChangeUndoTransaction(Strings.PaletteSet, PalettePropertyName, _Palette))

				{

					_Palette = value;

					IsDirty = true;



					OnPaletteChanged();



					if (tran != null)

						tran.Commit();

				}

			}

		}

		#endregion // Chart Custom Properties



		#region Chart Grouping Properties



		[Browsable(false)]

		public SeriesGroupings SeriesGroupings { get; private set; }



		[Browsable(false)]

		public CategoryGroupings CategoryGroupings { get; private set; }



		[Browsable(false)]

		public ChartData ChartData { get; private set; }



		#endregion // Chart Grouping Properties



		#region Chart Service integration properties

		#region Legend Properties

		[LCategory("Layout")]

		[LDisplayName("ChartLegend")]

		[LDescription("ChartLegendDesc")]

		public Legend Legend { get; private set; }

		#endregion // Legend Properties



		#region Axis Properties



		[LCategory("Layout")]

		[LDisplayName("CategoryAxis")]

		[LDescription("CategoryAxisDesc")]

		public Axis CategoryAxis { get; private set; }



		[LCategory("Layout")]

		[LDisplayName("ValueAxis")]

		[LDescription("ValueAxisDesc")]

		public Axis ValueAxis { get; private set; }

		#endregion // Axis Properties



		#region ThreeDProperties Properties



		[LCategory("Layout")]

		[LDisplayName("ThreeDProperties")]

		[LDescription("ThreeDPropertiesDesc")]

		public ThreeDProperties ThreeDProperties { get; private set; }

		#endregion // ThreeDProperties Properties



		#region Style Properties



		[LDisplayName("ChartPlotAreaStyle")]

		[LDescription("ChartPlotAreaStyleDesc")]

		[LCategory("Layout")]

		public PlotAreaStyleDescriptor PlotAreaStyle { get; private set; }



		#endregion // Style Properties

		#endregion // Chart Service integration properties



		#region Special Properties



		[Browsable(false)]

		[LCategory("Data")]

		[LDisplayName("ChartElementOutput")]

		[LDescription("ChartElementOutputDesc")]

		public ChartElementOutput ChartElementOutput

		{

			get { return _chartElementOutput; }

			set

			{

				if (Equals(_chartElementOutput, value))

					return;



				// Unlike the other setters, this one builds its transaction directly through
				// PropertyCommand instead of the overridable CreatePropertyChangeUndoTransaction,
				// and it raises no change event.
				using (Transaction tran = PropertyCommand<ChartElementOutput>.CreateTransaction(UndoPolicy,Strings.ChartElementOutputSet, this, ChartElementOutputPropertyName, _chartElementOutput))

				{

					_chartElementOutput = value;

					IsDirty = true;



					if (tran != null)

						tran.Commit();

				}

			}

		}



		#endregion // Special Properties



		/// <summary>
		/// Only the setter is overridden: the value goes to the base and to every owned sub-object,
		/// and the collections take it through SetDesignMode.
		/// </summary>
		public override bool IsDesignMode

		{

			set

			{

				base.IsDesignMode = value;



				Title.IsDesignMode = value;



				SeriesGroupings.SetDesignMode(value);

				CategoryGroupings.SetDesignMode(value);

				ChartData.SetDesignMode(value);



				Legend.IsDesignMode = value;

				CategoryAxis.IsDesignMode = value;

				ValueAxis.IsDesignMode = value;

				ThreeDProperties.IsDesignMode = value;

				PlotAreaStyle.IsDesignMode = value;

			}

		}



		public override bool IsDirty

		{

			get

			{

				// The item counts as dirty if its own flag or any owned sub-object is dirty; the
				// checks stop at the first dirty one.
				if (base.IsDirty) return true;



				if (Title.IsDirty) return true;



				if (SeriesGroupings.IsDirty) return true;

				if (CategoryGroupings.IsDirty) return true;

				if (ChartData.IsDirty) return true;



				if (Legend.IsDirty) return true;

				if (CategoryAxis.IsDirty) return true;

				if (ValueAxis.IsDirty) return true;

				if (ThreeDProperties.IsDirty) return true;

				if (PlotAreaStyle.IsDirty) return true;



				return false;

			}

			// Sets only the item's own flag, so after assigning false the getter can still return
			// true through a sub-object; ResetDirty clears them all.
			set { base.IsDirty = value; }

		}



		// Property provides external code with getter of StaticSeris

		[Browsable(false)]

		public SeriesGrouping StaticSeriesGrouping

		{

			// Computed on every read by scanning SeriesGroupings; null when no grouping has static
			// members.
			get { return GetStaticSeriesGrouping(); }

		}



		#endregion // ReportItem Properties



		#region ReportItem Methods



		/// <summary>
		/// Clears the flag on the item and on every sub-object that the IsDirty getter checks.
		/// </summary>
		public override void ResetDirty()

		{

			base.ResetDirty();



			Title.ResetDirty();



			SeriesGroupings.ResetDirty();

			CategoryGroupings.ResetDirty();

			ChartData.ResetDirty();



			Legend.ResetDirty();

			CategoryAxis.ResetDirty();

			ValueAxis.ResetDirty();

			ThreeDProperties.ResetDirty();

			PlotAreaStyle.ResetDirty();

		}





		#endregion // ReportItem Methods

		#endregion



		/// <summary>
		/// Renames every grouping from the chart's Name and its 1-based position: for a chart named
		/// Chart1, the series groupings become Chart1_grouping1, Chart1_grouping2 and the category
		/// groupings Chart1_category1. Each grouping is cloned, renamed and stored back through the
		/// indexer, so the change goes through the collection's replace path rather than editing
		/// the stored object in place.
		/// </summary>
		public static void RenameDataGrouping(ChartReportItem chart)

		{

			for (int i = 0; i < chart.SeriesGroupings.Count; i++)

			{

				SeriesGrouping grouping = (SeriesGrouping)chart.SeriesGroupings[i].Clone();

				grouping.DynamicMembers.Grouping.Name = string.Format("{0}_grouping{1}", chart.Name, i+1);



				chart.SeriesGroupings[i] = grouping;

			}



			for (int i = 0; i < chart.CategoryGroupings.Count; i++)

			{

				CategoryGrouping grouping = (CategoryGrouping)chart.CategoryGroupings[i].Clone();

				grouping.DynamicMembers.Grouping.Name = string.Format("{0}_category{1}", chart.Name, i + 1);



				chart.CategoryGroupings[i] = grouping;

			}

		}



		#region ICloneable Members



		/// <summary>
		/// Starts from the base copy, then gives the clone its own copy of each sub-object, with
		/// the clone set as its owner.
		/// </summary>
		public override object Clone()

		{

			ChartReportItem clone = (ChartReportItem)base.Clone();



			clone.Title = (Title)Title.Clone();

			clone.Title.Owner = clone;

			// The grouping and data collections are rebuilt around deep-cloned items, so the new
			// collections belong to the clone.
			clone.SeriesGroupings = new SeriesGroupings(clone, ArrayUtilities.DeepClone<SeriesGrouping>(SeriesGroupings));

			clone.CategoryGroupings = new CategoryGroupings(clone, ArrayUtilities.DeepClone<CategoryGrouping>(CategoryGroupings));

			clone.ChartData = new ChartData(clone, ArrayUtilities.DeepClone<ChartSeries>(ChartData));



			clone.Legend = (Legend)Legend.Clone();

			clone.Legend.Owner = clone;



			clone.CategoryAxis = (Axis)CategoryAxis.Clone();

			clone.CategoryAxis.Owner = clone;



			clone.ValueAxis = (Axis)ValueAxis.Clone();

			clone.ValueAxis.Owner = clone;



			clone.ThreeDProperties = (ThreeDProperties)ThreeDProperties.Clone();

			clone.ThreeDProperties.Owner = clone;



			clone.PlotAreaStyle = (PlotAreaStyleDescriptor)PlotAreaStyle.Clone();

			clone.PlotAreaStyle.Owner = clone;



			// The copy is detached from any parent element.
			clone.Owner = null;



			// If these event fields kept the original's handlers, the clone would notify the
			// original's subscribers. Title and Legend events live on those sub-objects and are
			// not cleared here.
			clone.SeriesGroupingAdded = null;

			clone.SeriesGroupingRemoved = null;

			clone.SeriesGroupingChanged = null;



			clone.ChartSubtypeChanged = null;

			clone.ChartTypeChanged = null;

			clone.PaletteChanged = null;

			clone.PointWidthChanged = null;



			clone.ChartSeriesAdded = null;

			clone.ChartSeriesRemoved = null;

			clone.ChartSeriesChanged = null;

			clone.CategoryGroupingAdded = null;

			clone.CategoryGroupingRemoved = null;

			clone.CategoryGroupingChanged = null;

			clone.DataValueAdded = null;

			clone.DataValueRemoved = null;

			clone.DataValueChanged = null;

			clone.ChartDataChanged = null;



			// The serialization delegates capture this, so new descriptors are needed that read
			// and write the clone's own fields.
			clone.RegisterXmlSerializableMembers();

			return clone;

		}

		#endregion // ICloneable Members



		#region Chart Public Methods



		/// <summary>
		/// For ordinary types the series is cloned and inserted at index. Multivalue types go to
		/// AddChartDataForMultivalueTypes, which uses index only when ChartData is empty.
		/// </summary>
		public void AddChartData(int index, ChartSeries chartSeries)

		{

			if (IsMultivalueChartType)

			{

				AddChartDataForMultivalueTypes(index, chartSeries);

				return;

			}



			ChartData.Insert(index, (ChartSeries) chartSeries.Clone());

		}



		/// <summary>
		/// For multivalue types the slot at orderIdx is emptied rather than removed, so the value
		/// count stays fixed.
		/// </summary>
		public void RemoveChartData(int orderIdx)

		{

			if (IsMultivalueChartType)

			{

				RemoveChartDataForMultivalueTypes(orderIdx);

				return;

			}



			ChartData.RemoveAt(orderIdx);

		}



		/// <summary>
		/// Multivalue types copy only the first value of the given series into slot orderIdx; other
		/// types replace the whole series with a clone.
		/// </summary>
		public void ReplaceChartData(int orderIdx, ChartSeries chartSeries)

		{

			Constraints.CheckNotNull(chartSeries, "chartSeries");



			if (IsMultivalueChartType)

			{

				ReplaceChartDataForMultivalueTypes(orderIdx, chartSeries);

				return;

			}



			ChartData[orderIdx] = (ChartSeries)chartSeries.Clone();

		}



		/// <summary>
		/// Scatter and Bubble are the only types stored as a single series whose one data point
		/// holds several values.
		/// </summary>
		public static bool IsChartTypeMultivalue(ChartType chartType)

		{

			return chartType == ChartType.Scatter || chartType == ChartType.Bubble;

		}



		/// <summary>
		/// Returns how many values the single data point must hold: 0 for single-value types, 2 for
		/// Scatter, 3 for Bubble, and for Stock 3 with HighLowClose or 4 with OpenHighLowClose. Any
		/// other Stock subtype, or a chart type not listed, throws ArgumentOutOfRangeException.
		/// </summary>
		public static int GetObligatoryDataItemsCountForChartType(ChartType chartType, ChartSubType subType)

		{

			switch (chartType)

			{

				case ChartType.Column:

				case ChartType.Bar:

				case ChartType.Line:

				case ChartType.Pie:

				case ChartType.Area:

				case ChartType.Doughnut:

					return 0;



				case ChartType.Scatter:

					return 2;



				case ChartType.Bubble:

					return 3;



				case ChartType.Stock:

					switch (subType)

					{

						case ChartSubType.HighLowClose:

							return 3;

						case ChartSubType.OpenHighLowClose:

							return 4;

					}



					throw new ArgumentOutOfRangeException("subType");

			}



			throw new ArgumentOutOfRangeException("chartType");

		}



		/// <summary>
		/// Writes into multivalue slot index, which must lie within the first data point's current
		/// value list; the given object is stored as it is, not cloned.
		/// </summary>
		public void SetDataValue(int index, DataValue dataValue)

		{

			if (!IsMultivalueChartType)

				throw new InvalidOperationException(Strings.ChartMustBeMultivalueType);



			if (index < 0 || index >= ChartData[0].DataPoints[0].Values.Count)

				throw new ArgumentException(Strings.DataValueIndexIsOutOfRange);



			ChartData[0].DataPoints[0].Values[index] = dataValue;

		}

		#endregion //Chart Public Methods



		#region Internal Methods



		#region Grouping Events



		/// <summary>
		/// The static series grouping is rebalanced before handlers are notified, so they see
		/// static members that already match the series count.
		/// </summary>
		internal void OnChartSeriesAdded(int index, ChartSeries chartSeries)

		{

			CheckDataBalance();



			EventHandler<ChartSeriesEventArgs> handler = ChartSeriesAdded;

			if (handler != null)

				handler(this, new ChartSeriesEventArgs(chartSeries, index));

		}



		internal void OnChartSeriesRemoved(int index, ChartSeries chartSeries)

		{

			CheckDataBalance();



			EventHandler<ChartSeriesEventArgs> handler = ChartSeriesRemoved;

			if (handler != null)

				handler(this, new ChartSeriesEventArgs(chartSeries, index));

		}



		/// <summary>
		/// A change leaves the series count the same, so no rebalance is done here.
		/// </summary>
		internal void OnChartSeriesChanged(int index, ChartSeries chartSeries)

		{

			EventHandler<ChartSeriesEventArgs> handler = ChartSeriesChanged;

			if (handler != null)

				handler(this, new ChartSeriesEventArgs(chartSeries, index));

		}



		internal void OnCategoryGroupingAdded(int index, CategoryGrouping grouping)

		{

			EventHandler<DataGroupingEventArgs<CategoryGrouping>> handler = CategoryGroupingAdded;

			if (handler != null)

				handler(this, new DataGroupingEventArgs<CategoryGrouping>(grouping, index));

		}



		internal void OnCategoryGroupingRemoved(int index, CategoryGrouping grouping)

		{

			EventHandler<DataGroupingEventArgs<CategoryGrouping>> handler = CategoryGroupingRemoved;

			if (handler != null)

				handler(this, new DataGroupingEventArgs<CategoryGrouping>(grouping, index));

		}



		internal void OnCategoryGroupingChanged(int index, CategoryGrouping grouping)

		{

			EventHandler<DataGroupingEventArgs<CategoryGrouping>> handler = CategoryGroupingChanged;

			if (handler != null)

				handler(this, new DataGroupingEventArgs<CategoryGrouping>(grouping, index));

		}



		/// <summary>
		/// Adding or removing a series grouping can add or remove the grouping that holds the
		/// static members, so the balance is checked first.
		/// </summary>
		internal void OnSeriesGroupingAdded(int index, SeriesGrouping grouping)

		{

			CheckDataBalance();



			EventHandler<DataGroupingEventArgs<SeriesGrouping>> handler = SeriesGroupingAdded;

			if (handler != null)

				handler(this, new DataGroupingEventArgs<SeriesGrouping>(grouping, index));

		}



		internal void OnSeriesGroupingRemoved(int index, SeriesGrouping grouping)

		{

			CheckDataBalance();



			EventHandler<DataGroupingEventArgs<SeriesGrouping>> handler = SeriesGroupingRemoved;

			if (handler != null)

				handler(this, new DataGroupingEventArgs<SeriesGrouping>(grouping, index));

		}



		internal void OnSeriesGroupingChanged(int index, SeriesGrouping grouping)

		{

			EventHandler<DataGroupingEventArgs<SeriesGrouping>> handler = SeriesGroupingChanged;

			if (handler != null)

				handler(this, new DataGroupingEventArgs<SeriesGrouping>(grouping, index));

		}



		#endregion // Grouping Events



		#region Chart Data Events



		/// <summary>
		/// The series is reported by its position in ChartData, found with IndexOf.
		/// </summary>
		internal void OnDataValueAdded(ChartSeries chartSeries, int dataPointIndex, int dataValueIndex, DataValue dataValue)

		{

			EventHandler<DataValueEventArgs> handler = DataValueAdded;

			if (handler != null)

				handler(this, new DataValueEventArgs(ChartData.IndexOf(chartSeries), dataPointIndex,

								 dataValueIndex, dataValue));

		}



		/// <summary>
		/// No value is left after a removal, so null is passed as the value.
		/// </summary>
		internal void OnDataValueRemoved(ChartSeries series, int dataPointIndex, int dataValueIndex)

		{

			EventHandler<DataValueEventArgs> handler = DataValueRemoved;

			if (handler != null)

				handler(this, new DataValueEventArgs(ChartData.IndexOf(series), dataPointIndex,

								 dataValueIndex, null));

		}



		internal void OnDataValueChanged(ChartSeries series, int dataPointIndex, int dataValueIndex, DataValue dataValue)

		{

			EventHandler<DataValueEventArgs> handler = DataValueChanged;

			if (handler != null)

				handler(this, new DataValueEventArgs(ChartData.IndexOf(series), dataPointIndex,

								 dataValueIndex, dataValue));

		}



		/// <summary>
		/// Once ChartData has been loaded, the static series grouping is matched to the loaded
		/// series.
		/// </summary>
		internal void OnChartDataFinishedLoading()

		{

			CheckDataBalance();

		}



		internal void OnChartDataChanged()

		{

			if (ChartDataChanged != null)

				ChartDataChanged(this, null);

		}

		#endregion // Chart Data Events



		#endregion // Internal Methods



		#region Protected Methods

		/// <summary>
		/// ChartType changes get a ChartPropertyChangedUndoCommand transaction; every other
		/// property falls through to the base implementation.
		/// </summary>
		protected override Transaction CreatePropertyChangeUndoTransaction<PropertyType>(string transactionName, string propertyName, PropertyType oldValue)

		{

			if (propertyName == ChartTypePropertyName)

				return ChartPropertyChangedUndoCommand<PropertyType>.CreateTransaction(UndoPolicy, transactionName, this, ChartTypePropertyName, oldValue);



			return base.CreatePropertyChangeUndoTransaction(transactionName, propertyName, oldValue);

		}



		/// <summary>
		/// Multivalue data lives in ChartData[0].DataPoints[0].Values. An empty ChartData takes a
		/// clone of the whole incoming series; a first series with no points takes a clone of the
		/// incoming first point; otherwise a clone of the incoming first value is appended. An
		/// incoming series with no points or no values adds nothing in the last two cases.
		/// </summary>
		private void AddChartDataForMultivalueTypes(int index, ChartSeries chartSeries)

		{

			if (ChartData.Count == 0)

			{

				ChartData.Insert(index, (ChartSeries)chartSeries.Clone());

				return;

			}



			if (ChartData[0].DataPoints.Count == 0)

			{

				if (chartSeries.DataPoints != null && chartSeries.DataPoints.Count > 0)

				{

					ChartData[0].DataPoints.Add(chartSeries.DataPoints[0].Clone());

				}

			}

			else

			{

				if (chartSeries.DataPoints != null && 

					chartSeries.DataPoints.Count > 0 && 

					chartSeries.DataPoints[0].Values.Count > 0)

				{

					ChartData[0].DataPoints[0].Values.Add(chartSeries.DataPoints[0].Values[0].Clone());

				}

			}

		}



		private void RemoveChartDataForMultivalueTypes(int orderIdx)

		{

			// Throws ReportingException when orderIdx is outside the current value list; for a
			// Scatter with two values, any index of 2 or more throws.
			if (orderIdx < 0 || orderIdx >= ChartData[0].DataPoints[0].Values.Count)

				throw new ReportingException(Strings.IndexOutOfRange);



			// A new empty DataValue replaces the slot, so the list keeps the length its chart type
			// requires.
			ChartData[0].DataPoints[0].Values[orderIdx] = new DataValue();

		}



		private void ReplaceChartDataForMultivalueTypes(int orderIdx, ChartSeries chartSeries)

		{

			if (orderIdx < 0 || orderIdx >= ChartData[0].DataPoints[0].Values.Count)

				throw new ReportingException(Strings.IndexOutOfRange);



			ChartData[0].DataPoints[0].Values[orderIdx] = (DataValue)chartSeries.DataPoints[0].Values[0].Clone();

		}

		#endregion //Protected Methods



		#region Private methods



		#region Grouping

		/// <summary>
		/// Keeps the static series grouping in step with ChartData: it is removed when there are no
		/// series, otherwise created if missing and given the right number of static members.
		/// </summary>
		private void CheckDataBalance()

		{

			var _staticSeries = GetStaticSeriesGrouping();



			if (ChartData.Count == 0)

			{

				if (_staticSeries != null)

					SeriesGroupings.Remove(_staticSeries);



				return;

			}



			// A newly created grouping has no static members yet; the balance methods below add
			// them.
			if (_staticSeries == null)

				_staticSeries = new SeriesGrouping();



			if (!IsMultivalueChartType)

			{

				CheckBalanceForCommonTypes(_staticSeries);

			}

			else

			{

				CheckBalanceForMultivalueTypes(_staticSeries);

			}



			// Only a grouping whose Owner is still null is added, so an existing static grouping
			// is not added a second time.
			if (_staticSeries.Owner == null)

				SeriesGroupings.Add(_staticSeries);

		}



		/// <summary>
		/// Multivalue charts keep exactly one static member: one is added when there are none, and
		/// any after the first are removed from the end.
		/// </summary>
		private static void CheckBalanceForMultivalueTypes(DataGrouping _staticSeries)

		{

			if (_staticSeries.StaticMembers.Count == 0)

			{

				_staticSeries.StaticMembers.Add(new StaticMember());

			}

			else

			{

				for (int remIdx = _staticSeries.StaticMembers.Count - 1; remIdx > 0; remIdx--)

				{

					_staticSeries.StaticMembers.RemoveAt(remIdx);

				}

			}

		}



		/// <summary>
		/// Makes the static member count equal ChartData.Count. With 5 members and 3 series,
		/// indices 4 and 3 are removed; with 1 member and 3 series, members are added for series 1
		/// and 2.
		/// </summary>
		private void CheckBalanceForCommonTypes(DataGrouping _staticSeries)

		{

			for (int i = _staticSeries.StaticMembers.Count - 1; i >= ChartData.Count; i--)

			{

				_staticSeries.StaticMembers.RemoveAt(i);

			}



			for (int i = _staticSeries.StaticMembers.Count; i < ChartData.Count; i++)

			{

				ChartSeries chartSerie = ChartData[i];



				StaticMember newStaticMember = new StaticMember();

				// The label is the field name taken from the expression of the series' first
				// value; a series with no points or no values gets a member with no label.
				if (chartSerie.DataPoints.Count > 0 && chartSerie.DataPoints[0].Values.Count > 0)

					newStaticMember.Label = ExpressionUtils.GetFieldName(chartSerie.DataPoints[0].Values[0].Value);



				_staticSeries.StaticMembers.Add(newStaticMember);

			}

		}



		/// <summary>
		/// The static series grouping is found as the first grouping with any static members, not
		/// by a flag.
		/// </summary>
		private SeriesGrouping GetStaticSeriesGrouping()

		{

			foreach (SeriesGrouping grouping in SeriesGroupings)

			{

				if (grouping.StaticMembers.Count > 0)

					return grouping;

			}



			return null;

		}

		#endregion // Grouping



		#region XmlSerialization



		/// <summary>
		/// Registers one descriptor per serialized member, each with a getter delegate for writing
		/// and a reader delegate for loading. The enum and int readers write the backing fields
		/// directly, so loading them raises no property events and records no undo.
		/// </summary>
		private void RegisterXmlSerializableMembers()

		{

			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<ChartType>(

				"Type",

				delegate { return _ChartType; },

				delegate(System.Xml.XmlReader reader)

				{

					_ChartType = XmlDeserializationUtils.DeserializeEnumMember<ChartType>(reader);

				}));



			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<ChartSubType>(

				"Subtype",

				delegate { return _ChartSubtype; },

				delegate(System.Xml.XmlReader reader)

				{

					_ChartSubtype = XmlDeserializationUtils.DeserializeEnumMember<ChartSubType>(reader);

				}));



			// The last delegate is the condition, which here is true only when the collection is
			// non-null and IsOverridden; Legend, Title, ThreeDProperties and PlotArea use the same
			// check without the null test.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<SeriesGroupings>(

				"SeriesGroupings",

				delegate { return SeriesGroupings; },

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, SeriesGroupings);

				}, delegate(SeriesGroupings value) { return value != null && value.IsOverridden; }));



			RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor(

				"CategoryGroupings",

				delegate { return CategoryGroupings; },

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, CategoryGroupings);

				}));



			RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor(

				"ChartData",

				delegate { return ChartData; },

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, ChartData);

				}));



			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<Legend>(

				"Legend",

				delegate { return Legend; },

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, Legend);

				}, delegate(Legend value) { return value.IsOverridden; }));



			// Both axes use the Axis element name, with CategoryAxis or ValueAxis as the second
			// name; the getter returns null for an axis that is null or not overridden.
			RegisterXmlSerializableMember(new EnveloppedXmlSerializableMemberDescriptor<Axis>(

				"Axis", "CategoryAxis",

				delegate

				{

					if (CategoryAxis == null || !CategoryAxis.IsOverridden)

						return null;



					return CategoryAxis;

				},

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, CategoryAxis);

				}));



			RegisterXmlSerializableMember(new EnveloppedXmlSerializableMemberDescriptor<Axis>(

				"Axis", "ValueAxis",

				delegate

				{

					if (ValueAxis == null || !ValueAxis.IsOverridden)

						return null;



					return ValueAxis;

				},

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, ValueAxis);

				}));



			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<Title>(

				"Title",

				delegate { return Title; },

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, Title);

				}, delegate(Title value) { return value.IsOverridden; }));



			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<int>(

				"PointWidth",

				delegate { return _PointWidth; },

				delegate(System.Xml.XmlReader reader)

				{

					_PointWidth = XmlDeserializationUtils.DeserializeIntMember(reader);

				}));



			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<ChartPalette>(

				"Palette",

				delegate { return _Palette; },

				delegate(System.Xml.XmlReader reader)

				{

					_Palette = XmlDeserializationUtils.DeserializeEnumMember<ChartPalette>(reader);

				}));



			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ThreeDProperties>(

				"ThreeDProperties",

				delegate { return ThreeDProperties; },

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, ThreeDProperties);

				}, delegate(ThreeDProperties value) { return value.IsOverridden; }));



			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<PlotAreaStyleDescriptor>(

				"PlotArea",

				delegate { return PlotAreaStyle; },

				delegate(System.Xml.XmlReader reader)

				{

					XmlDeserializationUtils.ReadXmlSerializableMember(reader, PlotAreaStyle);

				}, delegate(PlotAreaStyleDescriptor value) { return value.IsOverridden; }));



			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<ChartElementOutput>(

				ChartElementOutputPropertyName,

				delegate { return _chartElementOutput; },

				delegate(System.Xml.XmlReader reader)

				{

					_chartElementOutput = XmlDeserializationUtils.DeserializeEnumMember<ChartElementOutput>(reader);

				}));

		}

		#endregion //XmlSerialization



		#region Chart Properties changed



		/// <summary>
		/// Picks the subtype that the new ChartType starts with: Plain for most types, Line for
		/// Scatter and HighLowClose for Stock. When the subtype is already Plain the setter would
		/// return early, so the event is raised directly, and listeners still get a subtype
		/// notification after every change to one of these types.
		/// </summary>
		private void SetChartSubType()

		{

			switch (_ChartType)

			{

				case ChartType.Column:

				case ChartType.Bar:

				case ChartType.Line:

				case ChartType.Pie:

				case ChartType.Bubble:

				case ChartType.Area:

				case ChartType.Doughnut:

					if (ChartSubtype == ChartSubType.Plain)

						OnChartSubtypeChanged();

					else

						ChartSubtype = ChartSubType.Plain;

					break;



				// Scatter and Stock always go through the setter, which does nothing if the
				// subtype already matches.
				case ChartType.Scatter:

					ChartSubtype = ChartSubType.Line;

					break;



				case ChartType.Stock:

					ChartSubtype = ChartSubType.HighLowClose;

					break;

			}

		}



		private bool IsMultivalueChartType

		{

			get { return IsChartTypeMultivalue(ChartType); }

		}



		private int ObligatoryDataItemsCount

		{

			// Evaluated again on each read; it throws for a Stock chart whose subtype is neither
			// HighLowClose nor OpenHighLowClose.
			get { return GetObligatoryDataItemsCountForChartType(ChartType, ChartSubtype); }

		}



		/// <summary>
		/// Runs after a direct ChartType change. The subtype is set first because
		/// ObligatoryDataItemsCount depends on it, then the data is reshaped while view
		/// notifications are locked, and ChartDataChanged is raised once at the end.
		/// </summary>
		private void OnChartTypeChangedInternal()

		{

			SetChartSubType();



			// The finally block unlocks the view even if the reshaping throws.
			LockViewNotification();

			try

			{

				if (IsMultivalueChartType)

				{

					// Trims the data to one series, creates one with one data point if none
					// existed, then fixes the value count; this order matters because
					// NormalizeDataValuesCount reads ChartData[0].DataPoints[0].
					EnsureChartSeriesCountIsOne();

					EnsureOneChartSeriesExists();

					NormalizeDataValuesCount();

				}

				else

				{

					// Single-value types keep only the first data point of each series and that
					// point's first value; the loops run from the end so that RemoveAt does not
					// shift indices not yet visited.
					foreach (ChartSeries chartSerie in ChartData)

					{

						for (int dataPointIdx = chartSerie.DataPoints.Count - 1; dataPointIdx > 0; dataPointIdx--)

							chartSerie.DataPoints.RemoveAt(dataPointIdx);



						if (chartSerie.DataPoints.Count > 0)

						{

							for (int dataValueIdx = chartSerie.DataPoints[0].Values.Count - 1; dataValueIdx > 0; dataValueIdx--)

								chartSerie.DataPoints[0].Values.RemoveAt(dataValueIdx);

						}

					}

				}

			}

			finally

			{

				UnlockViewNotification();

			}



			OnChartDataChanged();

		}



		/// <summary>
		/// Leaves ChartData[0] with one data point holding exactly ObligatoryDataItemsCount values.
		/// For Bubble (3), 5 values become 3 by removing indices 4 and 3, and 1 value becomes 3 by
		/// appending two empty DataValue objects.
		/// </summary>
		private void NormalizeDataValuesCount()

		{

			for (int dataPointIdx = ChartData[0].DataPoints.Count - 1; dataPointIdx > 0; dataPointIdx--)

				ChartData[0].DataPoints.RemoveAt(dataPointIdx);



			for (int dataValueIdx = ChartData[0].DataPoints[0].Values.Count - 1; dataValueIdx >= ObligatoryDataItemsCount; dataValueIdx--)

				ChartData[0].DataPoints[0].Values.RemoveAt(dataValueIdx);



			for (int dataValueIdx = ChartData[0].DataPoints[0].Values.Count; dataValueIdx < ObligatoryDataItemsCount; dataValueIdx++)

				ChartData[0].DataPoints[0].Values.Add(new DataValue());

		}



		/// <summary>
		/// Creates a series with one empty data point, which gives NormalizeDataValuesCount a value
		/// list to fill.
		/// </summary>
		private void EnsureOneChartSeriesExists()

		{

			if (ChartData.Count == 0)

			{

				ChartData.Add(new ChartSeries());

				ChartData[0].DataPoints.Add(new DataPoint());

			}

		}



		/// <summary>
		/// Removes every series after the first, working from the end.
		/// </summary>
		private void EnsureChartSeriesCountIsOne()

		{

			for (int dataSeriesIdx = ChartData.Count - 1; dataSeriesIdx > 0; dataSeriesIdx--)

				ChartData.RemoveAt(dataSeriesIdx);

		}

		#endregion // Chart Properties changed

		#endregion // Private methods

	}

}
