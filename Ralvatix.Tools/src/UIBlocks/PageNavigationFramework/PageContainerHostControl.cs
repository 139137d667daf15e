/*
 * Adapts a UserControl to IPageContainerHostControl by forwarding Page, PageContainerControl and
 * ShowPage to a nested subclass of PageContainerHostControlHelper. The nested helper supplies the
 * hooks the base helper relies on: layout suspend and resume go to the owning control, and setting
 * or removing the page container adds it as a docked child of the owner or takes it out again. The
 * owner itself serves as the Control for both interfaces.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	public class PageContainerHostControl : UserControl, IPageContainerHostControl
	{
		/// <summary>
		/// Holds the page and container state; every public member of the control reads from or
		/// forwards to it.
		/// </summary>
		private readonly ConcretePageContainerHostControlHelper m_helper;
		private System.ComponentModel.IContainer components;

		public PageContainerHostControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Created after InitializeComponent, so the helper's hooks act on a fully built owner
			// control.
			m_helper = new ConcretePageContainerHostControlHelper(this);
		}
		
		#region IPageContainerHostControl Members
		
		[System.ComponentModel.Browsable(false)]
		public IPage Page
		{
			get
			{
				return m_helper.Page;
			}
		}

		#endregion

		#region IPageContainerControl Members

		[System.ComponentModel.Browsable(false)]
		public IPageContainerControl PageContainerControl
		{
			get
			{
				return m_helper.PageContainerControl;
			}
		}

		#endregion

		#region IControlHostControl Members

		[System.ComponentModel.Browsable(false)]
		public Control Control
		{
			get
			{
				return this;
			}
		}

		public bool ShowPage(IPage page, object data)
		{
			return m_helper.ShowPage(page, data);
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PageContainerHostControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "PageContainerHostControl";
			this.Size = new System.Drawing.Size(529, 402);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region Private class - ConcretePageContainerHostControlHelper
		/// <summary>
		/// Binds the generic helper logic to this particular owner by routing its layout and
		/// child-control operations to it.
		/// </summary>
		private class ConcretePageContainerHostControlHelper : PageContainerHostControlHelper
		{
			private readonly PageContainerHostControl m_owner;

			public ConcretePageContainerHostControlHelper(PageContainerHostControl owner)
			{
				m_owner = owner;
			}

			public override Control Control
			{
				get
				{
					return m_owner.Control;
				}
			}

			protected override void SuspendLayout()
			{
				m_owner.SuspendLayout();
			}

			protected override void ResumeLayout()
			{
				m_owner.ResumeLayout();
			}

			protected override void SetPageContainerControl()
			{
				// A container that is not a Control is not added, so nothing is shown for it.
				Control pageContainerControl = PageContainerControl as Control;
				if (pageContainerControl != null)
				{
					pageContainerControl.TabIndex = 0; // important for Tab Order
					pageContainerControl.Dock = DockStyle.Fill;
					m_owner.Controls.Add(pageContainerControl);
					// Index 0 puts the container at the front, so its Fill docking takes the space
					// left by other docked children.
					m_owner.Controls.SetChildIndex(pageContainerControl, 0);
					pageContainerControl.Show();
				}
			}

			protected override void RemovePageContainerControl()
			{
				Control pageContainerControl = PageContainerControl as Control;
				m_owner.Controls.Remove(pageContainerControl);
			}
		}
		#endregion
	}
}
