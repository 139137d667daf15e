using System;

namespace Ralvatix.Tools.Sound
{
	/// <summary>
	/// Сервис для проигрывания звуковых файлов по базе УВР.
	/// </summary>
	public interface ISoundTaskManagerExtensionService
	{
		/// <summary>
		/// Текущее задание на воспроизведение звукового файла.
		/// </summary>
		SoundTask CurrentSoundTask{ get; }

		/// <summary>
		/// Событие, возникающее при изменении задания на воспроизведение текущего звукового файла.
		/// </summary>
		event EventHandler TaskChanged;
	}
}
