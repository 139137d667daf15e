using System;

namespace Ralvatix.WT.Tools
{
	/// <summary>
	/// Предоставляет доступ к тэгам из архивов
	/// </summary>
	public interface IDataLoader : IDisposable
	{
		/// <summary>
		/// Возвращает корневой тэг сетевого тэга
		/// </summary>
		IDataLoadTag RootTag { get; }
	}
}
