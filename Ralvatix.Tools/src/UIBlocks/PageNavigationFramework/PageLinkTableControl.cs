using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms.VisualStyles;


namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	/// <summary>
	/// Таблица, отображающая список ссылок на страницы
	/// </summary>
	internal partial class PageLinkTableControl : UserControl
	{
		#region private FlowLayoutPanelWithPaintControl

		/// <summary>
		/// Панель, поддерживающая отключение отрисовки фона.
		/// </summary>
		private class FlowLayoutPanelWithPaintControl : FlowLayoutPanel
		{
			/// <summary>
			/// Возвращает или задает значение, определяющее, нужно ли запретить отрисовку фона.
			/// </summary>
			public bool IsDisablePaint;

			/// <summary>
			/// While IsDisablePaint is set, background painting is skipped. The PageLinks setter
			/// sets it only during a rebuild and clears it in its finally block.
			/// </summary>
			protected override void OnPaintBackground(PaintEventArgs e)
			{
				if (!IsDisablePaint)
				{
					base.OnPaintBackground(e);
				}
			}
		}
		#endregion

		#region public PageLinkTableControl() - Constructor

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		public PageLinkTableControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Set this before PageLinks. Controls are built with the style in force when PageLinks is
		/// assigned, and changing the style later does not rebuild them.
		/// </summary>
		public PageLinkTableControlStyle PageLinkTableControlStyle
		{
			get { return m_pageLinkTableControlStyle; }
			set { m_pageLinkTableControlStyle = value; }
		}
		private PageLinkTableControlStyle m_pageLinkTableControlStyle;

		#endregion

		#region PageLinks

		/// <summary>
		/// Управляет ссылками на страницы.
		/// </summary>
		[Browsable(false)]
		public PageLink[] PageLinks
		{
			#region Accessing

			// Copied on get and set, so callers cannot alter the stored links without going
			// through the setter.
			get { return (PageLink[])m_pageLinks.Clone(); }
			set
			{
				// An empty array just clears the table. Null is handed to Constraints.CheckNotNull
				// before any old control is touched.
				Constraints.CheckNotNull(value, "PageLinks");

				this.SuspendLayout();

				m_flowLayoutPanel.SuspendLayout();
				m_flowLayoutPanel.IsDisablePaint = true;

				try
				{
					RemoveOldControls();

					m_pageLinks = (PageLink[])value.Clone();

					// For each link, in flow order: an icon (task styles only, and only if the
					// link has one), then the label, then a ">" separator between trail items.
					// Example: three trail links give link, >, link, >, plain label, which is five
					// controls.
					for (int i = 0; i < m_pageLinks.Length; i++)
					{
						int iconHeight = 0;

						if (PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderTasks ||
							PageLinkTableControlStyle == PageLinkTableControlStyle.LeftPanelTasks)
						{
							// The icon height becomes the label height. A result of 0 means there
							// is no icon, and the label stays auto-sized.
							iconHeight = AddIcon(i);
						}

						AddLabel(i, iconHeight);

						if (i != m_pageLinks.Length - 1
							&& PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderHierarhy)
						{
							AddSeparator();
						}
					}
				}
				finally
				{
					// Cleared in finally, so a failure while building cannot leave the panel with
					// its background painting switched off.
					m_flowLayoutPanel.IsDisablePaint = false;
					m_flowLayoutPanel.ResumeLayout();
					
					// Если тип цепочки посещений, то иначе отрисовка фона идет некорректно.
					if (PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderHierarhy)
					{
						m_flowLayoutPanel.Invalidate();
					}

					this.ResumeLayout();
				}
			}
			#endregion
		}
		#endregion

		#region Protected Methods

		#region protected override void OnPaintBackground(PaintEventArgs e)

		/// <summary>
		/// Only the HeaderTasks style draws the white box with rounded bottom corners. Other styles
		/// paint just the inherited background.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// Если порядок вызова OnPaintBackground и PaintRoundedRectange изменить местами,
			// то фон будет закрашиваться поверх того, что мы только что нарисовали.
			if (PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderTasks)
			{
				PaintHelpers.PaintBottomRoundedRectange(
					e.Graphics,
					this.ClientRectangle,
					Color.White);
			}
		}

		#endregion

		#region protected override void OnSystemColorsChanged(EventArgs e)

		/// <summary>
		/// Вызывается при каждом изменении системных цветов.
		/// </summary>
		/// <param name="e">Параметры события</param>
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			// Recolours every Label, including separators and the plain last trail item. Link
			// labels also get LinkColor, because LinkLabel draws link text with LinkColor rather
			// than ForeColor.
			foreach (Control control in m_flowLayoutPanel.Controls)
			{
				Label labelAsLabel = control as Label;
				
				if (labelAsLabel != null)
				{
					labelAsLabel.ForeColor = GetColor();
				}


				LinkLabel labelAsLinkLabel = control as LinkLabel;

				if (labelAsLinkLabel != null && labelAsLabel != null)
				{
					labelAsLinkLabel.LinkColor = labelAsLabel.ForeColor;
				}
			}
			base.OnSystemColorsChanged(e);
		}

		#endregion

		#endregion

		#region Event Handlers

		#region private void OnLabelClick(object sender, EventArgs e)

		/// <summary>
		/// Обработчик события "Клик на ссылке".
		/// </summary>
		/// <param name="sender">Объект, инициирующий событие.</param>
		/// <param name="e">Параметры события.</param>
		private void OnLabelClick(object sender, EventArgs e)
		{
			// Only LinkLabels raise PageLinkClicked. The plain last trail item is subscribed to
			// Click but is ignored here.
			LinkLabel labelAsLinkLabel = sender as LinkLabel;

			if (labelAsLinkLabel != null)
			{
				if (PageLinkClicked != null)
				{
					// Tag holds the PageLink assigned in AddLabel.
					PageLinkClicked(this, new PageLinkEventArgs((PageLink)labelAsLinkLabel.Tag));
				}
			}
		}

		#endregion

		#endregion

		#region Events

		/// <summary>
		/// Событие вызывается, когда пользователь нажал на любую ссылку.
		/// </summary>
		public event PageLinkEventHandler PageLinkClicked;

		#endregion


		#region private Font GetLabelFont()

		/// <summary>
		/// Возвращает шрифт для меток.
		/// </summary>
		/// <returns>Шрифт для меток.</returns>
		private Font GetLabelFont()
		{
			// The trail uses 10 pt text. Task lists use 8 pt.
			if (this.PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderHierarhy)
			{
				return FontHelper.CreateFont(
					"Tahoma",
					10,
					FontStyle.Regular,
					GraphicsUnit.Point);
			}
			else
			{
				return FontHelper.CreateFont(
					"Tahoma",
					8,
					FontStyle.Regular,
					GraphicsUnit.Point);
			}
		}

		#endregion

		#region private Color GetColor()

		/// <summary>
		/// Возвращает цвет, который должен иметь текст.
		/// </summary>
		/// <returns>Цвет текста.</returns>
		private Color GetColor()
		{
			// Trail text follows the Explorer bar header colour, with the same white fallback as
			// the page title. LeftPanelTasks falls back to a fixed colour. HeaderTasks and any
			// other style use black.
			if (this.PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderHierarhy)
			{
				Color textColor = Color.White;
				
				bool stylesSupported = VisualStyleRenderer.IsSupported;
				bool headerDefined = stylesSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.HeaderBackground.Normal);

				if (stylesSupported && headerDefined)
				{
					VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.HeaderBackground.Normal);
					textColor = visualStyleRenderer.GetColor(ColorProperty.TextColor);
				}

				return textColor;
			}
			else if (this.PageLinkTableControlStyle == PageLinkTableControlStyle.LeftPanelTasks)
			{
				Color linkColor = Color.FromArgb(0xFF, 0x45, 0x75, 0xDF);
				
				bool stylesSupported = VisualStyleRenderer.IsSupported;
				bool headerDefined = stylesSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.HeaderBackground.Normal);

				if (stylesSupported && headerDefined)
				{
					VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupBackground.Normal);
					linkColor = visualStyleRenderer.GetColor(ColorProperty.TextColor);
				}

				return linkColor;
			}
			else
			{
				return Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
			}
		}

		#endregion

		#region private void RemoveOldControls()

		/// <summary>
		/// Удаляет все метки со страницы.
		/// </summary>
		private void RemoveOldControls()
		{
			// Old labels, icons and separators are disposed, not just removed, because every
			// rebuild creates new ones. A copy is walked, since each Dispose removes its control
			// from the panel.
			foreach (Control control in new System.Collections.ArrayList(m_flowLayoutPanel.Controls))
			{
				LinkLabel labelAsLinkLabel = control as LinkLabel;
				if (labelAsLinkLabel != null)
				{
					labelAsLinkLabel.Click -= OnLabelClick;
				}

				control.Dispose();
			}

			m_flowLayoutPanel.Controls.Clear();
		}

		#endregion

		#region private void AddLabel(int index, int height)

		/// <summary>
		/// Добавляет метку на страницу, отображающую элемент списка ссылок.
		/// </summary>
		/// <param name="index">Индекс элемента, который нужно отрисовать.</param>
		/// <param name="height">Высота метки.</param>
		private void AddLabel(int index, int height)
		{
			Label label;

			// In a trail, the last item is plain text and cannot be clicked. In every other case
			// each item is a link.
			if (
				(index == m_pageLinks.Length - 1) &&
				this.m_pageLinkTableControlStyle == PageLinkTableControlStyle.HeaderHierarhy)
			{
				label = new Label();
			}
			else
			{
				label = new LinkLabel();
			}

			label.Text = m_pageLinks[index].Name;

			label.Tag = m_pageLinks[index];

			label.Click += OnLabelClick;

			label.AutoSize = true;
			label.Font = GetLabelFont();
			label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			label.ForeColor = GetColor();

			LinkLabel labelAsLinkLabel = label as LinkLabel;
			if (labelAsLinkLabel != null)
			{
				labelAsLinkLabel.LinkColor = label.ForeColor;
			}

			// With an icon, the label is fixed to the icon's height and its preferred width, so
			// MiddleLeft centres the text beside the icon. Example: a 16 px icon gives a 16 px
			// high label.
			if (height > 0)
			{
				if (PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderTasks ||
					PageLinkTableControlStyle == PageLinkTableControlStyle.LeftPanelTasks)
				{
					label.AutoSize = false;

					Size size = label.GetPreferredSize(new Size(m_flowLayoutPanel.ClientRectangle.Width, height));
					size.Height = height;

					label.Size = size;
				}
			}

			m_flowLayoutPanel.Controls.Add(label);

			// A flow break after each task label puts every icon and label pair on its own row.
			// Trail items keep flowing on one line.
			if (PageLinkTableControlStyle == PageLinkTableControlStyle.HeaderTasks ||
				PageLinkTableControlStyle == PageLinkTableControlStyle.LeftPanelTasks)
			{
				m_flowLayoutPanel.SetFlowBreak(label, true);
			}
		}

		#endregion

		#region private int AddIcon(int index)

		/// <summary>
		/// Добавляет на страницу иконку, ассоциированную с элементом списка ссылок.
		/// </summary>
		/// <param name="index">Индекс элемента коллекции, для которого нужно отрисовать иконку.</param>
		/// <returns>Высота иконки.</returns>
		private int AddIcon(int index)
		{
			if (m_pageLinks[index].Icon == null)
			{
				return 0;
			}
			else
			{
				PictureBox pictureBox = new PictureBox();
				pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
				pictureBox.Image = m_pageLinks[index].Icon.ToBitmap();

				m_flowLayoutPanel.Controls.Add(pictureBox);

				// AutoSize has already sized the box to the bitmap, so Height is the icon's pixel
				// height.
				return pictureBox.Height;
			}
		}

		#endregion

		#region private void AddSeparator()

		/// <summary>
		/// Добавляет на страницу элемент, отображающий текст ">".
		/// </summary>
		private void AddSeparator()
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Text = ">";
			label.Font = GetLabelFont();
			label.ForeColor = GetColor();

			m_flowLayoutPanel.Controls.Add(label);
		}

		#endregion
	}
}
