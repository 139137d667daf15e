/*
 * Draws a scrollable strip of legend items, one for each loadable pen of a Trend. Items sit in a
 * row unless the control is docked left or right, where they form a column. The Trend setter
 * subscribes to the pen collection and to each pen's PropertyChanged, so changes repaint the strip
 * and recompute its scroll extent. OnPaint draws only the items in view through DrawLegendItem,
 * and a mouse move lays a PenLegendControl editor over the item under the pointer. Light-pen
 * readings sent to UpdateLightPenInfo are kept per pen, drawn as two text lines and passed on to
 * the editor. Minimize and Restore switch Collapsed, which SetupSize turns into a zero size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement;

using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
	public sealed class PenLegendPagerControl : UserControl, IPenInfoUpdate
	{
		/// <summary>
		/// Fixed height of one item in both layouts, and the row step in a column; DEFAULT_WIDTH
		/// stands in for the item length while no trend is set.
		/// </summary>
		internal const int DEFAULT_HEIGHT = 51;
		internal const int DEFAULT_WIDTH = 150;

		private Trend _trend;
		private PenLegendControl _legendEditor;
		private IContainer components;
		/// <summary>
		/// Maps a concrete pen type to its button image; the capacity of 2 matches the PenTrend and
		/// PenAlarm entries added in the constructor.
		/// </summary>
		private readonly Dictionary<Type, Image> _images = new Dictionary<Type, Image>(2);
		/// <summary>
		/// Readings keyed by Pen instance; emptied only when Trend is reassigned or ClearPenInfo
		/// runs.
		/// </summary>
		private readonly Dictionary<Pen, PenLegendInfo> _lightPenInfo = new Dictionary<Pen, PenLegendInfo>();

		public PenLegendPagerControl()
		{
			InitializeComponent();

			Collapsed = false;

			BackColor = SystemColors.Control;

			// With no trend yet this returns at once; the real extent is set when Trend is
			// assigned.
			SetupScrolling();
			// A small step scrolls one item height; the large step is replaced by PenLegendLength
			// in SetupSize.
			HorizontalScroll.SmallChange = VerticalScroll.SmallChange = DEFAULT_HEIGHT;
			HorizontalScroll.LargeChange = VerticalScroll.LargeChange = DEFAULT_WIDTH;

			_images.Add(typeof(PenTrend), GetImage4Button("TrendPens.ico"));
			_images.Add(typeof(PenAlarm), GetImage4Button("AlarmPens.ico"));
		}

		private static Image GetImage4Button(string name)
		{
			// trim one pixel from the left, right and bottom edges
			using (var bitmap = Resources.LR.GetIcon(name).ToBitmap())
			{
				// For a 16x16 icon this yields a 14x15 image taken from x=1, y=0.
				var w = bitmap.Width - 2;
				var h = bitmap.Height - 1;
				return bitmap.Clone(new Rectangle(1, 0, w, h), bitmap.PixelFormat);
			}
		}

		/// <summary>
		/// The scroll extent covers every loadable pen. For example, 5 pens at PenLegendLength 150 in a row
		/// give 750x51. Exceptions are traced, not rethrown, because this runs from the
		/// constructor, dock changes and collection events.
		/// </summary>
		private void SetupScrolling()
		{
			try
			{
				if (_trend == null)
				{
					return;
				}

				var horizontal = IsHorizontal();
				var loadableCount = _trend.GetLoadablePens().Count();

				AutoScrollMinSize = horizontal
					? new Size(loadableCount * _trend.PenLegendLength, DEFAULT_HEIGHT)
					: new Size(_trend.PenLegendLength, loadableCount * DEFAULT_HEIGHT);

				// Adds scroll-bar thickness to the control's cross-axis size now that the extent
				// may have enabled a bar.
				SetupSize();
			}
			catch (Exception ex)
			{
				TimeSeriesAnalysisLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
			}
		}

		private bool IsHorizontal()
		{
			// Top, Bottom, Fill and None all count as a row; only Left and Right give a column.
			return Dock != DockStyle.Left && Dock != DockStyle.Right;
		}

		private void DrawLegendItem(Graphics graphics, Rectangle bounds, Pen pen)
		{
			Constraints.ParameterNotNull(graphics, "graphics");
			Constraints.ParameterNotNull(pen, "pen");

			// Bounds are in content coordinates; AutoScrollPosition is zero or negative, so item 2
			// at X=300 scrolled 100 px is drawn at X=200.
			var scrollX = bounds.X + AutoScrollPosition.X;
			var scrollY = bounds.Y + AutoScrollPosition.Y;
			const int space = 2;

			const int buttonSize = 22;
			const int buttonLeftOffset = 3;
			const int imageLeftOffset = 7;
			// The 22x22 button starts one pixel above the item top (space / 2 = 1).
			var buttonLocation = new Point(scrollX + buttonLeftOffset, scrollY - space / 2);

			var image = GetImage4Pen(pen);
			var imageLocation = new Rectangle(scrollX + imageLeftOffset, scrollY + space, image.Width, image.Height);

			ButtonRenderer.DrawButton(graphics, new Rectangle(buttonLocation, new Size(buttonSize, buttonSize)),
				image, imageLocation, false, PushButtonState.Normal);

			const int CheckBoxLeftOffset = 28;
			const int CheckBoxTopOffset = 4;

			var checkBoxLocation = new Point(scrollX + CheckBoxLeftOffset, scrollY + CheckBoxTopOffset);

			CheckBoxRenderer.DrawCheckBox(graphics, checkBoxLocation, pen.Visible ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);

			// Falls back to Name when the visible name is null or empty, then appends the unit,
			// giving for example "Flow, m3/h".
			var visibleName = string.IsNullOrEmpty(pen.VisibleNameValue) ? pen.Name : pen.VisibleNameValue;

			if (!string.IsNullOrEmpty(pen.UnitValue))
			{
				visibleName += ", " + pen.UnitValue;
			}

			using (var format = new StringFormat { FormatFlags = StringFormatFlags.MeasureTrailingSpaces, Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Far, Trimming = StringTrimming.EllipsisCharacter })
			{
				// The name box starts 43 px in and is PenLegendLength - 56 wide, 94 px at a length
				// of 150, bottom-aligned and cut with an ellipsis.
				graphics.DrawString(visibleName, Font, SystemBrushes.WindowText,
					new RectangleF(scrollX + 43, scrollY + 5, _trend.PenLegendLength - 56, 13), format);
			}

			// Pens that are not PenTrend get the grid filling colour as line swatch and the
			// control colour as fill swatch; a PenTrend uses its own filling colour only when
			// ShowFilling is set.
			var penLineColor = _trend.GridFillingColor;
			var penFillingColor = SystemColors.Control;

			var trendPen = pen as PenTrend;
			if (trendPen != null)
			{
				penLineColor = trendPen.LineColor;
				if (trendPen.ShowFilling)
				{
					penFillingColor = trendPen.FillingColor;
				}
			}

			using (var brushLineColor = new SolidBrush(penLineColor))
			using (var brushFillingColor = new SolidBrush(penFillingColor))
			{
				const int colorWidth = 12;
				const int colorHeight = 12;

				const int colorOffset = 7;
				const int line1TopOffset = 23;
				const int line2TopOffset = 35;

				var line1ColorRectangle = new Rectangle(scrollX + colorOffset, scrollY + line1TopOffset, colorWidth, colorHeight);
				var line2ColorRectangle = new Rectangle(scrollX + colorOffset, scrollY + line2TopOffset, colorWidth, colorHeight);

				// Fill rectangles are inset one pixel at top and left, so each 12x12 outline gets
				// an 11x11 fill.
				var line1FillRectangle = new Rectangle(scrollX + colorOffset + 1, scrollY + line1TopOffset + 1, colorWidth - 1, colorHeight - 1);
				var line2FillRectangle = new Rectangle(scrollX + colorOffset + 1, scrollY + line2TopOffset + 1, colorWidth - 1, colorHeight - 1);

				graphics.DrawRectangle(SystemPens.Window, line1ColorRectangle);
				graphics.FillRectangle(brushLineColor, line1FillRectangle);

				graphics.DrawRectangle(SystemPens.Window, line2ColorRectangle);
				graphics.FillRectangle(brushFillingColor, line2FillRectangle);
			}

			// The two reading lines appear only after UpdateLightPenInfo has stored a value for
			// this pen.
			if (!_lightPenInfo.ContainsKey(pen))
			{
				return;
			}

			var lightPenInfo = _lightPenInfo[pen];
			const int textLineHeight = 13;

			const int textLine1TopOffset = 23;
			const int textLine2TopOffset = 37;

			const int textWidthOffset = 37;

			// Reading lines start at the check box column (28) and are PenLegendLength - 37 wide,
			// 113 px at a length of 150, at offsets 23 and 37.
			var line1TextRectangle = new RectangleF(scrollX + CheckBoxLeftOffset, scrollY + textLine1TopOffset, _trend.PenLegendLength - textWidthOffset, textLineHeight);
			var line2TextRectangle = new RectangleF(scrollX + CheckBoxLeftOffset, scrollY + textLine2TopOffset, _trend.PenLegendLength - textWidthOffset, textLineHeight);

			using (var format = new StringFormat { FormatFlags = StringFormatFlags.MeasureTrailingSpaces, Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter })
			{
				// Formatting through "{0}" turns a null value into an empty line instead of
				// failing.
				graphics.DrawString(string.Format("{0}", lightPenInfo.LightPenValue), Font, SystemBrushes.WindowText, line1TextRectangle, format);
				graphics.DrawString(string.Format("{0}", lightPenInfo.LightPenDate), Font, SystemBrushes.WindowText, line2TextRectangle, format);
			}
		}

		/// <summary>
		/// Builds the item's client rectangle as DrawLegendItem does and tests it against the
		/// client area. With length 150, scroll -400 and width 300, item 1 spans -250..-100 and is
		/// skipped, while item 3 spans 50..200 and is drawn.
		/// </summary>
		private bool PenLegendItemVisible(int index)
		{
			var point = AutoScrollPosition;
			var bounds = IsHorizontal()
				? new Rectangle(index * _trend.PenLegendLength + point.X, point.Y, _trend.PenLegendLength, DEFAULT_HEIGHT)
				: new Rectangle(point.X, index * DEFAULT_HEIGHT + point.Y, _trend.PenLegendLength, DEFAULT_HEIGHT);

			var visible = new Rectangle(0, 0, Width, Height);
			return visible.IntersectsWith(bounds);
		}

		/// <summary>
		/// Sets only the cross-axis size, height for a row and width for a column, and leaves the
		/// other side to docking; a column of length 150 with a vertical bar of 17 px becomes 167
		/// wide.
		/// </summary>
		internal void SetupSize()
		{
			if (Collapsed)
			{
				Width = 0;
				Height = 0;
				return;
			}

			if (IsHorizontal())
			{
				Height = DEFAULT_HEIGHT + (HorizontalScroll.Enabled ? SystemInformation.HorizontalScrollBarHeight : 0);
			}
			else
			{
				Width = (_trend == null ? DEFAULT_WIDTH : _trend.PenLegendLength) + (VerticalScroll.Enabled ? SystemInformation.VerticalScrollBarWidth : 0);
			}

			HorizontalScroll.LargeChange = VerticalScroll.LargeChange = _trend == null ? DEFAULT_WIDTH : _trend.PenLegendLength;
			// The hover editor is dropped because its position may no longer match the new layout.
			ClearPenLegendEditor();
		}

		private void PenCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// A null element returns before UpdatePens, so such an event changes nothing.
			var pen = (Pen)e.Element;
			if (pen == null)
			{
				return;
			}

			switch (e.Action)
			{
				case CollectionChangeAction.Add:
					pen.PropertyChanged += OnPenPropertyChanged;
					break;
				case CollectionChangeAction.Remove:
					pen.PropertyChanged -= OnPenPropertyChanged;
					break;
				case CollectionChangeAction.Refresh:
					foreach (Pen item in _trend.Pens)
					{
						// Removing before adding keeps each pen subscribed at most once when
						// Refresh repeats.
						item.PropertyChanged -= OnPenPropertyChanged;
						item.PropertyChanged += OnPenPropertyChanged;
					}
					break;
			}
			UpdatePens();
		}

		internal Image GetImage4Pen(Pen pen)
		{
			Constraints.ParameterNotNull(pen, "pen");
			Image image;

			// Pen types other than PenTrend and PenAlarm get null.
			if (_images.TryGetValue(pen.GetType(), out image))
			{
				return image;
			}

			return null;
		}

		public void UpdatePens()
		{
			// Order: drop the editor, recompute the extent, then repaint the control and its
			// children.
			ClearPenLegendEditor();
			SetupScrolling();
			Invalidate(true);
		}

		private void ClearPenLegendEditor()
		{
			if (_legendEditor != null)
			{
				Controls.Remove(_legendEditor);
				if (_legendEditor != null)
				{
					_legendEditor.Dispose();
					_legendEditor = null;
				}
			}
		}

		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged(e);
			// Switching between row and column changes which axis the extent covers.
			SetupScrolling();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			SetupSize();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (_trend == null)
			{
				return;
			}

			var graphics = e.Graphics;
			var horizontal = IsHorizontal();

			// Pens are listed anew on every paint, in the same GetLoadablePens order OnMouseMove
			// uses to turn a position into an index.
			var pens = _trend.GetLoadablePens().ToArray();
			var count = pens.Length;

			// With no loadable pens, the NoPens text is centred over the whole client area.
			if (count == 0)
			{
				using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				{
					graphics.DrawString(Strings.NoPens, Font, SystemBrushes.WindowText, new RectangleF(0, 0, Width, Height), format);
				}
				return;
			}

			for (var i = 0; i < count; i++)
			{
				if (!PenLegendItemVisible(i))
				{
					continue;
				}

				// Content coordinates; DrawLegendItem adds the scroll offset itself.
				var bounds = horizontal
					? new Rectangle(i * _trend.PenLegendLength, 0, _trend.PenLegendLength, DEFAULT_HEIGHT)
					: new Rectangle(0, i * DEFAULT_HEIGHT, _trend.PenLegendLength, DEFAULT_HEIGHT);

				DrawLegendItem(graphics, bounds, pens[i]);
			}
		}

		/// <summary>
		/// A mouse move over an item puts a PenLegendControl exactly on top of it, replacing the
		/// hover editor of another item; the editor of the item still under the pointer stays.
		/// Example: in a row with PenLegendLength 150, scrolled 100 px, X=220 maps to content X
		/// 320, which is index 2.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			try
			{
				if (_trend == null)
				{
					return;
				}

				var horizontal = IsHorizontal();
				var point = e.Location;
				// Subtracting the negative scroll position turns client coordinates into content
				// coordinates, the inverse of the shift in DrawLegendItem.
				point.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);

				var index = horizontal
					? point.X / _trend.PenLegendLength
					: point.Y / DEFAULT_HEIGHT;

				var penBounds = horizontal
					? new Rectangle(index * _trend.PenLegendLength, 0, _trend.PenLegendLength, DEFAULT_HEIGHT)
					: new Rectangle(0, index * DEFAULT_HEIGHT, _trend.PenLegendLength, DEFAULT_HEIGHT);

				var pens = _trend.GetLoadablePens().ToArray();
				// No editor appears past the last pen or outside the item band, for example below
				// the 51 px row in a taller control.
				var overPen = penBounds.Contains(point) && index < pens.Length;
				// Under X11 a new editor under the pointer brings another move at the same point.
				if (overPen && _legendEditor != null && _legendEditor.Pen == pens[index])
				{
					return;
				}

				// Any editor for another item is removed before a new one is made.
				ClearPenLegendEditor();

				if (overPen)
				{
					var pen = pens[index];
					// The editor takes the item's client position and size and the
					// ServiceProvider, and is given any stored reading so it shows the same
					// values.
					_legendEditor = new PenLegendControl(pen)
					{
						ServiceProvider = ServiceProvider,
						Location = horizontal
							? new Point(index * _trend.PenLegendLength + AutoScrollPosition.X, AutoScrollPosition.Y)
							: new Point(AutoScrollPosition.X, index * DEFAULT_HEIGHT + AutoScrollPosition.Y),
						Size = new Size(_trend.PenLegendLength, DEFAULT_HEIGHT)
					};
					if (_lightPenInfo.ContainsKey(pen))
					{
						var penInfo = _lightPenInfo[pen];
						_legendEditor.UpdateLightPenInfo(penInfo.LightPenDate, penInfo.LightPenValue);
					}

					Controls.Add(_legendEditor);
				}
			}
			catch (Exception ex)
			{
				TimeSeriesAnalysisLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
			}
		}

		/// <summary>
		/// Looks the pen up by Id in all of Pens, not only the loadable ones, and ignores calls
		/// with no trend or an unknown id. An existing entry is changed in place, the editor is
		/// updated if it shows that pen, and the strip is repainted.
		/// </summary>
		public void UpdateLightPenInfo(Guid penId, DateTime dateTime, string value)
		{
			if (_trend == null)
			{
				return;
			}
			var pen = _trend.Pens.Find(p => p.Id == penId);
			if (pen == null)
			{
				return;
			}

			PenLegendInfo lightPenInfo;
			if (_lightPenInfo.TryGetValue(pen, out lightPenInfo))
			{
				lightPenInfo.LightPenDate = dateTime;
				lightPenInfo.LightPenValue = value;
			}
			else
			{
				lightPenInfo = new PenLegendInfo { LightPenDate = dateTime, LightPenValue = value };
				_lightPenInfo.Add(pen, lightPenInfo);
			}

			if (_legendEditor != null && _legendEditor.Pen.Id == penId)
			{
				_legendEditor.UpdateLightPenInfo(dateTime, value);
			}
			Invalidate(true);
		}

		/// <summary>
		/// Drops every stored reading, blanks the editor's reading and repaints.
		/// </summary>
		public void ClearPenInfo()
		{
			_lightPenInfo.Clear();
			if (_legendEditor != null)
			{
				_legendEditor.ClearLightPenInfo();
			}
			Invalidate(true);
		}

		public void Minimize()
		{
			// SetupSize sees Collapsed and sets both width and height to 0.
			Collapsed = true;
			SetupSize();
		}

		public void Restore()
		{
			// Restores the cross-axis size from the layout and scroll-bar state.
			Collapsed = false;
			SetupSize();
		}

		#region Properties

		/// <summary>
		/// Gets or sets the trend object.
		/// </summary>
		[DefaultValue(null)]
		public Trend Trend
		{
			get { return _trend; }
			// Detaches from the old trend's collection and loadable pens, clears readings,
			// recomputes the extent, then attaches to the new trend; null only detaches.
			set
			{
				if (_trend != null)
				{
					_trend.Pens.CollectionChanged -= PenCollectionChanged;

					foreach (var pen in _trend.GetLoadablePens())
					{
						pen.PropertyChanged -= OnPenPropertyChanged;
					}
				}

				_trend = value;
				_lightPenInfo.Clear();
				SetupScrolling();

				if (_trend != null)
				{
					_trend.Pens.CollectionChanged += PenCollectionChanged;

					foreach (var pen in _trend.GetLoadablePens())
					{
						pen.PropertyChanged += OnPenPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Any property change of a pen repaints the strip and its children.
		/// </summary>
		private void OnPenPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			Invalidate(true);
		}

		private bool Collapsed { get; set; }

		/// <summary>
		/// Gets or sets the service provider of the editor control.
		/// </summary>
		[DefaultValue(null)]
		public IServiceProvider ServiceProvider { get; set; }
		#endregion

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		/// <filterpriority>2</filterpriority>
		protected override void Dispose(bool disposing)
		{
			// Detaching the handlers stops the trend and its pens from still referring to this
			// disposed control.
			if (disposing)
			{
				if (_trend != null)
				{
					_trend.Pens.CollectionChanged -= PenCollectionChanged;
					foreach (Pen pen in _trend.Pens)
					{
						pen.PropertyChanged -= OnPenPropertyChanged;
					}
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();

			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

			Name = "PenLegendPagerControl";
			Size = new System.Drawing.Size(578, 54);

			ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// Reading holder; being a class lets UpdateLightPenInfo change an entry in place without
	/// re-adding it.
	/// </summary>
	internal class PenLegendInfo
	{
		public DateTime LightPenDate { get; set; }
		public string LightPenValue { get; set; }
	}

}
