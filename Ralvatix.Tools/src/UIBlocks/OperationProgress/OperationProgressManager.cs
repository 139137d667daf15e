using System;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.OperationProgress
{
	/// <summary>
	/// Class for managing operation progress.
	/// </summary>
	public sealed class OperationProgressManager : IDisposable
	{
		#region Fields
		// Operation progress host.
		private readonly IOperationProgressHost host;

		// start operation time.
		private DateTime startOperationTime;

		// progress.
		private readonly OperationProgress progress;

		// is operation in progress.
		private bool inOperation;

		// redraw period.
		private int autoRedrawPeriod;

		// timer.
		private Timer redrawTimer;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationProgressManager"/> class.
		/// </summary>
		/// <param name="host">Operation progress host.</param>
		/// <param name="progress">Operation progress.</param>
		/// <exception cref="ArgumentNullException"><attr>host</attr> is null or <attr>progress</attr> is null.</exception>
		public OperationProgressManager(IOperationProgressHost host, OperationProgress progress) : this(host, progress, false, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationProgressManager"/> class.
		/// </summary>
		/// <param name="host">Operation progress host.</param>
		/// <param name="progress">Operation progress.</param>
		/// <param name="autoRedrawPeriod">Auto redraw period.</param>
		/// <exception cref="ArgumentNullException"><attr>host</attr> is null or <attr>progress</attr> is null.</exception>
		public OperationProgressManager(IOperationProgressHost host, OperationProgress progress, int autoRedrawPeriod) : this(host, progress, false, autoRedrawPeriod)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationProgressManager"/> class.
		/// </summary>
		/// <param name="host">Operation progress host.</param>
		/// <param name="progress">Operation progress.</param>
		/// <param name="inOperation">Is operation in progress.</param>
		/// <param name="autoRedrawPeriod">Auto redraw period.</param>
		/// <exception cref="ArgumentNullException"><attr>host</attr> is null or <attr>progress</attr> is null.</exception>
		public OperationProgressManager(IOperationProgressHost host, OperationProgress progress, bool inOperation, int autoRedrawPeriod)
		{
			// Both the host and the progress are required, because every redraw path uses them
			// without further checks.
			Constraints.ParameterNotNull(host, "host");
			Constraints.ParameterNotNull(progress, "progress");

			this.host = host;
			this.progress = progress;
			this.inOperation = inOperation;
			this.autoRedrawPeriod = autoRedrawPeriod;

			// Host events are subscribed for the whole life of the manager and unsubscribed only
			// by Dispose.
			AdviseEvents();

			// A timer runs only while an operation is in progress and the period is positive.
			if (inOperation && autoRedrawPeriod > 0)
			{
				StartTimer();
			}
		}

		/// <summary>
		/// Gets or sets the auto redraw period.
		/// </summary>
		/// <value>The auto redraw period in milliseconds if positive or <c>0</c> to disable auto redraw.</value>
		public int AutoRedrawPeriod
		{
			get
			{
				return autoRedrawPeriod;
			}

			set
			{
				// Zero disables auto redraw. Negative values are rejected.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				if (value == autoRedrawPeriod)
				{
					return;
				}

				autoRedrawPeriod = value;

				// Setting a nonzero period starts a timer even when no operation is running.
				// DrawWithDelay then skips drawing until an operation begins.
				if (autoRedrawPeriod == 0)
				{
					StopTimer();
				}
				else if (redrawTimer != null)
				{
					redrawTimer.Interval = autoRedrawPeriod;
				}
				else
				{
					StartTimer();
				}
			}
		}

		/// <summary>
		/// Gets or sets the delay after the operation start before the progress is drawn.
		/// </summary>
		/// <value>
		/// The delay in seconds.
		/// </value>
		public int Delay { get; set; }

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			UnAdviseEvents();
			StopTimer();
		}
		
		#endregion

		/// <summary>
		/// Starts the timer.
		/// </summary>
		private void StartTimer()
		{
			// Each call creates a new timer. Callers must release any earlier one first, or its
			// ticks keep firing alongside the new one.
			redrawTimer = new Timer
				{
					Interval = autoRedrawPeriod
				};
			redrawTimer.Tick += OnRedrawTimerTick;
			redrawTimer.Start();
		}

		/// <summary>
		/// Stops the timer.
		/// </summary>
		private void StopTimer()
		{
			if (redrawTimer != null)
			{
				redrawTimer.Dispose();

			}
			 // The field is cleared even when no timer existed, so later checks against null stay
			 // accurate.
			 redrawTimer = null;
		}

		/// <summary>
		/// Advises the events.
		/// </summary>
		private void AdviseEvents()
		{
			host.OperationStatusChanged += OnOperationStatusChanged;
			host.ReDraw += OnHostRedraw;
		}

		/// <summary>
		/// Unadvises the events.
		/// </summary>
		private void UnAdviseEvents()
		{
			host.OperationStatusChanged -= OnOperationStatusChanged;
			host.ReDraw -= OnHostRedraw;
		}

		/// <summary>
		/// Draws this instance with delay.
		/// </summary>
		private void DrawWithDelay()
		{
			// Drawing waits Delay seconds after the Begin status so that short operations never
			// show the indicator. Until an operation has begun, startOperationTime is default, so
			// inOperation guards the comparison.
			if (inOperation && Math.Abs((DateTime.UtcNow - startOperationTime).TotalSeconds) >= Delay)
			{
				progress.Draw(host);
			}
		}

		#region Events

		/// <summary>
		/// Called when [redraw timer tick].
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void OnRedrawTimerTick(object sender, EventArgs e)
		{
			DrawWithDelay();
		}

		/// <summary>
		/// Called when [host redraw].
		/// </summary>
		/// <param name="sender">Host.</param>
		/// <param name="e">Event arguments.</param>
		private void OnHostRedraw(object sender, EventArgs e)
		{
			DrawWithDelay();
		}

		/// <summary>
		/// Called when [operation status changed].
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void OnOperationStatusChanged(object sender, OperationStatusChangedEventArgs e)
		{
			// Any status other than Begin ends the operation and stops redrawing.
			inOperation = e.Status == OperationStatus.Begin;

			if (inOperation)
			{
				startOperationTime = DateTime.UtcNow;
			}

			if (inOperation && autoRedrawPeriod > 0)
			{
				// This starts a new timer on every Begin. Any previous timer is released first,
				// so only one timer ticks at a time.
				StopTimer();
				StartTimer();
			}
			else
			{
				StopTimer();
			}
		}
		#endregion
	}
}
