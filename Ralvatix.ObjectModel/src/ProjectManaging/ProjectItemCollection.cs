/*
 * Keeps a project's items as a collection owned by a Project, where items are added by loading
 * them from a file. The collection rejects duplicate Ids and records each insert or remove as an
 * undo transaction. Insert and removal follow one order: change the inner list under the lock,
 * release the lock, call Owner.OnProjectItemsChanged, then commit the transaction. When the item's
 * file exists on disk, ProjectItemCollectionChanged serves as the undo command and stores only the
 * file name, so undoing a removal reloads the item from that file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;


namespace Ralvatix.ObjectModel.ProjectManaging
{
    public class ProjectItemCollection : OwnedCollection< IProjectItem, MultyThreadSynchronizer, Project >
    {
        #region Конструкторы

        public ProjectItemCollection(
            Project owner,
            IList< IProjectItem > items
            )
            : base( 
                owner,
                items 
                )
        {
        }

        #endregion Конструкторы

        #region Методы

        public void ForEach( Action< IProjectItem > action )
        {
            // Iterates the array returned by ToArray rather than InnerList, and this method takes
            // no lock of its own.
            IProjectItem[] items = ToArray();
            foreach ( var item in items )
            {
                action( item );
            }
        }

        public IProjectItem Find( Predicate< IProjectItem > predicate )
        {
            IProjectItem[] items = ToArray();

            // The first item in array order that matches is returned; null means that no item
            // matched.
            foreach ( var item in items )
            {
                if ( predicate( item ) )
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Добавляет новый элемент к коллекции.
        /// </summary>
        /// <param name="fileName">
        /// Путь, описанный через макроса
        /// </param>
        /// <returns>
        /// Производит загрузку. Если ошибок не найдено, возвращает
        /// загруженый объект.
        /// </returns>
        public IProjectItem Add( string fileName )
        {
            // An index of -1 is passed on to InsertItem, which records a negative index in the
            // transaction as the current count, e.g. 3 items gives index 3.
            return Insert( -1, fileName );
        }

        /// <summary>
        /// Вставляет элемент в указанный индекс.
        /// </summary>
        /// <param name="index">
        /// Индекс
        /// </param>
        /// <param name="fileName">
        /// Путь, описанный через макроса
        /// </param>
        /// <returns>
        /// Производит загрузку. Если ошибок не найдено, возвращает
        /// загруженый объект.
        /// </returns>
        public IProjectItem Insert( int index, string fileName )
        {
            ProjectItemPersistence persistence =
                Project.CreateProjectItemPersistence();

            //  грузим документ по имени файла
            byte[] loadMessageData;
            IProjectItem retVal;

            // The item is loaded from fileName, with the owning project's FileName also passed to
            // the loader; the loadMessageData output is not used further here.
            retVal = persistence.Load( fileName, Owner.FileName, out loadMessageData );
            
            IProjectItemControlService pics = ( IProjectItemControlService )( ( IServiceProvider )retVal ).
                GetService( typeof( IProjectItemControlService ) );
            // Loading is finished before InsertItem, so OnProjectItemsChanged and the transaction
            // see a fully loaded item; a duplicate Id is only detected after this load.
            pics.CompleteLoading();
            
            InsertItem( index, retVal );
            return( retVal );
        }

        /// <summary>
        /// Получает элемент по гуиду.
        /// </summary>
        public IProjectItem this[ Guid guid ]
        {
            get
            {
                // This is a linear search under the collection lock that returns the first item
                // with an equal Id, or null. InsertItem calls it while already holding the same
                // lock.
                using ( Lock lockObj = new Lock( Synchronizer ) )
                {
                    foreach ( IProjectItem item in InnerList )
                    {
                        if ( item.Id.Equals( guid ) )
                        {
                            return item;
                        }
                    }
                }

                return null;
            }
        }

        #endregion Методы

        #region Protected методы

        protected override void InsertItem( int index, IProjectItem item )
        {
            using ( Lock lockObj = new Lock( Synchronizer ) )
            {
                CollectionConstraints.ValidateInsert( InnerList, index, item );
                
                // Two items with the same Id are never allowed, so this indexer would otherwise
                // become ambiguous.
                if ( this[ item.Id ] != null )
                {
                    throw new ArgumentException( Strings.Project_item_id_exists, "item" );
                }

                // Example: inserting at -1 into 5 items records index 5, which is where the item
                // lands, so undoing the add removes position 5.
                int groundIndex = index < 0 ? InnerList.Count : index;

                // CreateTransaction returns null when undo is not possible; if base.InsertItem or
                // the handler throws, t is disposed without Commit.
                using ( Transaction t = CreateTransaction( Strings.Project_item_added, groundIndex, item, CollectionChangeAction.Add ) )
                {
                    base.InsertItem( index, item );

                    //  блокировку снимаем до реализации обработчика
                    //  для избежания дэдлоков
                    lockObj.Dispose();
                    Owner.OnProjectItemsChanged( item, CollectionChangeAction.Add );

                    if ( t != null )
                    {
                        t.Commit();
                    }
                }
            }
        }

        protected override void SetItem( int index, IProjectItem item )
        {
            // Items can't be replaced by index; callers must remove and then insert instead.
            throw new NotImplementedException( Strings.Not_supported );
        }

        protected override void RemoveItem( int index )
        {
            using( Lock lockObj = new Lock( Synchronizer )  )
            {
                // An out-of-range index is ignored silently instead of throwing, so ClearItems
                // stays harmless if the list shrinks during its loop.
                if ( ( index < 0 ) || ( index >= Count ) )
                {
                    return;
                }
                // The item is captured before removal because both the transaction and the owner
                // notification need it afterwards.
                IProjectItem projectItem = InnerList[index];

                using ( Transaction t = CreateTransaction( Strings.Project_item_removed, index, projectItem, CollectionChangeAction.Remove ) )
                {
                    base.RemoveItem( index );

                    //  блокировку снимаем до реализации обработчика
                    //  для избежания дэдлоков
                    lockObj.Dispose();
                    Owner.OnProjectItemsChanged( projectItem, CollectionChangeAction.Remove );

                    if ( t != null )
                    {
                        t.Commit();
                    }
                }
            }
        }

        protected override void ClearItems()
        {
            // All removals run inside one TransactionSequence created from the owner's undo
            // policy; it is committed only when one was created.
            using ( TransactionSequence ts = TransactionSequence.Create( Owner.UndoPolicy, Strings.Project_cleared ) )
            {
                // Count is re-read after each removal and the last item is always removed, e.g.
                // with 3 items it removes index 2, then 1, then 0. The loop ends correctly even if
                // a handler changes the collection.
                for ( int i = InnerList.Count; i > 0; i = InnerList.Count )
                {
                    RemoveItem( i - 1 );
                }

                if ( ts != null )
                {
                    ts.Commit();
                }
            }
        }

        /// <summary>
        /// Создать транзакцию для объекта.
        /// </summary>
        /// <param name="name">
        /// Название транзакции.
        /// </param>
        /// <param name="index">
        /// Индекс объекта в коллекции.
        /// </param>
        /// <param name="item">
        /// Объект.
        /// </param>
        /// <param name="action">
        /// Действие над коллекцией.
        /// </param>
        /// <returns>
        /// Возвращает сгенерённую транзакцию, либо null, если транзакции запрещены 
        /// </returns>
        public Transaction CreateTransaction(
            string name,
            int index,
            IProjectItem item,
            CollectionChangeAction action
            )
        {
            // The choice depends on whether the macro-resolved file exists. If it is missing, the
            // generic CollectionCommand keeps the item object itself. If it exists,
            // ProjectItemCollectionChanged stores the unresolved FileName, and Insert later
            // resolves it again through loading.
            string resolvedFileName = PathMacroses.ProcessPathMacroses( item.FileName );
            if ( !File.Exists( resolvedFileName ) )
            {
                return ( CollectionCommand< IProjectItem >.CreateTransaction( Owner.UndoPolicy, name, this, index, item, action ) );
            }
            else
            {
                return ( ProjectItemCollectionChanged.CreateTransaction( Owner.UndoPolicy, name, this, index, item.FileName, action ) );
            }
        }

        #endregion Protected методы
    }

    #region ProjectItemCollectionChanged

    /// <summary>
    /// Undo command for one add or remove of a project item, identified by its position and file
    /// name rather than by the item instance.
    /// </summary>
    internal
        sealed class ProjectItemCollectionChanged : UndoCommand
    {
        private readonly int m_index;
        /// <summary>
        /// This holds the path as the item reported it, possibly with macros, so reloading resolves
        /// it again at undo time.
        /// </summary>
        private string m_fileName;
        private readonly CollectionChangeAction m_action;

        private ProjectItemCollectionChanged( 
            string name,
            IList< IProjectItem > target,
            int index,
            string fileName,
            CollectionChangeAction action 
            )
            : base( name, target )
        {
            m_index = index;
            m_fileName = fileName;
            m_action = action;
        }

        public static Transaction CreateTransaction( 
            UndoPolicy strategy,
            string name, 
            IList< IProjectItem > target, 
            int index, 
            string fileName,
            CollectionChangeAction action 
            )
        {
            // Returns null when there is no policy or undo is not allowed; callers in the
            // collection check for null before Commit.
            if ( ( strategy != null )
                && ( strategy.CanUndo() ) )
            {
                return ( 
                    new Transaction( 
                        strategy.BeginTransaction( 
                            new ProjectItemCollectionChanged( name, target, index, fileName, action )
                            ),
                        strategy
                        )
                    );
            }

            return ( null );
        }

        protected override void DoUndo()
        {
            ProjectItemCollection target = ( ProjectItemCollection )Target;
            if ( m_action == CollectionChangeAction.Add )
            {
                // An add is undone by removing whatever now sits at the recorded index, so this
                // relies on the list being unchanged since the add.
                target.RemoveAt( m_index );
            }
            else if ( m_action == CollectionChangeAction.Remove )
            {
                try
                {
                    // A removal is undone by reloading the file through Insert, which creates a
                    // new item instance and opens its own transaction.
                    target.Insert( m_index, m_fileName );
                }
                catch( FileNotFoundException fnfe )
                {
                    Log.TraceWarning( ObjectModelLog.Trace, fnfe, Shell.Instance.MainFrame );
                    // When the file is gone, the item can't be restored, so after logging the
                    // warning every undo and redo stack is emptied.
                    UndoManager.Instance.ClearAllStacks();
                }
            }
        }

        protected override UndoCommand CreateReversed()
        {
            ProjectItemCollection target = ( ProjectItemCollection )Target;
            if ( m_action == CollectionChangeAction.Add )
            {
                // The reverse keeps the same name, index and file name and only swaps Add and
                // Remove; any other action throws NotSupportedException below.
                return ( new ProjectItemCollectionChanged( Name, target, m_index, m_fileName, CollectionChangeAction.Remove ) );
            }
            else if ( m_action == CollectionChangeAction.Remove )
            {
                return ( new ProjectItemCollectionChanged( Name, target, m_index, m_fileName, CollectionChangeAction.Add ) );
            }

            throw new NotSupportedException();
        }
    }
    #endregion ProjectItemCollectionChanged
}
