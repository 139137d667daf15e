using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// Фильтр словаря важностей событий
	/// </summary>
	[ToolBarOrder(3)]
	[SupportedProject(Ralvatix.ObjectModel.ProjectManaging.ProjectTypes.Primary)]
	internal class EventSeverityFilter : Filter
	{


		#region Конструкторы
		/// <summary>
		/// Создает новый экземпляр класса.
		/// </summary>
		public EventSeverityFilter() : base( FilterState.Opened,
			Strings.SeverityDictionary, Strings.SeverityDictionary, LR.GetIcon("SeverityDict.ico") ) { }

        #endregion
    }

}
