/*
 * Shows a modal dialog that lets the user edit a list of PointF vertices in a property grid. The
 * constructor copies the caller's ArrayList into an integer Point array for the grid to edit.
 * Reading VertexList writes those points back into the same ArrayList. Points whose truncated
 * coordinates were not changed keep their original fractional values. The OK and Cancel buttons
 * set the dialog result.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.GraphicEngine.Primitives
{
	public class VertexListEditorForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The caller's list, held by reference, so VertexList's rewrite is visible to the caller.
		/// </summary>
		private ArrayList m_vertexPoints;
		private ShellPropertyGrid m_propertyGrid;
		private System.Windows.Forms.Button m_OKbutton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Drawing.Point[] m_points;

		public VertexListEditorForm(ArrayList vertexPoints)
		{
			InitializeComponent();
			m_vertexPoints = vertexPoints;
			// point 배열로 바꾸어 주어야 propertyGrid에 표시됨
			m_points = new Point[m_vertexPoints.Count];
			// If an entry is not a PointF, the loop stops there and later slots stay (0,0).
			try
			{
				for(int i = 0 ; i < m_vertexPoints.Count ; i++)
				{
					PointF _point = ((PointF)m_vertexPoints[i]);
					// Casting to int truncates toward zero, so 3.7 becomes 3 and -2.5 becomes -2,
					// even for points left unedited.
					m_points[i] = new Point((int)_point.X, (int)_point.Y);
				}
			}
			catch (Exception e)
			{
				// The failure is logged as a warning with this form as owner, and construction
				// continues.
				Log.TraceWarning(GraphicEngineLog.Trace,e,(IWin32Window)this);
			}
			// The grid edits m_points directly.
			m_propertyGrid.SelectedObject = m_points;

		}

		public ArrayList VertexList
		{
			get
			{
				// point 배열을 다시 arrayList로 바꾸어 준다
				ArrayList _original = (ArrayList)m_vertexPoints.Clone();
				// The clone taken above keeps the old entries, so unchanged points can be restored
				// after clearing.
				m_vertexPoints.Clear();
				// The caller's list is cleared and refilled in place, whatever the dialog result.
				for(int i = 0; i < m_points.Length ; i++)
				{
					Point _point = m_points[i];
					if(i < _original.Count && _original[i] is PointF)
					{
						PointF _orig = (PointF)_original[i];
						// For example, with original (3.7, -2.5) shown as (3, -2): left alone, it
						// restores (3.7, -2.5); edited to (4, -2), it becomes (4, -2).
						if((int)_orig.X == _point.X && (int)_orig.Y == _point.Y)
						{
							m_vertexPoints.Add(_orig);
							continue;
						}
					}
					m_vertexPoints.Add(new PointF(_point.X, _point.Y));
				}
				return m_vertexPoints;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(VertexListEditorForm));
			this.m_propertyGrid = new Ralvatix.InterfaceProvider.ShellPropertyGrid();
			this.m_OKbutton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_propertyGrid
			// 
			this.m_propertyGrid.AccessibleDescription = resources.GetString("m_propertyGrid.AccessibleDescription");
			this.m_propertyGrid.AccessibleName = resources.GetString("m_propertyGrid.AccessibleName");
			this.m_propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_propertyGrid.Anchor")));
			this.m_propertyGrid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_propertyGrid.BackgroundImage")));
			this.m_propertyGrid.CommandsVisibleIfAvailable = true;
			this.m_propertyGrid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_propertyGrid.Dock")));
			this.m_propertyGrid.Enabled = ((bool)(resources.GetObject("m_propertyGrid.Enabled")));
			this.m_propertyGrid.Font = ((System.Drawing.Font)(resources.GetObject("m_propertyGrid.Font")));
			this.m_propertyGrid.HelpVisible = ((bool)(resources.GetObject("m_propertyGrid.HelpVisible")));
			this.m_propertyGrid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_propertyGrid.ImeMode")));
			this.m_propertyGrid.LargeButtons = false;
			this.m_propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_propertyGrid.Location = ((System.Drawing.Point)(resources.GetObject("m_propertyGrid.Location")));
			this.m_propertyGrid.Name = "m_propertyGrid";
			this.m_propertyGrid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_propertyGrid.RightToLeft")));
			this.m_propertyGrid.Size = ((System.Drawing.Size)(resources.GetObject("m_propertyGrid.Size")));
			this.m_propertyGrid.TabIndex = ((int)(resources.GetObject("m_propertyGrid.TabIndex")));
			this.m_propertyGrid.Text = resources.GetString("m_propertyGrid.Text");
			this.m_propertyGrid.ToolbarVisible = false;
			this.m_propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.m_propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.m_propertyGrid.Visible = ((bool)(resources.GetObject("m_propertyGrid.Visible")));
			// 
			// m_OKbutton
			// 
			this.m_OKbutton.AccessibleDescription = resources.GetString("m_OKbutton.AccessibleDescription");
			this.m_OKbutton.AccessibleName = resources.GetString("m_OKbutton.AccessibleName");
			this.m_OKbutton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_OKbutton.Anchor")));
			this.m_OKbutton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_OKbutton.BackgroundImage")));
			this.m_OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKbutton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_OKbutton.Dock")));
			this.m_OKbutton.Enabled = ((bool)(resources.GetObject("m_OKbutton.Enabled")));
			this.m_OKbutton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_OKbutton.FlatStyle")));
			this.m_OKbutton.Font = ((System.Drawing.Font)(resources.GetObject("m_OKbutton.Font")));
			this.m_OKbutton.Image = ((System.Drawing.Image)(resources.GetObject("m_OKbutton.Image")));
			this.m_OKbutton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_OKbutton.ImageAlign")));
			this.m_OKbutton.ImageIndex = ((int)(resources.GetObject("m_OKbutton.ImageIndex")));
			this.m_OKbutton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_OKbutton.ImeMode")));
			this.m_OKbutton.Location = ((System.Drawing.Point)(resources.GetObject("m_OKbutton.Location")));
			this.m_OKbutton.Name = "m_OKbutton";
			this.m_OKbutton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_OKbutton.RightToLeft")));
			this.m_OKbutton.Size = ((System.Drawing.Size)(resources.GetObject("m_OKbutton.Size")));
			this.m_OKbutton.TabIndex = ((int)(resources.GetObject("m_OKbutton.TabIndex")));
			this.m_OKbutton.Text = resources.GetString("m_OKbutton.Text");
			this.m_OKbutton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_OKbutton.TextAlign")));
			this.m_OKbutton.Visible = ((bool)(resources.GetObject("m_OKbutton.Visible")));
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = resources.GetString("m_cancelButton.AccessibleDescription");
			this.m_cancelButton.AccessibleName = resources.GetString("m_cancelButton.AccessibleName");
			this.m_cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_cancelButton.Anchor")));
			this.m_cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.BackgroundImage")));
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_cancelButton.Dock")));
			this.m_cancelButton.Enabled = ((bool)(resources.GetObject("m_cancelButton.Enabled")));
			this.m_cancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_cancelButton.FlatStyle")));
			this.m_cancelButton.Font = ((System.Drawing.Font)(resources.GetObject("m_cancelButton.Font")));
			this.m_cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.Image")));
			this.m_cancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.ImageAlign")));
			this.m_cancelButton.ImageIndex = ((int)(resources.GetObject("m_cancelButton.ImageIndex")));
			this.m_cancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_cancelButton.ImeMode")));
			this.m_cancelButton.Location = ((System.Drawing.Point)(resources.GetObject("m_cancelButton.Location")));
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_cancelButton.RightToLeft")));
			this.m_cancelButton.Size = ((System.Drawing.Size)(resources.GetObject("m_cancelButton.Size")));
			this.m_cancelButton.TabIndex = ((int)(resources.GetObject("m_cancelButton.TabIndex")));
			this.m_cancelButton.Text = resources.GetString("m_cancelButton.Text");
			this.m_cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.TextAlign")));
			this.m_cancelButton.Visible = ((bool)(resources.GetObject("m_cancelButton.Visible")));
			// 
			// VertexListEditorForm
			// 
			this.AcceptButton = this.m_OKbutton;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OKbutton);
			this.Controls.Add(this.m_propertyGrid);
			this.DockPadding.Bottom = 40;
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "VertexListEditorForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);
		}
		#endregion
	}
}
