using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	/// <summary>
	/// Страница представляет операцию, в которой участвует пользователь, 
	/// например, раннее заполнение свойств конфигурации. Страница не имеет 
	/// графического представления.
	/// </summary>
	public interface IPage
	{
			/// <summary>
			/// Идентификатор страницы
			/// </summary>
			Guid Id
		{
			get;
		}

			/// <summary>
			/// Тип контрола, который воспринимает содержимое страницы в своем
			/// списке контролов.
			/// </summary>
			Type ContentContainerControlType
		{
			get;
		}

			/// <summary>
			/// Иерархия страниц сверху вниз, представленная в виде массива PageLink
			/// </summary>
			PageLink[] Hierarhy
		{
			// Ordered top to bottom, so element 0 is the topmost page link.
			get;
		}

			/// <summary>
			/// Контрол, ассоциированный со страницей
			/// </summary>
			Control Control
		{
			// The page itself has no graphics. This control is what gets displayed.
			get;
		}

			/// <summary>
			/// Текст заголовка страницы
			/// </summary>
			string Header
		{
			get;
		}

			/// <summary>
			/// Действия, проиcходящие при переходе на страницу. При этом происходит 
			/// загрузка страницы.
			/// Параметр представляет собой входной параметр для страницы и может
			/// быть не определен, если страница должна запуститься
			/// из места, выбранного в иерархии.
			/// </summary>
			void PageShowed ( object data, IPageContainerControl container );

			/// <summary>
			/// Действия, происходящие при переходе с текущей страницы на другую 
			/// </summary>
			void PageHided ();

	}
}
