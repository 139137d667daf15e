using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks.TaskPanel
{
	/// <summary>
	///     Base code for the TaskBoxes.
	///     The class abstracts out code common between different variations of
	///     the TaskBox.
	/// </summary>
	public abstract class TaskBox : IThemed, IDisposable
	{
		#region "Member Fields"

		private readonly TaskBoxSettings _settings;
		private EventHandler HeightChangedEvent;

		private bool disposed;

		// ImageList for various arrow images.
		private ImageList _ilTaskBox;

		// Container for all Themes
		private TaskBoxFormat _themeFormat;

		// Event notifies when the Taskbox collapses
		private EventHandler CollapsedEvent;

		// Event notifies when the Task expands
		private EventHandler ExpandedEvent;

		//Expanded or Collapsed
		private bool _expanded;

		//Header Highlighting
		private bool _highlighted;

		//Icon for the header liek the toollook bar icon
		private Icon _icon;

		//Task Height when the task is expanded
		private int _expandedHeight;

		//Theme of the taskbox
		private ThemeStyle _theme;

		//Height of the current taskbox
		private int _height;

		//Width of the container
		private int _width;

		//The current empty point for painting
		private Point _nullPoint;

		// Control which is used to host the task box Control
		private TaskBoxControlHost _controlHost;

		// TaskPanel
		private TaskBoxPanel _parentTaskPanel;

		//text left padding with icon
		private readonly int textLeftI = 23;

		//text left padding with icon in float value
		private readonly float textLeftF = 23;

		//text right padding without icon
		private int _textRightPadding = 18;

		//header text of the task panel
		private string _headerText = string.Empty;

		#endregion

		#region "Constructor"

		/// <summary>
		///     Constructor
		/// </summary>
		protected TaskBox(TaskBoxPanel taskPanel, TaskBoxSettings settings)
		{
			if (taskPanel == null)
			{
				throw new ArgumentNullException(nameof(TaskBoxPanel), Strings.ArgumentNull);
			}

			if (settings == null)
			{
				throw new ArgumentNullException(nameof(TaskBoxSettings), Strings.ArgumentNull);
			}

			_parentTaskPanel = taskPanel;
			_settings = settings;

			_theme = _settings.ThemeStyle;
		}

		#endregion

		#region "Public Methods and Properties"

		public virtual ThemeStyle Theme
		{
			get => _theme;
			set
			{
				_theme = value;
				ThemeFormat = ThemeBuilder.GetTaskBoxThemeGeneric(_theme);
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public TaskBoxSettings Settings => _settings;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// The disposed flag makes repeat calls no-ops. The host and image list are
				// released along with the box.
				_parentTaskPanel = null;
				if (_controlHost != null)
				{
					_controlHost.Dispose();
				}

				if (_ilTaskBox != null)
				{
					_ilTaskBox.Dispose();
				}

				disposed = true;
				if (disposing)
				{
					GC.SuppressFinalize(this);
				}
			}
		}

		public bool HeaderHitTest(Point point)
		{
			return HeaderRectangle.Contains(point);
		}

		/// <summary>
		///     Toggles the TaskBox between expanded and collapsed when the header is clicked
		/// </summary>
		public virtual void OnHeaderRectangleMouseDown(Point point)
		{
			if (HeaderRectangle.Contains(point))
			{
				// The state flips first because ChangeHeight reads it to decide which way to go.
				_expanded = !_expanded;
				ChangeHeight();
				_parentTaskPanel.Invalidate(false);
			}
		}

		public Point NullPoint => _nullPoint;

		public event EventHandler Collapsed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add => CollapsedEvent = (EventHandler) Delegate.Combine(CollapsedEvent, value);

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove => CollapsedEvent = (EventHandler) Delegate.Remove(CollapsedEvent, value);
		}

		public event EventHandler Expanded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add => ExpandedEvent = (EventHandler) Delegate.Combine(ExpandedEvent, value);

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove => ExpandedEvent = (EventHandler) Delegate.Remove(ExpandedEvent, value);
		}

		public event EventHandler HeightChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add => HeightChangedEvent = (EventHandler) Delegate.Combine(HeightChangedEvent, value);

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove => HeightChangedEvent = (EventHandler) Delegate.Remove(HeightChangedEvent, value);
		}

		/// <summary>
		///     Is called whe the save action is done
		/// </summary>
		public virtual void Commit()
		{
		}


		/// <summary>
		///     Called when the TaskBox changes its Height when expanded / collpased.
		/// </summary>
		protected void ChangeHeight()
		{
			// Child class Must capture the height of the expanded task Height,
			if (!_expanded)
			{
				// Collapsing saves the current Height as the expanded height before shrinking it,
				// so the order matters. Running this while already collapsed would save the
				// collapsed height instead.
				HideChildControls();

				_expandedHeight = Height;
				// With default settings the collapsed height is 3 + 18 = 21, the top padding plus
				// the header. Setting Height raises HeightChanged, which makes the panel
				// reposition every host control.
				Height = _settings.TaskBoxPaddingTop + _settings.HeightHiderI;
				OnCollapsed(new EventArgs());
			}
			else
			{
				// Height is restored before the host is shown, so ControlRectangle and the panel's
				// relayout already use the expanded size.
				Height = _expandedHeight;
				ShowChildControls();
				OnExpanded(new EventArgs());
			}
		}

		/// <summary>
		///     Hides the child controls (if relevenat)
		/// </summary>
		private void HideChildControls()
		{
			HostControl.Visible = false;
		}


		/// <summary>
		///     Raise the OnCollapsed event
		/// </summary>
		protected virtual void OnCollapsed(EventArgs e)
		{
			if (CollapsedEvent != null)
			{
				CollapsedEvent(this, e);
			}
		}


		/// <summary>
		///     Raise the OnExpanded event.
		/// </summary>
		protected virtual void OnExpanded(EventArgs e)
		{
			if (ExpandedEvent != null)
			{
				ExpandedEvent(this, e);
			}
		}

		public Point GetNextNullPoint(Point nullPoint)
		{
			// Records this box's top-left and returns where the next box starts, e.g. (4, 0) with
			// Height 21 gives (4, 21).
			_nullPoint = nullPoint;
			nullPoint.Offset(0, Height);
			return nullPoint;
		}

		/// <summary>
		///     When the scrolling is changed, resets the control host's location
		/// </summary>
		public Point ResetHostControlLocation(Point nullPoint)
		{
			_nullPoint = nullPoint;
			// Only Y is compared, so the host moves when the panel scrolls or a box above changes
			// height.
			if (HostControl.Location.Y != ControlRectangle.Location.Y)
			{
				HostControl.Location = ControlRectangle.Location;
			}

			nullPoint.Offset(0, Height);
			return nullPoint;
		}

		/// <summary>
		///     Renders the header of the Task.
		///     </summary>
		public virtual Point OnPaint(PaintEventArgs e, Point nullPoint)
		{
			if (e == null)
			{
				throw new ArgumentNullException(nameof(PaintEventArgs), Strings.ArgumentNull);
			}

			// nullPoint is the box's top-left in client coordinates, already shifted by the scroll
			// offset. Storing it keeps HeaderRectangle hit tests in step with what is drawn.
			_nullPoint = nullPoint;
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

			RectangleF headerRectangleF = DrawingHelper.CheckedRectangleF(0, _settings.TaskBoxPaddingTop, Width, _settings.HeightHiderF);
			RectangleF rectHeaderF;

			// The body spans from below the top padding to the box's full Height, header included.
			var generalRectangleF = DrawingHelper.CheckedRectangleF(0, _settings.TaskBoxPaddingTop, Width, Height - _settings.TaskBoxPaddingTop);

			//Offset
			headerRectangleF.Offset(nullPoint);
			generalRectangleF.Offset(nullPoint);

			var format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			format.FormatFlags = StringFormatFlags.NoWrap;

			GraphicsPath path;
			var headerLGB = new LinearGradientBrush(headerRectangleF, ThemeFormat.LeftHeaderColor, ThemeFormat.RightHeaderColor, LinearGradientMode.Horizontal);

			using (var borderPen = new Pen(ThemeFormat.BorderColor, 1.0f))
			{
				borderPen.Alignment = PenAlignment.Inset;
				// Expanded: the body is filled with all corners rounded, the header with only its
				// top corners, and the border goes round the whole body. Collapsed: the header is
				// rounded on all corners and the border follows it.
				if (_expanded)
				{
					path = Paths.RoundedRect(generalRectangleF, 5, 1, Corners.All);
					using (var bodyBrush = new SolidBrush(ThemeFormat.BodyColor))
					{
						e.Graphics.FillPath(bodyBrush, path);
					}

					path.Dispose();
				}

				path = _expanded ? Paths.RoundedRect(headerRectangleF, 5, 1, Corners.TopLeft | Corners.TopRight) : Paths.RoundedRect(headerRectangleF, 5, 1, Corners.All);
				e.Graphics.FillPath(headerLGB, path);
				if (_expanded)
				{
					path.Dispose();
					path = Paths.RoundedRect(generalRectangleF, 5, 1, Corners.All);
				}

				// path is the last one built: the body when expanded, the header otherwise.
				e.Graphics.DrawPath(borderPen, path);

				// Draw the icon if there is one (like control panel does)
				if (_icon != null)
				{
					var iconSize = new Size(32, 32);
					var iconRectangle = new Rectangle(4, 8, 32, 32);
					iconRectangle.Offset(nullPoint);
					using (var sizedIcon = new Icon(_icon, iconSize))
					{
						e.Graphics.DrawIcon(sizedIcon, iconRectangle);
					}
					// With an icon the text starts right of the 32-pixel icon, at x 40, and leaves
					// 24 pixels on the right for the chevron.
					rectHeaderF = DrawingHelper.CheckedRectangleF(40, _settings.TaskBoxPaddingTop, Width - 64, _settings.HeightHiderF);
					rectHeaderF.Offset(nullPoint);
				}
				else
				{
					// Without an icon the text starts at 23 and ends _textRightPadding from the
					// right edge. For Width 200 the text width is 200 - 18 - 23 = 159.
					rectHeaderF = DrawingHelper.CheckedRectangleF(textLeftF, _settings.TaskBoxPaddingTop, Width - _textRightPadding - textLeftI, _settings.HeightHiderF);
					rectHeaderF.Offset(nullPoint);
				}
			}

			// The chevron sits in the right-most header square. With defaults it is 15 by 15 at x
			// = Width - 18, y = 6.
			Rectangle rectCarotBoundary = DrawingHelper.CheckedRectangle(Width - _settings.HeightHiderI, _settings.TaskBoxPaddingTop + 3, _settings.HeightHiderI - 3, _settings.HeightHiderI - 3);
			rectCarotBoundary.Offset(nullPoint);
			e.Graphics.DrawImage(_expanded ? _highlighted ? ThemeFormat.ChevronUpHighlight : ThemeFormat.ChevronUp : _highlighted ? ThemeFormat.ChevronDownHighlight : ThemeFormat.ChevronDown, rectCarotBoundary);
			using (var headerTextBrush = new SolidBrush(_highlighted ? ThemeFormat.HeaderTextHighlightColor : ThemeFormat.HeaderTextColor))
			{
				e.Graphics.DrawString(_headerText, ThemeFormat.HeaderFont, headerTextBrush, rectHeaderF,
					format);
			}

			path.Dispose();
			headerLGB.Dispose();
			format.Dispose();

			// The next box starts one full Height below this one.
			nullPoint.Offset(0,Height);
			return nullPoint;
		}

		/// <summary>
		///     Shows the child controls (if relevant).
		/// </summary>
		/// <remarks>
		///     Since child controls are placed onto an extra control host,
		///     child controls can be shown or hidden depending upon whether
		///     the taskbox is expanded or collapsed.
		///     </remarks>
		protected virtual void ShowChildControls()
		{
			HostControl.Bounds = ControlRectangle;
			// The host is added to the panel only on the first expand; later expands reuse it.
			if (!_parentTaskPanel.Controls.Contains(HostControl))
			{
				_parentTaskPanel.Controls.Add(HostControl);
			}

			HostControl.Visible = true;
		}

		#endregion

		#region "Properties"

		public string HeaderText
		{
			get => _headerText;
			set => _headerText = value;
		}

		public bool Highlighted
		{
			get => _highlighted;
			set => _highlighted = value;
		}

		public Icon Icon
		{
			get => _icon;
			set => _icon = value;
		}

		[Category("Appearance")]
		[Description("Shows the toolbox expanded or collapsed")]
		[DefaultValue(false)]
		public bool IsExpanded
		{
			get => _expanded;
			set
			{
				// Returning on an unchanged value keeps ChangeHeight from running while collapsed,
				// which would overwrite the saved expanded height with the collapsed one.
				if (_expanded == value)
				{
					return;
				}
				else
				{
					_expanded = value;
					ChangeHeight();
				}
			}
		}

		private TaskBoxFormat ThemeFormat
		{
			get => _themeFormat;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_themeFormat = value;
			}
		}

		// Height of the task box when is expanded
		[Category("Appearance")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The Theming Info of this control")]
		public int Height
		{
			get => _height;
			set
			{
				// HeightChanged fires only on a real change, so assigning the same height causes
				// no panel relayout.
				if (_height == value)
				{
					return;
				}
				else
				{
					_height = value;
					if (HeightChangedEvent != null)
					{
						HeightChangedEvent.Invoke(this, EventArgs.Empty);
					}
				}
			}
		}

		public int Width
		{
			get => _width;
			set => _width = value;
		}

		protected TaskBoxControlHost HostControl
		{
			get
			{
				// Created on first use, so hiding or placing the host works before any child is
				// added.
				if (_controlHost == null)
				{
					_controlHost = new TaskBoxControlHost();
				}

				return _controlHost;
			}
		}

		protected Rectangle HeaderRectangle
		{
			get
			{
				// X comes from the padding, not NullPoint.X. Y follows NullPoint, so hit tests are
				// only as current as the last paint or layout pass.
				var rect = new Rectangle
				{
					X = _settings.TaskBoxPaddingLeft,
					Y = NullPoint.Y + _settings.TaskBoxPaddingTop,
					Width = Width,
					Height = _settings.HeightHiderI
				};
				return rect;
			}
		}


		protected Rectangle ControlRectangle
		{
			get
			{
				Rectangle rectHeaderI = HeaderRectangle;
				// With defaults the host sits at x 7 and y NullPoint.Y + 24, and is 6 pixels
				// narrower than the box. Its height stays the host's own.
				var rectControlI = new Rectangle
				{
					X = _settings.TaskBoxPaddingLeft + _settings.TaskBoxHostControlPaddingLeft,
					Y = rectHeaderI.Y + rectHeaderI.Height + _settings.TaskBoxHostControlPaddingTop,
					Width = Width - _settings.TaskBoxHostControlPaddingLeft * 2,
					Height = HostControl.Height
				};
				return rectControlI;
			}
		}

		public virtual void Initialize()
		{
			// Height must be set before this call. _expanded starts false, so ChangeHeight below
			// collapses the box and stores the earlier Height as the expanded height.
			_ilTaskBox = new ImageList();
			_ilTaskBox.ColorDepth = ColorDepth.Depth32Bit;
			var imgSize = new Size(16, 16);
			_ilTaskBox.ImageSize = imgSize;
			_ilTaskBox.TransparentColor = Color.Transparent;

			// Until this line or the Theme setter runs, ThemeFormat is null and OnPaint cannot
			// draw.
			ThemeFormat = ThemeBuilder.GetTaskBoxThemeGeneric(_theme);
			/* Expand / Collapse*/
			ChangeHeight();
		}

		public int ExpandedHeight
		{
			get => _expandedHeight;
			set => _expandedHeight = value;
		}

		public int TextRightPadding
		{
			get => _textRightPadding;
			set => _textRightPadding = value;
		}

		public TaskBoxPanel ParentTaskPanel => _parentTaskPanel;

		#endregion
	}
}
