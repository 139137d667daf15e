using System;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Parameters;


namespace Ralvatix.ObjectModel.PresentationManaging
{
  /// <summary>
  /// Контрол, который непосредственно отображает графическое представление
  /// </summary>
  public interface IPresentationControl : IDisposable
  {
    /// <summary>
    /// Открывшееся представление
    /// </summary>
    IPresentation OpenedPresentation
    {
      get;
    }

    /// <summary>
    /// Печать открытого представления
    /// </summary>
    void Print();

    /// <summary>
    /// Проверяет является ли переданное представление таким же как открытое сейчас
    /// </summary>
    /// <param name="checkingPresentation">переданное представление</param>
    /// <returns>бул</returns>
    bool IsValidPresentation( IPresentation checkingPresentation );

    /// <summary>
    /// Открывает переданное представление с заданными параметрами
    /// </summary>
    /// <param name="openingPresentation">переданное представление</param>
        void OpenPresentation( IPresentation openingPresentation );

    /// <summary>
    /// Overload that also passes opening parameters.
    /// </summary>
    void OpenPresentation( IPresentation openingPresentation, object parameters );
  }

}
