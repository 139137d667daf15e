/*
 * Models a straight line whose length is kept in Width when horizontal and in Height when
 * vertical, with the other size zero. Changing Orientation moves the length to the other axis
 * inside an undo transaction. Reading from XML works out the orientation from the loaded sizes.
 * Color, style and thickness are stored as the item's default border color, style and width.
 */
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Defines the behavior of the ReportItem, that is able to draw a line.
	/// </summary>
	[TypeDescriptionProvider(typeof (LineReportItemDescriptorProvider))]
	public sealed class LineReportItem : ReportItem
	{
		/// <summary>
		/// Set by the Orientation setter and by ReadXml; ReadXml writes it directly, so loading
		/// raises no event and records no undo step.
		/// </summary>
		private LineOrientation _Orientation;

		public const string ClassName = "Line";

		/// <summary>
		/// The Orientation property changed event.
		/// </summary>
		public event PropertyChangedEventHandler OrientationChanged;

		private void OnOrientationChanged()
		{
			// Copying the delegate first keeps the null check and the call on the same handler
			// list.
			var handle = OrientationChanged;
			if (handle != null)
			{
				handle(this, new PropertyChangedEventArgs("Orientation"));
			}
		}

		[Browsable(true)]
		[LCategory("Layout")]
		[LDisplayName("Orientation")]
		[LDescription("OrientationDesc")]
		public LineOrientation Orientation
		{
			get
			{
				return _Orientation;
			}
			set
			{
				// Assigning the current value returns early, so it creates no transaction, no
				// dirty flag and no event.
				if (Equals(_Orientation, value))
				{
					return;
				}

				// The old orientation is passed so the undo step can restore it.
				using (Transaction tr = CreatePropertyChangeUndoTransaction(Resources.Strings.OrientationSet, "Orientation", _Orientation))
				{
					_Orientation = value;

					IsDirty = true;
					// Sizes are swapped before OrientationChanged is raised, so its handlers
					// already see the new Width and Height; the swap runs inside the open
					// transaction.
					OnOrientationChangedInternal();

					OnOrientationChanged();

					if (tr != null)
					{
						tr.Commit();
					}
				}
			}
		}


		public LineReportItem()
		{
			// A new line is one inch long with zero height, the horizontal shape.
			Width = new Dimension(1.0, DimensionUnit.Inch);
			Height = ReportLayoutConstants.ZeroDimension;
			Top = ReportLayoutConstants.ZeroDimension;
			Left = ReportLayoutConstants.ZeroDimension;

			// The line's style is the default border style (see LineStyle), so a new line starts
			// solid.
			ReportStyle.BorderStyle.Default = ReportBorderStyleEnum.Solid;
		}

		[LDisplayName("LineColor")]
		[LDescription("LineColorDesc")]
		[LCategory("Appearance")]
		public ReportColor LineColor
		{
			get
			{
				// The line color has no field of its own; it is the default border color.
				return ReportStyle.BorderColor.Default;
			}
			set
			{
				ReportStyle.BorderColor.Default = value;
			}
		}

		[LDisplayName("LineStyle")]
		[LDescription("LineStyleDesc")]
		[LCategory("Appearance")]
		[TypeConverter(typeof (ParametrizedLineStyleTypeConverter))]
		[Editor(typeof (LineStyleTypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
		public ParametrizeableValue<ReportBorderStyleEnum> LineStyle
		{
			get
			{
				return ReportStyle.BorderStyle.Default;
			}
			set
			{
				ReportStyle.BorderStyle.Default = value;
			}
		}


		[LDisplayName("LineThickness")]
		[LDescription("LineThicknessDesc")]
		[LCategory("Appearance")]
		[TypeConverter(typeof (ParametrizedDimensionTypeConverter))]
		[Editor(typeof (ExpressionTypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
		public ParametrizeableValue<Dimension> LineThickness
		{
			get
			{
				// The line thickness is the default border width.
				return ReportStyle.BorderWidth.Default;
			}
			set
			{
				ReportStyle.BorderWidth.Default = value;
			}
		}

		[LDisplayName("LineWidth")]
		[LDescription("LineWidthDesc")]
		[LCategory("Layout")]
		public Dimension LineWidth
		{
			get
			{
				// LineWidth and LineHeight only forward to Width and Height; for a horizontal line
				// LineWidth is the length.
				return Width;
			}
			set
			{
				Width = value;
			}
		}

		[LDisplayName("LineHeight")]
		[LDescription("LineHeightDesc")]
		[LCategory("Layout")]
		public Dimension LineHeight
		{
			get
			{
				return Height;
			}
			set
			{
				Height = value;
			}
		}

		/// <summary>
		/// The base MemberwiseClone copies the OrientationChanged delegate, so the copy's list is
		/// cleared to keep the original's subscribers from receiving the copy's changes.
		/// </summary>
		public override object Clone()
		{
			// First of all, call the base class method
			LineReportItem newItem = (LineReportItem) base.Clone();

			// Do not forget to undo the field, that we copied "as is".
			newItem.OrientationChanged = null;

			return newItem;
		}


		/// <summary>
		/// Gets the name of the class that represents the report item.
		/// </summary>
		/// <returns>
		/// Name of the class.
		/// </returns>
		public override string ReportItemClassName
		{
			get
			{
				return ClassName;
			}
		}

		/// <summary>
		/// Reads the item from the specified XmlReader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			// Read all properties
			base.ReadXml(reader);

			// Detect automatically the Orientation
			if (Height > Width)
			{
				// Vertical
				_Orientation = LineOrientation.Vertical;
				// Example: a loaded Width of 0.1in and Height of 2in gives Vertical, and the width
				// is reset to zero.
				Width = ReportLayoutConstants.ZeroDimension;
			}
			else
			{
				// Horizontal
				_Orientation = LineOrientation.Horizontal;
				// Equal sizes, including both zero, land here: Width 1in and Height 1in becomes
				// Horizontal with Height zero.
				Height = ReportLayoutConstants.ZeroDimension;
			}
		}


		private void OnOrientationChangedInternal()
		{
			switch (Orientation)
			{
				case LineOrientation.Horizontal:
					{
						// Example: a vertical line with Width 0 and Height 2in becomes Width 2in
						// and Height 0, keeping its length; when Height is zero pixels the sizes
						// are left alone.
						if (Height.Pixels != 0)
						{
							Width = Height;
							Height = ReportLayoutConstants.ZeroDimension;
						}
						break;
					}
				case LineOrientation.Vertical:
					{
						// Mirror case: Width 1in and Height 0 becomes Height 1in and Width 0.
						if (Width.Pixels != 0)
						{
							Height = Width;
							Width = ReportLayoutConstants.ZeroDimension;
						}
						break;
					}
			}
		}
	}
}
