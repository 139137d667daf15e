using System;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Аргументы события, возникающего в случае установки Автоматических границ чарта или его осей.
	/// </summary>
	public class AutoBoundsChangedEventArgs
	{
		/// <summary>
		/// Set once in the constructor and exposed read-only, so no handler can change what the
		/// other handlers see.
		/// </summary>
		private readonly Boolean _allAutoBoundsSet;

		/// <summary>
		/// Инициализирует экземпляр класса <see cref="AutoBoundsChangedEventArgs"/> с указанным значением параметра 
		/// о том, были ли установленны Автоматические границы чарта и всех его осей.
		/// </summary>
		/// <param name="allAutoBoundsSet">Значение, указывающее, что установлены Автоматические границы чарта и всех его осей.</param>
		public AutoBoundsChangedEventArgs(Boolean allAutoBoundsSet)
		{
			_allAutoBoundsSet = allAutoBoundsSet;
		}

		/// <summary>
		/// Возвращает значение, указывающее, были ли установленны Автоматические границы чарта и всех его осей.
		/// </summary>
		public Boolean AllAutoBoundsSet
		{
			get { return _allAutoBoundsSet; }
		}
	}
}
