using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	/// <summary>
	/// Управляющий контрол, отображающий шапку страницы.
	/// </summary>
	internal partial class HeaderControl : UserControl
	{
		// Ссылка на контрол, содержащий данный хидер.
		private PageNavigationControl m_parentControl;



		/// <summary>
		/// Both the getter and the setter copy the array. Changing the returned array does not
		/// change the task links shown.
		/// </summary>
		[Browsable(false)]
		public PageLink[] PageLinks
		{
			get { return m_commonPagesControl.PageLinks; }
			set { m_commonPagesControl.PageLinks = value; }
		}



		#region Init

		#region public HeaderControl() - Constructor

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		public HeaderControl()
		{
			InitializeComponent();

			// Clicks in the task box and in the parent-page trail go to one handler, which asks
			// the parent control to show the linked page.
			this.m_commonPagesControl.PageLinkClicked += OnPageLinkClicked;
			this.m_pageHierarhyControl.PageLinkClicked += OnPageLinkClicked;

			// Colours are set here and again on every system colour change.
			ResetColors();
		}

		#endregion 

		#region public void Initialize(PageNavigationControl parentControl)

		/// <summary>
		/// Инициализирует элемент управления.
		/// </summary>
		/// <param name="parentControl">Контрол, на котором расположен данный контрол.</param>
		public void Initialize(PageNavigationControl parentControl)
		{
			// Must be called before any page change or link click. Until then m_parentControl is
			// null and both handlers dereference it.
			this.m_parentControl = parentControl;
			this.m_parentControl.PageChanged += OnPageChanged;
			this.m_goBackGoForwardControl.Initialize(this.m_parentControl);
		}

		#endregion

		#region protected override void OnSystemColorsChanged(EventArgs e)

		/// <summary>
		/// Вызывается при каждом изменении системных цветов.
		/// </summary>
		/// <param name="e">Параметры события</param>
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			ResetColors();
			base.OnSystemColorsChanged(e);
		}

		#endregion

		#endregion 


		#region Event Handlers

		#region private void OnPageChanged(object sender, PageChangedEventArgs e)

		/// <summary>
		/// Обработчик события "Страница изменилась".
		/// </summary>
		/// <param name="sender">Объект, инициирующий событие.</param>
		/// <param name="e">Параметры события.</param>
		private void OnPageChanged(object sender, PageChangedEventArgs e)
		{
			// The trail is rebuilt from the page's Hierarhy on every page change. Its last item is
			// drawn as plain, unclickable text.
			IPage iPage = this.m_parentControl.GetPageById(e.NewPageLink.PageId);

			this.m_headerLabel.Text = iPage.Header;
			this.m_pageHierarhyControl.PageLinks = iPage.Hierarhy;
		}

		#endregion

		#region private void OnPageLinkClicked(object sender, PageLinkEventArgs e)

		/// <summary>
		/// Обработчик события "Произошел клик по ссылке".
		/// </summary>
		/// <param name="sender">Объект, инициирующий событие.</param>
		/// <param name="e">Параметры события.</param>
		private void OnPageLinkClicked(object sender, PageLinkEventArgs e)
		{
			this.m_parentControl.ShowPage(e.PageLink);
		}

		#endregion

		#endregion


		#region private void ResetColors()

		/// <summary>
		/// Устанавливает цвет текста.
		/// </summary>
		private void ResetColors()
		{
			// White is the fallback when visual styles are off or the theme lacks the Explorer bar
			// header element. Otherwise the theme's header text colour is used.
			m_headerLabel.ForeColor = Color.White;

			bool stylesSupported = VisualStyleRenderer.IsSupported;
			bool headerDefined = stylesSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.HeaderBackground.Normal);

			if (stylesSupported && headerDefined)
			{
				VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.HeaderBackground.Normal);
				m_headerLabel.ForeColor = visualStyleRenderer.GetColor(ColorProperty.TextColor);
			}
		}

		#endregion
	}
}
