using System.ComponentModel.Design;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
	/// <summary>
	///     Класс представляет команду конструктора, в которой можно произвести различные настройки.
	/// </summary>
	internal class ExtendedDesignerVerb : DesignerVerb
	{
		#region Fields

		private readonly ToolStripItem m_menuItem;

		#endregion

		/// <summary>
		///     Инициализирует новый экземпляр класса <see cref="ExtendedDesignerVerb" /> используя его текст.
		/// </summary>
		/// <param name="text">Текст команды.</param>
		/// <param name="menuItem">Пункт меню.</param>
		public ExtendedDesignerVerb(string text, ToolStripItem menuItem)
			: base(text, null)
		{
			// A null menu item throws here, so ExtendedMenuItem never returns null.
			Constraints.CheckNotNull(menuItem, "menuItem");
			m_menuItem = menuItem;
		}

		#region ExtendedMenuItem

		/// <summary>
		///     Получает пункт меню данной команды.
		/// </summary>
		public ToolStripItem ExtendedMenuItem
		{
			get { return m_menuItem; }
		}

		#endregion
	}
}
