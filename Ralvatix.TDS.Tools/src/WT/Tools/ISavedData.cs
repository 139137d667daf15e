using System;
namespace Ralvatix.WT.Tools
{
	/// <summary>
	/// Предоставляет контроль над многотэговой структурой с перечнем типов компонентов для сохранения
	/// </summary>
	public interface ISavedData : IDisposable
	{
		/// <summary>
		/// Возвращает тип хранения данных
		/// </summary>
		/// <returns>
		/// Тип хранения данных
		/// </returns>
		ESavedDataType GetDataType();
	}
}
