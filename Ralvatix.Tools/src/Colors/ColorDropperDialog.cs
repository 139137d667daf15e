/*
 * Shows a small borderless, topmost window that follows the mouse pointer and previews the screen
 * color under it until the user left-clicks or presses Escape. The constructor registers the form
 * as an application message filter, loads the dropper cursor from an embedded resource and creates
 * a background thread. Init does a first refresh and starts that thread, which keeps calling
 * RefreshState. RefreshState marshals onto the UI thread, moves the form beside the pointer and
 * samples one screen pixel. A left-button message or Escape ends the loop, and the thread then
 * closes the form; SelectedColor reads the last sampled color.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.WinAPI;

namespace Ralvatix.Tools.Colors
{
	///<summary>
	/// ColorDropperDialog
	///</summary>	
	public class ColorDropperDialog : Form, IMessageFilter
	{
		private CtrlColorRectangleSimple colorPreviewRect;
		private Panel backPanel;
		private Container components;
		/// <summary>
		/// Set by the Escape handler on the UI thread and read by the worker loop as its second
		/// stop condition.
		/// </summary>
		private bool m_exitFlag;
		private const Int32 SRCCOPY = 0x00CC0020;
		/// <summary>
		/// Stops Init from running twice; starting the same Thread a second time would throw.
		/// </summary>
		private bool _isInitialized;
		/// <summary>
		/// Set once by PreFilterMessage on the first left-button message and read by the worker
		/// under lock(this).
		/// </summary>
		private bool _isClickHooked;
		/// <summary>
		/// Created in the constructor but only started in Init; as a background thread it does not
		/// keep the process alive.
		/// </summary>
		private Thread _colorDropperDialogThread;
		private Cursor _dropperCursor;
		
		[DllImport("Gdi32.dll", EntryPoint = "BitBlt")]
		private static extern Int32 BitBlt(IntPtr hdcDest, Int32 nXDest, Int32 nYDest, Int32 nWidth, Int32 nHeight, IntPtr hdcSrc, Int32 nXSrc, Int32 nYSrc, Int32 dwRop);

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern Int32 ReleaseDC(IntPtr hWnd, IntPtr hDC);
		
		[DllImport("user32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr GetDC(IntPtr hWnd);
		
		[DllImport("Gdi32.dll", EntryPoint = "SelectObject")]
		private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hGdiObj);
		
		[DllImport("Gdi32.dll", EntryPoint = "CreateCompatibleDC")]
		private static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		
		[DllImport("Gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
		private static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, Int32 nWidth, Int32 nHeight);

		[DllImport("Gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern Int32 DeleteObject(IntPtr hObject);

		[DllImport("Gdi32.dll", EntryPoint = "DeleteDC")]
		private static extern Int32 DeleteDC(IntPtr hDC);

		///<summary>
		/// Initializes a new instance of the <see cref="ColorDropperDialog" /> form.
		///</summary>
		public ColorDropperDialog()
		{
			InitializeComponent();
			Application.AddMessageFilter(this);
			Capture = true;
			
			// cursor
			string path = typeof(Ralvatix.Tools.Resources.LR).Namespace + "." + "Cursors" + "." + "Dropper.cur";
			// The resource name is the namespace of LR followed by ".Cursors.Dropper.cur".
			using (System.IO.Stream cursorStream = typeof(Ralvatix.Tools.Resources.LR).Assembly.GetManifestResourceStream(path))
			{
				this._dropperCursor = new Cursor(cursorStream);
			}
			this.Cursor = this._dropperCursor;

			// Makes the form exactly as large as the preview control, which InitializeComponent
			// sets to 72 x 56.
			this.Size = this.colorPreviewRect.Size;

			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();

			this._colorDropperDialogThread = new Thread(WorkerMethod);
			this._colorDropperDialogThread.IsBackground = true;
		}

		#region events

		public delegate void RefreshStateCallback();

		#endregion events

		/// <summary>
		/// Loops until a click or Escape ends it. Each pass reads the click flag under the same
		/// lock that PreFilterMessage uses, then refreshes. The flag is read before the refresh, so
		/// one more sample is taken after a click. The finally block always closes the form, even
		/// when the thread is aborted.
		/// </summary>
		public void WorkerMethod()
		{
			HostConfiguration.Instance.ApplyLanguageToThread();
			bool exitFlag;
			try
			{
				// loop refreshes the control until the color is selected
				do
				{
					lock (this)
					{
						exitFlag = this._isClickHooked;
					}
					
					// refresh control			
					this.RefreshState();

					// Sleep(0) gives up the rest of the time slice without adding a fixed delay,
					// so the preview keeps up with the pointer.
					Thread.Sleep(0);
				}
				while ((exitFlag == false) && (this.m_exitFlag == false));
			}
			catch (ThreadAbortException)
			{
			}
			finally
			{
				// close the dialog
				RefreshStateCallback refreshStateCallback = new RefreshStateCallback(Close);
                // Close must run on the thread that created the form, so the call is marshalled
                // there; Invoke waits until it has finished.
                this.colorPreviewRect.Invoke(refreshStateCallback);
            }
		}

		///<summary>
		/// Initialize the dialog and starts the worker thread.
		///</summary>				
		public void Init()
		{
			// make sure dialog is not initialized
			if (_isInitialized == true)
			{
				return;
			}
	
			// refresh dialog state
			RefreshState();

			// start the worker thread
			this._colorDropperDialogThread.Start();

			this.KeyPress += new KeyPressEventHandler(OnDialogKeyPress);
			_isInitialized = true;		
		}

		/// <summary>
		/// Escape removes this handler so it runs only once and raises the stop flag. The worker
		/// loop then ends and its finally block closes the form.
		/// </summary>
		private void OnDialogKeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char) Keys.Escape)
			{
				// remove escape handler
				this.KeyPress -= new KeyPressEventHandler(OnDialogKeyPress);
				
				// stop the worker thread
				m_exitFlag = true;
			
				DialogResult = DialogResult.Cancel;
			}
		}
	
		/// <summary>
		/// Returns early until the preview control has a parent and a window handle. When called
		/// from the worker, it reruns itself on the UI thread through Invoke, so the rest always
		/// runs on the UI thread.
		/// </summary>
		private void RefreshState()
		{
			// first check if controls have been created 
			if ((this.colorPreviewRect.Parent == null) || (this.colorPreviewRect.IsHandleCreated == false))
			{
				return;
			}

			// handle refresh of color preview rect in the thread which created if it is different
			if (this.colorPreviewRect.InvokeRequired)
			{
				RefreshStateCallback refreshStateCallback = new RefreshStateCallback(RefreshState);
				this.colorPreviewRect.Invoke(refreshStateCallback);
				return;
			}

			lock (this)
			{
				// update location
				Point screenPoint = Cursor.Position;
				// The offset keeps the form off the sampled pixel: with the pointer at (100, 200),
				// the form moves to (110, 220) and the pixel is read at (100, 200).
				this.Location = new Point(screenPoint.X + 10, screenPoint.Y + 20);

				// update  
				colorPreviewRect.SelectedColor = GetColorFromPoint(screenPoint);
			}
		}

		private Color GetColorFromPoint(Point point)
		{
			// take 1x1 matrix screenshot at current position and give back its color
			using (Bitmap bmp = this.GetScreenShot(point, new Size(1,1)))
			{
				// The 1x1 capture holds only the screen pixel at the given point; the bitmap is
				// disposed once that color has been read.
				return bmp.GetPixel(0,0);
			}
		}

		#region IMessageFilter Members

		/// <summary>
		/// Only the first left-button message counts, and it marks the result as OK. The method
		/// returns false, so the message is still delivered normally.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool PreFilterMessage(ref Message m)
		{
			// checks for mouse input from within application
			if ((this._isClickHooked == false) && (m.Msg == NativeMethods.WM_LBUTTONCLICK)) // left mouse button down
			{
				lock (this)
				{
					this._isClickHooked = true;
				}
				DialogResult = DialogResult.OK;
			}
			return false;
		}

		#endregion IMessageFilter Members

		#region GetScreenShot

		/// <summary>
		/// Copies a screen area starting at point into a new bitmap, which the caller owns and must
		/// dispose.
		/// </summary>
		public Bitmap GetScreenShot(Point point, Size size)
			{
				// The screen is read through GDI+ (user32/gdi32 are missing under Mono).
				Bitmap bmp = new Bitmap(size.Width, size.Height);
				using (Graphics graphics = Graphics.FromImage(bmp))
				{
					graphics.CopyFromScreen(point, Point.Empty, size);
				}

				return bmp;
			}

		#endregion

		#region Properties

		public Color SelectedColor
		{
			get
			{
				return colorPreviewRect.SelectedColor;
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unregisters the filter so the application stops passing messages to a disposed
				// form.
				Application.RemoveMessageFilter(this);

				if (components != null)
				{
					components.Dispose();
				}

				if (_dropperCursor != null)
				{
					_dropperCursor.Dispose();
					_dropperCursor = null;
				}
			}
			base.Dispose(disposing);
		}
	
		#endregion Dispose	

		private void InitializeComponent()
		{
			this.colorPreviewRect = new CtrlColorRectangleSimple();
			this.backPanel = new System.Windows.Forms.Panel();
			this.backPanel.SuspendLayout();
			this.SuspendLayout();

			// colorPreviewRect
			this.colorPreviewRect.Location = new System.Drawing.Point(0, 0);
			this.colorPreviewRect.SelectedColor = System.Drawing.Color.Red;
			this.colorPreviewRect.Name = "colorPreviewRect";
			this.colorPreviewRect.Size = new System.Drawing.Size(72, 56);
			this.colorPreviewRect.TabIndex = 4;
			this.colorPreviewRect.TabStop = false;

			// backPanel
			this.backPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.backPanel.Controls.Add(this.colorPreviewRect);
			this.backPanel.Location = new System.Drawing.Point(0, 0);
			this.backPanel.Name = "backPanel";
			this.backPanel.TabIndex = 5;
			this.backPanel.Size = new System.Drawing.Size(72, 56);

			// ColorDropperDialog
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(72, 56);
			this.ControlBox = false;
			this.Controls.Add(this.backPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ColorDropperDialog";
			this.ShowInTaskbar = false;
			this.Text = "ColorDropperDialog";
			this.TopMost = true;

			this.backPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
