using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.TaskPanel
{
	public class TaskBoxPanel : Panel, IThemed
	{
		private readonly List<TaskBox> _taskBoxes = new List<TaskBox>();
		private readonly TaskBoxSettings _settings;
		private readonly IContainer components;
		private ThemeStyle mTheme;
		private TaskPanelFormat mThemeFormat;

		public TaskBoxPanel(TaskBoxSettings settings)
		{
			components = Container;
			mTheme = settings.ThemeStyle;
			mThemeFormat = ThemeBuilder.GetTaskPanelTheme(mTheme);
			InitializeComponent();
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.ContainerControl, true);
			// Transparent BackColor is accepted only because SupportsTransparentBackColor is set
			// above; WinForms rejects it otherwise.
			BackColor = Color.Transparent;
			// true post-generation autoscroll
			AutoScroll = true;

			// turn off control redraws to snupress flicker upon generation
			SetStyle(ControlStyles.ResizeRedraw, false);
			_settings = settings;
		}

		/// <summary>
		///     Repositions the hosted controls when a child Height changes.
		/// </summary>
		private void OnTaskBoxHeightChanged(object sender, EventArgs e)
		{
			ResetHostControlLocation();
		}

		#region "Public Theming References and Properties"

		[Browsable(true)]
		[Category("Appearance")]
		[Description("Sets the theming of the control")]
		[DefaultValue(typeof(ThemeStyle), "NormalColor")]
		public ThemeStyle Theme
		{
			get => mTheme;
			set
			{
				mTheme = value;
				mThemeFormat = ThemeBuilder.GetTaskPanelTheme(mTheme);
				Invalidate();
			}
		}

		#endregion

		#region "Raising Methods"

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				RemoveAllTasks();
				components?.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region "Component Designer Methods/Properties"

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			AutoScroll = true;
			DockPadding.Bottom = 8;
			DockPadding.Left = 8;
			DockPadding.Right = 8;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			_setCursor(e.Location);
		}

		private void _setCursor(Point mouseLocation)
		{
			foreach (TaskBox box in _taskBoxes)
			{
				if (box.HeaderHitTest(mouseLocation))
				{
					Cursor = Cursors.Hand;
					return;
				}
			}

			Cursor = Cursors.Arrow;
		}

		#endregion

		#region "Navigation / Control Events"

		/// <summary>
		///     Renders (Paints) the TaskBox on the TaskPanel.
		///     </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			//Background gradient
			var clientRectangle = DrawingHelper.CheckedRectangle(0, 0, Width, Height);
			var backGroundLGB = new LinearGradientBrush(clientRectangle, mThemeFormat.TopColor, mThemeFormat.BottomColor, LinearGradientMode.Vertical);
			e.Graphics.FillRectangle(backGroundLGB, clientRectangle);
			backGroundLGB.Dispose();

			// AutoScrollPosition.Y is zero or negative, so scrolling down moves every box up by
			// that amount.
			var position = new Point(_settings.TaskBoxPaddingLeft, AutoScrollPosition.Y);

			//loop through the task boxes
			foreach (TaskBox tb in _taskBoxes)
			{
				// Boxes span the client width minus the left padding on both sides, e.g. 300 - 2 *
				// 4 = 292.
				tb.Width = ClientSize.Width - _settings.TaskBoxPaddingLeft * 2;
				position = tb.OnPaint(e, position);
			}
		}

		/// <summary>
		///     Resizes child taskboxes when the container panl is resized.
		/// </summary>
		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			foreach (TaskBox tb in _taskBoxes)
			{
				tb.Width = ClientSize.Width - _settings.TaskBoxPaddingLeft * 2;
			}
		}

		private void ResetHostControlLocation()
		{
			var position = new Point(_settings.TaskBoxPaddingLeft, AutoScrollPosition.Y);
			foreach (TaskBox tb in _taskBoxes)
			{
				position = tb.ResetHostControlLocation(position);
			}

			// position.Y is the last box's bottom in scrolled coordinates. Adding the scroll
			// distance back gives the content height, plus a 5-pixel margin: scrolled -40 with
			// bottom 160 gives 205.
			AutoScrollMinSize = new Size(AutoScrollMinSize.Width, position.Y + 5 + Math.Abs(AutoScrollPosition.Y));
		}

		/// <summary>
		///     This method is called everytime a task is added to align the parent container control.
		/// </summary>
		private void ResetAutoScrollMinSize()
		{
			//initial position
			var position = new Point(_settings.TaskBoxPaddingLeft, AutoScrollPosition.Y);

			//loop through the task boxes
			foreach (TaskBox tb in _taskBoxes)
			{
				// This only records each box's top-left; host controls are not moved here.
				position = tb.GetNextNullPoint(position);
			}

			AutoScrollMinSize = new Size(AutoScrollMinSize.Width, position.Y + 5 + Math.Abs(AutoScrollPosition.Y));
		}

		/// <summary>
		///     Invalidates the display when the container pane is scrolled.
		/// </summary>
		/// <param name="se">Provides information about a Windows message from the <see cref="ScrollableControl.Scroll"/> event.</param>
		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate(true);
		}

		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			Invalidate(false);
		}

		public TaskBox AddTask(TaskBox box)
		{
			// Any later height change then relays out the hosts and the scroll range.
			box.HeightChanged += OnTaskBoxHeightChanged;
			_taskBoxes.Add(box);
			ResetAutoScrollMinSize();
			return box;
		}

		#endregion

		#region "OnMouseDown Event"

		/// <summary>
		///     Implements the behaviour when the user clicks the header of a TaskBox.
		///     When the header is clicked the taskbox expands or collapses.
		///     </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			//pass the event to each task box
			foreach (TaskBox box in _taskBoxes)
			{
				// Only the first box whose header contains the point is toggled.
				if (box.HeaderHitTest(e.Location))
				{
					box.OnHeaderRectangleMouseDown(e.Location);

					//render the task panel
					Invalidate(true);
					return;
				}
			}
		}

		#endregion

		#region "Task Management Methods"

		public void RemoveTask(TaskBox box)
		{
			if (_taskBoxes.Contains(box))
			{
				// The handler is removed before Dispose. The layout below runs even when the box
				// was not in the list.
				box.HeightChanged -= OnTaskBoxHeightChanged;
				_taskBoxes.Remove(box);
				box.Dispose();
			}

			ResetHostControlLocation();
		}

		public void RemoveAllTasks()
		{
			foreach (TaskBox box in _taskBoxes)
			{
				box.HeightChanged -= OnTaskBoxHeightChanged;
				box.Dispose();
			}

			// The list is cleared after the loop because removing items during foreach would
			// throw.
			_taskBoxes.Clear();
		}

		public IEnumerable<TaskBox> Tasks => _taskBoxes;

		#endregion
	}
}
