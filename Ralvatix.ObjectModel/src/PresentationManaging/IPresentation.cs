using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TreeWalking;

using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.PresentationManaging
{
  /// <summary>
  /// Интерфейс ресурса для отображения представления.
  /// Как правило, реализуйте его в своем типе представлений.
  /// </summary>
  public interface IPresentation : IProjectItemBoundObject, IReadOnlyState, Tools.TreeWalking.IVisitable, Tools.Security.ISecurityObject, INamed,
    IDataSourcesAndParametersDescriptorsProvider
  {
    /// <summary>
    /// Raised on rename, separately from other property changes.
    /// </summary>
    event System.ComponentModel.PropertyChangedEventHandler NameChanged;

    /// <summary>
    /// Возвращает предпочитаемый размер, если этот ресурс будет отображен в окне
    /// </summary>
    System.Drawing.Size PreferedSize { get; }

    /// <summary>
    /// Вызывается, когда размер контрола не совпадает с предпочитаемым размером,
    /// вычисленным согласно типу масштабирования.
    /// </summary>
    void EnforceSize( System.Drawing.Size size );

    /// <summary>
    /// Создает новый экземпляр контрола для отображения
    /// этого представления в окне
    /// </summary>
    /// <param name="window">The window.</param>
    /// <returns></returns>
    IPresentationControl CreateControl( InterfaceProvider.Interfaces.IWnd window );
  }
  
}
