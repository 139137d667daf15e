using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.GraphicEngine;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	/// <summary>
	/// Интерфейс представления мнемосхемы
	/// </summary>
	public interface IMnemoSchemePresentation : IPresentation
	{
		/// <summary>
		/// Получить мнемосхему
		/// </summary>
		Mnemoscheme Mnemoscheme { get; }
	}
}
