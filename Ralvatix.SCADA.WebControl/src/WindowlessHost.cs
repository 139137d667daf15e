/*
 * Mnemoscheme host without a window. Invoke, BeginInvoke and EndInvoke go to the supplied worker
 * thread, message boxes are replaced by storing the text and returning OK, and a one-second timer
 * can step the mnemoscheme animation phase.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Mnemoscheme;
using Ralvatix.GraphicEngine.TabularEditor.Designers;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using System.Drawing.Drawing2D;

namespace Ralvatix.SCADA.WebControl
{
	public class WindowlessHost : HostBase
	{
		private readonly WorkerThread m_workerThread;
		protected TimerThread m_timer = new TimerThread();

		private string m_message = string.Empty;

		public WindowlessHost(WorkerThread workerThread, Graphics g) : base(g)
		{
			m_workerThread = workerThread;
			//обновление фаз
			m_timer.Period = 1000;
			m_timer.Tick += OnTimerTick;
		}

		#region HostBase Members

		public override bool InvokeRequired
		{
			get { return m_workerThread.InvokeRequired; }
		}

		public override IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			return m_workerThread.BeginInvoke(method, args);
		}

		public override object EndInvoke(IAsyncResult result)
		{
			return m_workerThread.EndInvoke(result);
		}

		public override object Invoke(Delegate method, object[] args)
		{
			return m_workerThread.Invoke(method, args);
		}

		[Browsable(false)]
		public override bool DesignMode
		{
			get { return base.DesignMode; }
			set
			{
				// The base setter runs only when the value actually changes.
				if (value == DesignMode)
					return;
				base.DesignMode = value;
			}
		}

		public string Message
		{
			get { return m_message; }
			set { m_message = value; }
		}

		public virtual void Start()
		{
			// Рендеринг мнемосхемы для очищения зависших в памяти сообщений
			Refresh();
			// Refresh always runs, but the phase timer starts only when RuntimeRenderByPhase is
			// set.
			if (Settings.RuntimeRenderByPhase)
				m_timer.Start();
		}

		public void RenderMnemoscheme()
		{
			// Unlocks updates for this one Render call; afterwards m_lockUpdate is true regardless
			// of its earlier value.
			m_lockUpdate = false;
			Render();
			m_lockUpdate = true;
		}

		public void StopTimer()
		{
			m_timer.Stop();
		}
		private void OnTimerTick(object sender, EventArgs e)
		{
			// Invoke blocks the timer thread until the worker thread has applied the phase change.
			m_workerThread.Invoke(new SimpleAction(() =>
				{
					if (Mnemoscheme != null)
					{
						var phase = Mnemoscheme.Phase;

						// The phase cycles 0, 1, 2, 3: from 3 it goes to 4, which is reset to 0.
						phase++;
						if (phase == 4)
							phase = 0;
						Mnemoscheme.Phase = phase;
					}
				}), null);
		}

		public override void Dispose()
		{
			m_timer.Dispose();
			base.Dispose();
		}

		public override DialogResult ShowMessage(
			string message, 
			string caption, 
			MessageBoxButtons buttons, 
			MessageBoxIcon icon)
		{
			// No dialog is shown; the text is kept for the Message property and OK is always
			// returned.
			m_message = message;
			return DialogResult.OK;
		}

		#endregion
	}
}
