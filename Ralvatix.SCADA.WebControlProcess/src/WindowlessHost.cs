/*
 * Serves as a graphics host with no window. Invoke, BeginInvoke and EndInvoke are forwarded to the
 * worker thread, which also supplies InvokeRequired. When the RuntimeRenderByPhase setting is on,
 * Start also starts a timer whose ticks step the mnemoscheme phase on the worker thread.
 * ShowMessage records the text in Message instead of showing a dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using HostBase = Ralvatix.GraphicEngine.HostBase;


namespace Ralvatix.SCADA.WebControl.Process
{
	public class WindowlessHost : HostBase
	{
		#region Members

		/// <summary>
		/// Рабочий поток приложения-сервера
		/// </summary>
		private readonly WorkerThread m_workerThread;

		/// <summary>
		/// Вспомогательный таймер
		/// </summary>
		protected TimerThread m_timer = new TimerThread();

		private string m_message = string.Empty;

		#endregion

		#region Constructor
		
		public WindowlessHost(WorkerThread workerThread,
			Graphics g)
			: base(g)
		{
			m_workerThread = workerThread;

			m_timer.Period = 1000;
			m_timer.Tick += OnTimerTick;
		}
		
		#endregion
		
		#region Properties

		public override bool InvokeRequired => m_workerThread.InvokeRequired;

        [Browsable(false)]
        public override bool DesignMode
        {
            get => base.DesignMode;
            set
            {
                // Setting the current value returns early, so the base setter runs only on a real
                // change.
                if (value == DesignMode)
                {
                    return;
                }
                base.DesignMode = value;
            }
        }

        public string Message
        {
            get => m_message;
            set => m_message = value;
        }
		#endregion

		#region Methods

		public override IAsyncResult BeginInvoke(Delegate method,
			object[] args)
		{
			return m_workerThread.BeginInvoke(method, args);
		}

		public override object EndInvoke(IAsyncResult result)
		{
			return m_workerThread.EndInvoke(result);
		}

		public override object Invoke(Delegate method,
			object[] args)
		{
			return m_workerThread.Invoke(method, args);
		}

		public virtual void Start()
		{
			Refresh();
			if (Properties.Settings.Default.RuntimeRenderByPhase)
			{
				m_timer.Start();
			}
		}
		
		/// <summary>
		/// Перерисовывает мнемосхему.
		/// </summary>
		/// <remarks>
		/// Перерисовывает мнемосхему, т.к. метод <see cref="InvalidateRect(Rectangle, bool)"/> заблокирован
		/// </remarks>
		public void RenderMnemoscheme()
		{
			// m_lockUpdate is cleared only for this Render call and then set to true, whatever it
			// was before.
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
			m_workerThread.Invoke(new SimpleAction(() =>
			{
				// Ticks that arrive before a mnemoscheme is loaded do nothing.
				if (Mnemoscheme == null)
				{
					return;
				}

				int phase = Mnemoscheme.Phase;
				// The phase cycles 0, 1, 2, 3 and back to 0: 3 becomes 4, which wraps to 0.
				if (++phase == 4)
				{
					phase = 0;
				}
				Mnemoscheme.Phase = phase;
			}), null);
		}

        public override void Dispose()
        {
            m_timer.Dispose();
            base.Dispose();
        }
        #endregion

        public override DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Always answers OK whatever the buttons; the text stays readable through Message.
            m_message = message;
            return DialogResult.OK;
        }
	}
}
