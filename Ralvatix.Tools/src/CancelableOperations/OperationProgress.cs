using System;
using System.Threading;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.CancelableOperations
{
	/// <summary>
	/// Represents the progress of a cancelable operation.
	/// </summary>
	public class OperationProgress
	{
		/// <summary>
		/// Occurs when the step has changed.
		/// </summary>
		public event EventHandler StepChanged;

		/// <summary>
		/// Occurs when the number of steps has changed.
		/// </summary>
		public event EventHandler StepsChanged;
		
		/// <summary>
		/// Occurs when <see cref="Cancel"/> has changed.
		/// </summary>
		public event EventHandler CancelChanged;
		
		private volatile int m_steps;
		/// <summary>
		/// Changed only through Interlocked.Increment, which keeps concurrent BeginStep calls from
		/// losing counts.
		/// </summary>
		private int m_step;
		private volatile string m_stepDescription = String.Empty;
		private volatile bool m_isCancel;

		/// <summary>
		/// Creates a new instance with the specified <paramref name="caption"/>.
		/// </summary>
		/// <param name="caption">The caption for the operation.</param>
		public OperationProgress( string caption )
			: this( caption, 0 )
		{}

		/// <summary>
		/// Creates a new instance with the specified <paramref name="caption"/>
		/// and <paramref name="steps"/>.
		/// </summary>
		/// <param name="caption">The caption for the operation.</param>
		/// <param name="steps">The total number of steps.</param>
		public OperationProgress( string caption, int steps )
		{
			Constraints.ParameterNotNullOrEmpty( caption, "caption" );

			this.Caption = caption;
			this.Steps = steps;
		}

		/// <summary>
		/// Gets the caption for the status display.
		/// </summary>
		public string Caption { get; private set; }


		/// <summary>
		/// Gets or sets the total number of steps.
		/// </summary>
		public int Steps
		{
			get { return m_steps; }
			set
			{
				m_steps = value;
				EventUtilities.Raise( StepsChanged, this );
			}
		}
		
		/// <summary>
		/// Gets the current step.
		/// </summary>
		public int Step
		{
			get { return m_step; }
		}

		/// <summary>
		/// Gets the description of the current step.
		/// </summary>
		public string StepDescription
		{
			get { return m_stepDescription; }
		}

		/// <summary>
		/// Gets or sets a flag indicating if the operation has been cancelled.
		/// </summary>
		public bool Cancel
		{
			get { return m_isCancel; }
			set
			{
				// The event fires on every assignment, even when the value is unchanged.
				m_isCancel = value;
				EventUtilities.Raise( CancelChanged, this );
			}
		}

		/// <summary>
		/// Begins the next step.
		/// </summary>
		public void BeginStep()
		{
			BeginStep( String.Empty );
		}

		/// <summary>
		/// Begins the next step, changing the description of the step
		/// to the specified <paramref name="description"/>.
		/// </summary>
		/// <param name="description">The description of the step.</param>
		public virtual void BeginStep( string description )
		{
			// A null or empty description keeps the previous one, so BeginStep() without arguments
			// carries the last description into the next step.
			if ( !String.IsNullOrEmpty( description ) )
			{
				m_stepDescription = description;
			}
			// Step starts at 0 and is never checked against Steps, so the first call makes it 1
			// and later calls may pass Steps. The increment comes before the event so handlers
			// read the new count.
			Interlocked.Increment( ref m_step );
			EventUtilities.Raise( StepChanged, this );
		}
	}
}
