using System.Media;

namespace Ralvatix.Tools.Sound
{
	/// <summary>
	/// Интерфейс расширения для редакторов УВР.
	/// </summary>
	public interface ISound
	{
		/// <summary>
		/// Проверяет, выполняется ли данное задание.
		/// </summary>
		/// <param name="task"> Задание.</param>
		/// <returns> Если присутствует, то true.</returns>
		bool IsExistTask(SoundTask task);

		/// <summary>
		/// Добавление задания на проигрывание звукового файла.
		/// </summary>
		/// <param name="task"> Задание.</param>
		/// <returns> <c>true</c> если задание введно.</returns>
		bool AddTask(SoundTask task);

		/// <summary>
		/// Удаление задания на проигрывание звукового файла.
		/// </summary>
		/// <param name="task"> Задание.</param>
		/// <returns> <c>true</c> если задание удалено.</returns>
		bool DeleteTask(SoundTask task);
	}
}
