using System;

namespace Ralvatix.Tools.Sound
{
	/// <summary>
	/// Содержит данные событий связанных со звуковым заданием.
	/// </summary>
	public class SoundTaskManagerEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SoundTaskManagerEventArgs"/> class.
		/// </summary>
		/// <param name="projectItemId">The project item id.</param>
		/// <param name="isStart">If set to <c>true</c> [is start].</param>
		public SoundTaskManagerEventArgs( Guid projectItemId, bool isStart)
		{
			// projectItemId is the id the manager was constructed with. isStart is false when the
			// current task is stopped or cleared.
			ProjectItemId = projectItemId;
			IsStart = isStart;
		}

		/// <summary>
		/// Gets the project item id.
		/// </summary>
		/// <value>The project item id.</value>
		public Guid ProjectItemId { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this is start playing.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if start playing; otherwise, <c>false</c>.
		/// </value>
		public bool IsStart { get; private set; }
	}
}
