// Stand-in for TD.SandDock's TabControl and TabPage (Divelements SandDock, not served by any
// registry): the WinForms tab control, with SandDock's page image, SelectedPage and renderer names.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock
{
	public class TabControl : System.Windows.Forms.TabControl
	{
		private Rendering.RendererBase m_renderer = Rendering.RendererBase.Default;

		public TabControl()
		{
			ImageList = new ImageList();
			ImageList.ColorDepth = ColorDepth.Depth32Bit;
		}

		public event EventHandler SelectedPageChanged;

		public Rendering.RendererBase Renderer
		{
			get { return m_renderer; }
			set { m_renderer = value ?? Rendering.RendererBase.Default; }
		}

		[Browsable(false)]
		public TabPage SelectedPage
		{
			get { return SelectedTab as TabPage; }
			set
			{
				// WinForms selects the first page as it is added; setting that page still reports it, as the
				// caller (019 CollectionEditorControl, which ignores the report while it adds pages) expects.
				if (value != null && value == SelectedTab)
				{
					OnSelectedPageChanged(EventArgs.Empty);
				}
				else
				{
					SelectedTab = value;
				}
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			TabPage page = e.Control as TabPage;
			if (page != null)
			{
				page.ShowImage();
			}
		}

		/// <summary>Puts a page's image in the image list under the page's own key.</summary>
		internal void SetPageImage(TabPage page, Image image)
		{
			string key = page.ImageKeyName;
			if (ImageList.Images.ContainsKey(key))
			{
				ImageList.Images.RemoveByKey(key);
			}
			if (image != null)
			{
				ImageList.Images.Add(key, image);
				page.ImageKey = key;
			}
			else
			{
				page.ImageKey = string.Empty;
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			OnSelectedPageChanged(e);
		}

		private void OnSelectedPageChanged(EventArgs e)
		{
			if (SelectedPageChanged != null)
			{
				SelectedPageChanged(this, e);
			}
		}
	}

	public class TabPage : System.Windows.Forms.TabPage
	{
		private Image m_tabImage;
		private readonly string m_imageKey = Guid.NewGuid().ToString();

		internal string ImageKeyName
		{
			get { return m_imageKey; }
		}

		public Image TabImage
		{
			get { return m_tabImage; }
			set
			{
				m_tabImage = value;
				ShowImage();
			}
		}

		internal void ShowImage()
		{
			TabControl owner = Parent as TabControl;
			if (owner != null)
			{
				owner.SetPageImage(this, m_tabImage);
			}
		}

		/// <summary>Makes the page the selected page of its tab control.</summary>
		public new void Select()
		{
			System.Windows.Forms.TabControl owner = Parent as System.Windows.Forms.TabControl;
			if (owner != null)
			{
				owner.SelectedTab = this;
			}
			base.Select();
		}
	}
}
