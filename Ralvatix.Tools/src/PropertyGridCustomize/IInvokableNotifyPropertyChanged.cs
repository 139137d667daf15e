using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Интерфейс содержит метод для обращения к OnPropertyChanged.
	/// </summary>
	public interface IInvokableNotifyPropertyChanged : INotifyPropertyChanged
	{
		/// <summary>
		/// Метод для получения доступа к возбуждению события PropertyChanged.
		/// Вызывать, когда выполняешь работу со значениями полей объекта, минуя их свойства.
		/// </summary>
		void OnPropertyChanged(string propertyName);
	} // interface IInvokableNotifyPropertyChanged

} // namespace Ralvatix.Tools.PropertyGridCustomize
