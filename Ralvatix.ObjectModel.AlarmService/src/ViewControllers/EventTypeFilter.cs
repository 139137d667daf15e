using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// Фильтр словаря типов событий
	/// </summary>
	[ToolBarOrder(3)]
	[SupportedProject(Ralvatix.ObjectModel.ProjectManaging.ProjectTypes.Primary)]
	internal class EventTypeFilter : Filter
	{

		#region Конструкторы
		/// <summary>
		/// Создает новый экземпляр класса.
		/// </summary>
		public EventTypeFilter() : base( FilterState.Opened, Strings.TypesDictionary, Strings.TypesDictionary, LR.GetIcon("ColorDictionary.ico") ) { }
		#endregion
	}
}
