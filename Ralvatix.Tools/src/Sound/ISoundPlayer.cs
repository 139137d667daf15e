using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Sound
{
	/// <summary>
	/// Интерфейс плеера для воспроизведения звуковых файлов.
	/// </summary>
	public interface ISoundPlayer: IDisposable
	{
		/// <summary>
		/// Играем.
		/// </summary>
		void Play(SoundTask soundTask);

		/// <summary>
		/// Прерываем воспроизведение.
		/// </summary>
		void Stop();

		/// <summary>
		/// Завершение воспроизведения.
		/// </summary>
		event EventHandler PlayCompleted;
	}
}
