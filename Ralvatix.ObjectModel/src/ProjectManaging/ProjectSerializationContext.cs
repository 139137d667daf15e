using System;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Контекст сериализации, означающий сохранение или загрузку в составе файла элемента проекта
	/// (в отличие от буфера обмена и прочих контекстов).
	/// </summary>
	[Serializable]
	public sealed class ProjectSerializationContext
	{
	}
}
