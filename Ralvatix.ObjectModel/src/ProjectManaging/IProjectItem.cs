using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Email;
using Ralvatix.Tools.Sound;
using Ralvatix.Tools.TreeWalking;

using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ProjectManaging
{
  /// <summary>
  /// Интерфейс элемента проекта
  /// </summary>
  public interface IProjectItem : IReadOnlyState, IServiceProvider, Tools.TreeWalking.IVisitable, ISound, IEmailManager2
  {
    /// <summary>
    /// События
    /// </summary>
    event EventHandler<ProjectItemStateChangedEventArgs> ProjectItemStateChanged;
    /// <summary>
    /// Raised before the state changes, while ProjectItemStateChanged is raised after it.
    /// </summary>
    event EventHandler<ProjectItemStateChangedEventArgs> ProjectItemStateChanging;
    event EventHandler Disposing;
    event System.ComponentModel.PropertyChangedEventHandler NameChanged;
    event System.ComponentModel.PropertyChangedEventHandler FileNameChanged;
    /// <summary>
    /// Raised before the switch between design and run modes; DesignModeChanged is raised after it.
    /// </summary>
    event System.ComponentModel.PropertyChangedEventHandler DesignModeChanging;
    event System.ComponentModel.PropertyChangedEventHandler DesignModeChanged;
    /// <summary>
    /// Hidden from property grids.
    /// </summary>
    [System.ComponentModel.Browsable( false )]
    event System.ComponentModel.PropertyChangedEventHandler ProjectItemVersionChanged;


    /// <summary>
    /// Идентификатор элемента проекта
    /// </summary>
    Guid Id
    {
      get;
    }

    /// <summary>
    /// Имя элемента проекта
    /// </summary>
    string Name
    {
      get; set;
    }

    /// <summary>
    /// Имя файла проекта
    /// </summary>
    string FileName
    {
      get;
    }

    /// <summary>
    /// Признак закрытости 
    /// </summary>

    bool IsLocal
    {
      get;
    }

    string ProjectItemVersion
    {
      get;
    }

    /// <summary>
    /// Тип проекта
    /// </summary>
    ProjectItemType ProjectItemType
    {
      get;
    }

    ProjectItemState ProjectItemState
    {
      get;
    }

    bool IsDesignMode
    {
      get;
    }

    /// <summary>
    /// Деревья объектов
    /// </summary>
    IEnumerable<ObjectTree> ListObjectTrees
    {
      get;
    }

    /// <summary>
    /// Получение дерева объектов по идентификатору
    /// </summary>
    /// <param name="id">Идентификатор</param>
    /// <returns>найденное дерево объектов</returns>
    ObjectTree GetTreeById( Guid id );

    /// <summary>
    /// Получение дерева объектов по идентификатору дерева
    /// </summary>
    /// <param name="id">Идентификатор</param>
    /// <returns>найденное дерево объектов</returns>
    ObjectTree GetTreeByTreeId( Guid id );

    /// <summary>
    /// Сервисы
    /// </summary>
    IEnumerable<IProjectItemBoundObject> ListServices
    {
      get;
    }


  }

  /// <summary>
  /// Объект, жизненный цикл которого связан с элементом проекта
  /// </summary>
  public interface IProjectItemBoundObject : IReadOnlyState, Tools.TreeWalking.IVisitable
  {
    /// <summary>
    /// Raised when the object is unregistered from its project item.
    /// </summary>
    event EventHandler Unregistered;

    ProjectItemBoundObject Owner
    {
      get;
    }

    IProjectItem ProjectItem
    {
      get;
    }

    /// <summary>
    /// Только когда объект, связанный с проектом, активен
    /// </summary>
    bool IsDesignMode
    {
      get;
    }
  }

  #region IProjectItemControlService interface
  /// <summary>
  /// Внутренний сервис управлением объектами проекта
  /// </summary>
  internal interface IProjectItemControlService
  {
    /// <summary>
    /// Lifecycle calls: loading is completed, then Register and Initialize run; Unregister runs
    /// when the item is unloaded or removed.
    /// </summary>
    void CompleteLoading();
    void Register();
    void Initialize();
    /// <summary>
    /// isRemove separates removing the item from simply unloading it.
    /// </summary>
    void Unregister( bool isRemove );

    /// <summary>
    /// Number of steps in start or stop, for progress reporting.
    /// </summary>
    int GetStartStopSteps( bool isDesign );

    void SetProjectItemState( ProjectItemState newState );
    void ResetDirty();
  }
  #endregion

}
