using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Logging;
using System.Security.Permissions;

namespace Ralvatix.ObjectModel.ProjectManaging
{
    [Serializable]
    public class ProjectItemStateChangedEventArgs : EventArgs
    {
        private readonly ProjectItemState m_state;

        public ProjectItemStateChangedEventArgs( ProjectItemState state )
        {
            this.m_state = state;
        }

        public ProjectItemState State
        {
            get { return m_state; }
        }
    }

    /// <summary>
    /// Элемент проекта.
    /// </summary>
    /// <remarks>
    /// Справочная информация (прошу соблюдать при наследовании от класса):
    /// Все наследники должны собержать пару конструкторов (для большинства),
    /// которые должны отвечать следующим требованиям:
    /// - конструктор без параметров обязательно должен быть открытым и должен вызывать
    /// конструктор базового класса с параметром - true, признак того, что объект грязный
    /// - конструктор для десериализации с параметрами context и info должен быть защищенным,
    /// поскольку он не должен никому быть доступным вне наследников, но обязательно реализован
    /// обязательно должны вызывать базовый класс
    /// - конструктор с ICustomDeserializer deserializer в качестве параметра должен быть публичным, т.к.
    /// объект сериализуемый, но не являющейся объектом исключительно для контекста 
    /// SerializationContext.Clipboard, при десериализации объект неправильно инициализируется 
    /// в контексте SerializationContext.Clipboard, т.е. этот конструктор может вызваться как два 
    /// предыдущих конструктора
    /// - конструктор для десериализации с параметрами context и info должен быть защищенным, вызывающим
    /// обязательно конструктор ProjectItemBoundObject(ICustomDeserializer deserializer) и не 
    /// вызывающим конструктор базового класса с явно выставленным признаком грязности, т.к. состояние
    /// объекта восстанавливается из потока данных  
    /// </remarks>
    [Serializable]
    public class ProjectItemBoundObject :
        MarshalByRefObject,
        IProjectItemBoundObject,
        IReadOnlyState,
        IVisitable,
        ICloneable,
        IDirtyState,
        IDisposable,
        ISerializable,
        IServiceProvider,
        IUndoPolicyProvider,
        IClipboardBoundObject
    {
        private readonly ISynchronizer m_sync = new MultyThreadSynchronizer();
        private ProjectItemBoundObject m_owner;
        private IProjectItem m_projectItem;
        private bool m_isDirty;
        private bool m_isLoaded;
        private IList<ProjectItemBoundObject> m_childItems;
        private PropertyChangedEventHandlerMap m_propertyChangedEventHandlerMap;

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию.
        /// Вызывает конструктор базового класса с параметром - true, признак того, что объект грязный.
        /// </summary>
        public ProjectItemBoundObject() : this( true )
        {
        }

        /// <summary>
        /// Конструктор с признаком грязности объекта.
        /// </summary>
        /// <param name="isThisDirty">
        /// Признак того, что непосредственно этот объект грязный или чистый
        /// </param>
        public ProjectItemBoundObject(
            bool isThisDirty
            )
        {
            // The parameterless constructor passes true, so newly created objects count as
            // unsaved.
            m_isDirty = isThisDirty;
        }

        /// <summary>
        /// Конструктор для десериализации с параметрами context и info.
        /// Должен быть защищенным, вызывающим обязательно конструктор ProjectItemBoundObject(ICustomDeserializer deserializer)
        /// и не вызывающим конструктор базового класса с явно выставленным признаком грязности, т.к.
        /// состояние объекта восстанавливается из потока данных  
        /// </summary>
        /// <param name="info">Объект, содержащий сериализованные данные объекта</param>
        /// <param name="context">Контекст потока, в котором сериализованны данные</param>
        protected ProjectItemBoundObject( 
            SerializationInfo info, 
            StreamingContext context 
            )
        {
        }

        /// <summary>
        /// Конструктор с ICustomDeserializer deserializer в качестве параметра.
        /// Должен быть публичным, т.к. объект сериализуемый, но не являющейся объектом 
        /// исключительно для контекста SerializationContext.Clipboard, при десериализации
        /// объект неправильно инициализируется в контексте 
        /// SerializationContext.Clipboard, т.е. этот конструктор может вызваться как два предыдущих конструктора
        /// </summary>
        /// <param name="deserializer">
        /// Объект, позволяющий читать данные в потоке.
        /// </param>
        public ProjectItemBoundObject(
            ICustomDeserializer deserializer
            )
        {
            // Deserialized state counts as saved, so the object starts clean.
            Constraints.CheckNotNull( deserializer, "deserializer" );
            m_isDirty = false;
        }

        #endregion Конструкторы

        #region Свойства


        /// <summary>
        /// Проверяет могут ли изменения объекта быть отменены.
        /// </summary>
        [Browsable( false )]
        public UndoPolicy UndoPolicy
        {
            get
            {
                // Undo is available only while the object is attached to a project item; a
                // detached object always reports Disabled.
                return ProjectItem != null ? UndoPolicy.Current : UndoPolicy.Disabled;
            }
        }

        /// <summary>
        /// Признак того, что непосредственно этот объект (не контейнер объектов) грязный.
        /// Устанавливать вручную в true необходимо, если можно обнаружить модификацию
        /// объекта.
        /// </summary>
        protected bool IsThisDirty
        {
            get
            {
                return m_isDirty;
            }

            set
            {
                // Setting the same value is a no-op. This flag covers only this object, not its
                // children.
                if ( m_isDirty == value )
                {
                    return;
                }

                m_isDirty = value;
            }
        }

        /// <summary>
        /// Объект для синхронизации.
        /// </summary>
        protected ISynchronizer SyncRoot
        {
            get { return m_sync; }
        }

        protected PropertyChangedEventHandlerMap PropertyChangedEventHandlerMap
        {
            get
            {
                // Double-checked creation: the second check inside the lock stops two threads each
                // creating a map.
                if ( m_propertyChangedEventHandlerMap == null )
                {
                    using ( Lock lockObj = new Lock( SyncRoot ) )
                    {
                        if ( m_propertyChangedEventHandlerMap == null )
                        {
                            m_propertyChangedEventHandlerMap = new PropertyChangedEventHandlerMap();
                        }
                    }
                }

                return m_propertyChangedEventHandlerMap;
            }
        }

        #endregion Свойства

        #region Методы

        /// <summary>
        /// Элементы данного объекта.
        /// </summary>
        public ProjectItemBoundObject[] ChildItemsAsArray()
        {
            using ( Lock lockObj = new Lock( SyncRoot ) )
            {
                if ( m_childItems != null )
                {
                    // A copy is returned so callers can iterate while children are registered or
                    // removed. An object that never had children gets an empty array.
                    ProjectItemBoundObject[] retVal = new ProjectItemBoundObject[ m_childItems.Count ];
                    m_childItems.CopyTo( retVal, 0 );
                    return retVal;
                }
            }

            return new ProjectItemBoundObject[0];
        }

        /// <summary>
        /// Все элементы данного конейтнера и всех дочерних.
        /// </summary>
        public ProjectItemBoundObject[] ChildItemsAsArrayRecursive< NodeType >( )
            where NodeType : ProjectItemBoundObject
        {
            Queue<ProjectItemBoundObject> childNodesQueue = new Queue<ProjectItemBoundObject>( );
            List<ProjectItemBoundObject> resultChildNodes = new List<ProjectItemBoundObject>( );

            using ( Lock lockObj = new Lock( SyncRoot ) )
            {
                if ( m_childItems != null )
                {
                    // Only children of NodeType are traversed. A child of any other type is
                    // skipped together with its whole subtree.
                    foreach ( NodeType childItem in m_childItems.OfType< NodeType >( ) )
                    {
                        childNodesQueue.Enqueue( childItem );
                    }
                }

                // Breadth-first order: direct children come before grandchildren. The whole tree
                // is walked under this object's lock; each child's list is copied under its own lock.
                while ( childNodesQueue.Count > 0 )
                {
                    ProjectItemBoundObject curChild = childNodesQueue.Dequeue( );

                    if ( curChild.m_childItems != null )
                    {
                        foreach ( NodeType childItem in curChild.ChildItemsAsArray( ).OfType< NodeType >( ) )
                        {
                            childNodesQueue.Enqueue( childItem );
                        }
                    }

                    resultChildNodes.Add( curChild );
                }
            }

            return resultChildNodes.ToArray( );
        }

        /// <summary>
        /// Регистрирует элемент в качестве дочернего.
        /// </summary>
        protected internal void RegisterChild( ProjectItemBoundObject child )
        {
            if ( child == null )
            {
                throw new ArgumentNullException( "child", Strings.ArgumentNull );
            }

            using ( Lock lockObj = new Lock( SyncRoot ) )
            {
                if ( m_childItems == null )
                {
                    m_childItems = new List<ProjectItemBoundObject>();
                }
                m_childItems.Add( child );
            }

            // Registering sets the owner first and then the project item, so the child's project
            // item handlers already see the new owner.
            child.ChangeOwner( this );
            child.ChangeProjectItem( ProjectItem );
            child.OnRegistered();
        }

        /// <summary>
        /// Отменяет регистрацию дочернего элемента.
        /// </summary>
        protected internal void UnregisterChild( ProjectItemBoundObject child, bool isRemove )
        {
            UnregisterChild( child, isRemove, false );
        }

        /// <summary>
        /// Отменяет регистрацию дочернего элемента.
        /// </summary>
        /// <remarks>
        /// Не выставлять у данного метода флаг SecuritySafeCritical, 
        /// т.к. в случае установки не срабатывает операция undo - redo при
        /// добавлении и удалении комментриев в панели иерархии объектов FBD
        /// </remarks>
        protected internal void UnregisterChild( ProjectItemBoundObject child, bool isRemove, bool isForceRemoveFromChildren )
        {
            if ( child == null )
            {
                throw new ArgumentNullException( "child", Strings.ArgumentNull );
            }

            // Children are notified first, while their owner and project item are still set; both
            // are cleared after this.
            child.OnUnregistered( isRemove );

            if ( isRemove )
            {
                child.ChangeProjectItem( null );
            }

            child.ChangeOwner( null );

            using( Lock lockObj = new Lock( SyncRoot ) )
            {
                if ( isRemove | isForceRemoveFromChildren )
                {
                    // The child is removed from the list only on a real removal or when forced.
                    // Otherwise it stays listed, so undo can register it again.
                    m_childItems.Remove( child );
                }
            }

            //  нужно для отключения объектов графического движка, когда
            //  отмена изменений недоступна
            if ( !UndoPolicy.CanUndo() )
            {
                child.Dispose();
            }
        }

        /// <summary>
        /// Загружает объект с указанным id.
        /// </summary>
        /// <param name="id">
        /// Уникальный идентификатор объекта
        /// </param>
        /// <returns>
        /// Загруженный объект
        /// </returns>
        protected object LoadCustomObject( Guid id )
        {
            IProjectItemPersistenceService persistence =
                ( IProjectItemPersistenceService ) GetService( typeof( IProjectItemPersistenceService ) );
            if ( persistence == null )
            {
                if( ObjectModelLog.Trace.Switch.ShouldTrace( System.Diagnostics.TraceEventType.Error ) )
                {
                    ObjectModelLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error,
                        0,
                        StringUtilities.Format(
                            "Не удалось получить интерфейс IProjectItemPersistenceService у элемента проекта"
                            )
                        );
                }

                // A missing persistence service is logged and gives null instead of throwing.
                return( null );
            }
            object retVal = persistence.LoadCustomObject( id );
            
            if ( retVal != null )
            {
                ProjectItemBoundObject pibo = retVal as ProjectItemBoundObject;
                if ( pibo != null )
                {
                    // Loaded objects are completed here, so callers receive fully initialized
                    // objects.
                    pibo.CompleteLoading( SerializationType.Project );
                }
                return( retVal );
            }
            
            if( ObjectModelLog.Trace.Switch.ShouldTrace( System.Diagnostics.TraceEventType.Error ) )
            {
                ObjectModelLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    StringUtilities.Format(
                        "Не удалось загрузить объект {0}",
                        id
                        )
                    );
            }
            return( null );
        }

        /// <summary>
        /// Сохраняет объект с указанным id.
        /// </summary>
        /// <param name="id">
        /// Уникальный идентификатор объекта
        /// </param>
        /// <param name="target">
        /// Сохраняемый объект
        /// </param>
        protected void SaveCustomObject( Guid id, object target )
        {
            IProjectItemPersistenceService persistence =
                ( IProjectItemPersistenceService )GetService( typeof( IProjectItemPersistenceService ) );
            if ( persistence == null )
            {

                if( ObjectModelLog.Trace.Switch.ShouldTrace( System.Diagnostics.TraceEventType.Error ) )
                {
                    ObjectModelLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error,
                        0,
                        StringUtilities.Format(
                            "Не удалось получить интерфейс IProjectItemPersistenceService у элемента проекта"
                            )
                        );
                }

                return;
            }
            persistence.SaveCustomObject( id, target );
               
            ProjectItemBoundObject pibo = target as ProjectItemBoundObject;
            if( pibo != null )
            {
                // Runs only when a persistence service was found; a missing service leaves the
                // target untouched.
                pibo.CompleteSaving( SerializationType.Project );
            }
        }

        /// <summary>
        /// Сохраняет объект с указанным id.
        /// </summary>
        /// <param name="id">
        /// Уникальный идентификатор объекта
        /// </param>
        /// <param name="target">
        /// Сохраняемый объект
        /// </param>
        protected void SaveCustomObjectWithCustomSerialize( Guid id, ICustomSerializable target )
        {
            IProjectItemPersistenceService persistence =
                ( IProjectItemPersistenceService )GetService( typeof( IProjectItemPersistenceService ) );
            if ( persistence == null )
            {
                if( ObjectModelLog.Trace.Switch.ShouldTrace( System.Diagnostics.TraceEventType.Error ) )
                {
                    ObjectModelLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error,
                        0,
                        StringUtilities.Format(
                            "Не удалось получить интерфейс IProjectItemPersistenceService у элемента проекта"
                            )
                        );
                }

                return;
            }
            persistence.SaveCustomObjectWithCustomSerialize( id, target );
            
            ProjectItemBoundObject pibo = target as ProjectItemBoundObject;
            if( pibo != null )
            {
                pibo.CompleteSaving( SerializationType.Project );
            }
        }

        /// <summary>
        /// Удаляет объект с указанным id из сериализованного документа.
        /// </summary>
        /// <param name="id">
        /// Уникальный идентификатор объекта
        /// </param>
        protected void RemoveCustomObjectStream( Guid id )
        {
            IProjectItemPersistenceService persistence =
                ( IProjectItemPersistenceService )GetService( typeof( IProjectItemPersistenceService ) );
            if ( persistence != null )
            {
                persistence.RemoveCustomObjectStream( id );
            }
        }

        /// <summary>
        /// Изменяет ассоциированный проект.
        /// </summary>
        internal void ChangeProjectItem( IProjectItem newProjectItem )
        {
            // Children are notified before the project item changes and after it changes. The
            // read-only state is raised last, because it depends on the new attachment.
            OnProjectItemChanging( newProjectItem );
            ChangeProjectItemRecursive( this, newProjectItem );
            OnProjectItemChanged();
            OnIsReadOnlyChanged();
        }

        /// <summary>
        /// Изменяет владельца.
        /// </summary>
        internal void ChangeOwner( ProjectItemBoundObject newOwner )
        {
            // The owner changes before read-only is re-evaluated, because IsReadOnly is read
            // through the owner.
            OnOwnerChanging( newOwner );
            m_owner = newOwner;
            OnOwnerChanged();
            OnIsReadOnlyChanged();
        }

        /// <summary>
        /// Сбрасывает состояние грязности текущего объекта и всех дочерних
        /// до состояния чистый.
        /// </summary>
        protected virtual void ResetDirtyRecursive()
        {
            m_isDirty = false;

            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.ResetDirtyRecursive();
            }
        }

        #endregion Методы

        #region Обработчики событий

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsDesignModeChanged;

        #endregion Обработчики событий

        #region Protected методы

        protected internal void ReadOnlyChanged()
        {
            OnIsReadOnlyChanged();
        }

        protected internal void DesignModeChanging( ProjectItemState state )
        {
            OnDesignModeChanging( state );
        }

        protected internal void DesignModeChanged()
        {
            OnDesignModeChanged();
            OnIsReadOnlyChanged();
        }

        protected internal void CompleteLoading( SerializationType loadingType )
        {
            // Loading completes once per object; repeated calls after the first do nothing.
            if ( !m_isLoaded )
            {
                OnCompleteLoading( loadingType );
            }
        }

        protected internal void CompleteSaving( SerializationType savingType )
        {
            // The save hook runs only when this object or a descendant has changes.
            if ( IsDirty )
            {
                OnCompleteSaving( savingType );
            }
        }

        protected internal void CompleteSaved( SerializationType savingType )
        {
            OnCompleteSaved( savingType );
        }

        #endregion Protected методы

        #region Имплементация ICloneable

        public virtual object Clone()
        {
            using ( Lock lockObj = new Lock( SyncRoot ) )
            {
                // A clone starts detached and dirty, with no children and no subscribers. Fields
                // of derived types are still copied shallowly.
                ProjectItemBoundObject retVal = ( ProjectItemBoundObject )MemberwiseClone();
                retVal.m_projectItem = null;
                retVal.m_owner = null;
                retVal.m_isDirty = true;
                retVal.m_childItems = null;
                retVal.m_propertyChangedEventHandlerMap = null;
                retVal.IsReadOnlyChanged = null;
                retVal.IsDesignModeChanged = null;
                retVal.Unregistered = null;

                return retVal;
            }
        }

        #endregion Имплементация ICloneable

        #region Имплементация IDirtyState

        /// <summary>
        /// Признак того, что состояние объекта изменилось или (в случае контейнера) что
        /// состояние одного из дочерних объектов изменилось.
        /// </summary>
        /// <remarks>
        /// Для того, чтоб изменить состояние грязности - только код, чтоб изменить состояние -
        /// объект или его содержание
        /// </remarks>
        [Browsable( false )]
        public virtual bool IsDirty
        {
            get
            {
                // One dirty descendant at any depth makes the whole container dirty.
                foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
                {
                    if ( child.IsDirty )
                    {
                        return true;
                    }
                }

                return m_isDirty;
            }
            set
            {
                m_isDirty = value;

                //  в случае если объект регистрируется как чистый(IsDirty == false)
                //  все дочернии объекты переводим в нулевое состояние грязности(ResetDirtyRecursive())
                //  т.к. тогда получается своего рода ситуация, когда содержимое объекта
                //  кажется чистым, хотя какие-либо его дочернии объекты еще могут
                //  содержать флаги грязности, непрорегистрированные ранее
                if ( !m_isDirty )
                {
                    ResetDirtyRecursive();
                }
            }
        }

        #endregion Имплементация IDirtyState

        #region Имплементация IDisposable

        public virtual void Dispose()
        {
            DisposeRecursive();
        }

        #endregion Имплементация IDisposable

        #region Имплементация ISerializable

        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
        public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            Constraints.CheckNotNull( info, "info" );
        }

        #endregion Имплементация ISerializable

        #region Имплементация IReadOnlyState

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        /// <summary>
        /// Только для чтения.
        /// </summary>
        [Browsable( false )]
        public virtual bool IsReadOnly
        {
            get
            {
                ProjectItemBoundObject owner = Owner;
                // An object is read-only whenever its owner is; without an owner it is editable.
                return (( owner != null ) && ( owner.IsReadOnly )) ? true : false;
            }
        }


        /// <summary>
        /// Показывает, включен ли режим ReadOnly для указанного свойства.
        /// </summary>
        /// <param name="propertyName">
        /// Имя свойства, для которого проверяется состояние
        /// </param>
        /// <returns>
        /// true, если для свойства установлен режим только для чтения, false в противном случае
        /// </returns>
        public virtual bool GetPropertyReadOnlyState( string propertyName )
        {
            return ( IsReadOnly );
        }

        #endregion Имплементация IReadOnlyState

        #region Имплементация IServiceProvider

        public virtual object GetService( Type serviceType )
        {
            if ( serviceType == typeof( UndoPolicy ) )
            {
                return UndoPolicy;
            }

            if ( serviceType == typeof( IReadOnlyState ) )
            {
                return this;
            }

            // Any other service comes from the project item; a detached object returns null.
            IProjectItem projectItem = ProjectItem;
            if ( projectItem != null )
            {
                return ( ( IServiceProvider ) projectItem ).GetService( serviceType );
            }

            return null;
        }

        #endregion Имплементация IServiceProvider

        #region Имплементация IClipboardBoundObject

        void IClipboardBoundObject.OnDeserialization( object sender )
        {
            //  контекест частичной загрузки объектов для объектов без проектов в качестве собственных зависимостей
            //  всех объектов, которые могут находиться в роли объектов данного контекста
            CompleteLoading( SerializationType.Other );
        }

        [field: NonSerialized]
        [Browsable( false )]
        public event EventHandler Unregistered;

        #endregion Имплементация IClipboardBoundObject

        #region Имплементация IProjectItemBoundObject

        /// <summary>
        /// Владелец элемента проекта.
        /// </summary>
        [Browsable( false )]
        public ProjectItemBoundObject Owner
        {
            get { return m_owner; }
        }

        /// <summary>
        /// Элемент проекта.
        /// </summary>
        [Browsable( false )]
        public IProjectItem ProjectItem
        {
            get { return m_projectItem; }
        }

        /// <summary>
        /// Включен ли режим проектирования.
        /// </summary>
        /// <remarks>
        /// Рекомендуется обращаться к свойству через владельца, который знает сам, включен ли режим проектирования,
        /// т.к. контейнерные объекты вычисляют режим через проверку всех элеменов
        /// </remarks>
        [Browsable( false )]
        public virtual bool IsDesignMode
        {
            get
            {
                ProjectItemBoundObject owner = Owner;
                // Resolution order is owner, then project item. A fully detached object counts as
                // in design mode.
                return ( owner != null ) ? owner.IsDesignMode :
                    ( ( ProjectItem != null ) ? ProjectItem.IsDesignMode : true );
            }
        }

        #endregion Имплементация IProjectItemBoundObject

        #region Имплементация IVisitable

        public virtual void AcceptVisitor( Visitor visitor )
        {
            // When the visitor walks into children, no owner argument is passed; otherwise the
            // owner is passed as context.
            visitor.Visit( this, visitor.IsGoChild() ? null : new object[] { Owner } );
        }

        #endregion Имплементация IVisitable

        #region Virtual методы

        protected internal virtual void OnVersionChanged()
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnVersionChanged();
            }
        }

        /// <summary>
        /// Обработчик события начала смены владельца.
        /// </summary>
        protected virtual void OnOwnerChanging( ProjectItemBoundObject newOwner )
        {
        }

        /// <summary>
        /// Обработчик события завершения смены владельца.
        /// </summary>
        protected virtual void OnOwnerChanged()
        {
        }

        /// <summary>
        /// Обработчик события начала смены проекта.
        /// </summary>
        protected virtual void OnProjectItemChanging( IProjectItem newProjectItem )
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnProjectItemChanging( newProjectItem );
            }
        }

        /// <summary>
        /// Обработчик события завершения смены проекта.
        /// </summary>
        protected virtual void OnProjectItemChanged()
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnProjectItemChanged();
            }
        }

        /// <summary>
        /// Обработчик события изменения состояния "Только для чтения".
        /// </summary>
        protected internal virtual void OnIsReadOnlyChanged()
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnIsReadOnlyChanged();
            }
            if ( IsReadOnlyChanged != null )
            {
                IsReadOnlyChanged( this, new PropertyChangedEventArgs( "IsReadOnly" ) );
            }
        }

        /// <summary>
        /// Обработчик события начала изменения режима проектирования.
        /// </summary>
        protected virtual void OnDesignModeChanging( ProjectItemState state )
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnDesignModeChanging( state );
            }
        }

        /// <summary>
        /// Обработчик события изменения режима проектирования.
        /// </summary>
        protected virtual void OnDesignModeChanged()
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnDesignModeChanged();
            }
            if ( IsDesignModeChanged != null )
            {
                IsDesignModeChanged( this, new PropertyChangedEventArgs( "IsDesignMode" ) );
            }
        }

        /// <summary>
        /// Обработчик события регистрации объекта.
        /// </summary>
        protected virtual void OnRegistered()
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnParentRegistered( this );
            }
            OnIsReadOnlyChanged();
        }

        /// <summary>
        /// Обработчик события регистрации родителя.
        /// </summary>
        protected virtual void OnParentRegistered( ProjectItemBoundObject parent )
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnParentRegistered( parent );
            }
        }

        /// <summary>
        /// Обработчик события отмены регистрации объекта.
        /// </summary>
        protected virtual void OnUnregistered( bool isRemove )
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnParentUnregistered( this, isRemove );
            }
            if ( Unregistered != null )
            {
                Unregistered( this, EventArgs.Empty );
            }
            OnIsReadOnlyChanged();
        }

        /// <summary>
        /// Обработчик события отмены регистрации родителя.
        /// </summary>
        protected virtual void OnParentUnregistered( ProjectItemBoundObject parent, bool isRemove )
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnParentUnregistered( parent, isRemove );
            }
            if ( Unregistered != null )
            {
                Unregistered( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Обработчик события конца загрузки данных объекта.
        /// </summary>
        protected virtual void OnCompleteLoading( SerializationType loadingType )
        {
            foreach ( var child in ChildItemsAsArray() )
            {
                // A child that already finished loading is skipped, so shared loading never runs
                // twice for the same child.
                if ( !child.m_isLoaded )
                {
                    child.OnCompleteLoading( loadingType );
                }
            }
            m_isLoaded = true;
        }

        /// <summary>
        /// Обработчик события завершения сохранения объекта.
        /// </summary>
        protected virtual void OnCompleteSaving( SerializationType savingType )
        {
            foreach ( var child in ChildItemsAsArray() )
            {
                child.OnCompleteSaving( savingType );
            }
        }

        /// <summary>
        /// Обработчик события завершения сохранения данных объекта.
        /// </summary>
        protected virtual void OnCompleteSaved( SerializationType savingType )
        {
            foreach ( var child in ChildItemsAsArray() )
            {
                child.OnCompleteSaved( savingType );
            }
        }

        /// <summary>
        /// Обработчик события изменения уникального идентификатора в объекте верхнего уровня проекта.
        /// </summary>
        /// <param name="oldId">
        /// Старый уникальный идентификатор
        /// </param>
        protected internal virtual void OnProjectItemIdChanged( Guid oldId )
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.OnProjectItemIdChanged( oldId );
            }
        }

        #endregion Virtual методы

        #region Статические методы

        /// <summary>
        /// Изменяет ассоциированный с объектом ProjectItem в текущем объекте и всех дочерних.
        /// </summary>
        private static void ChangeProjectItemRecursive( ProjectItemBoundObject currentObject, IProjectItem newProjectItem )
        {
            // The new project item is assigned to the whole subtree without running any of the
            // children's hooks.
            currentObject.m_projectItem = newProjectItem;

            foreach ( ProjectItemBoundObject child in currentObject.ChildItemsAsArray() )
            {
                ChangeProjectItemRecursive( child, newProjectItem );
            }
        }

        #endregion Статические методы

        #region Приватные методы

        private void DisposeRecursive()
        {
            foreach ( ProjectItemBoundObject child in ChildItemsAsArray() )
            {
                child.Dispose();
            }
        }

        #endregion Приватные методы
    }
}
