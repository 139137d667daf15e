/*
 * Keeps a collection of event-source objects, their events and the script text of each handler,
 * and turns them into C# source for a script class by filling placeholders in two embedded
 * template resources. GenerateCode fills the class template with usings, the client type,
 * arguments and user code sections, and through AppendEventSources adds fields, proxies, event
 * binding and handler bodies for every handler. Adding or removing sources and handlers, or
 * changing a handler's script, sets IsDirty. The collection is stored through both .NET
 * ISerializable and a versioned custom stream, and Clone gives the copy a cloned collection. The
 * Breakpoints getter also drops breakpoints whose algorithm cannot be resolved and refreshes stale
 * algorithm names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;

using Microsoft.CSharp;

using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.DebugScript;
using Ralvatix.Tools.Scripting.Resources;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
	/// <summary>
	/// Настраиваемый и управляемый из вне модуль,
	/// реализующий алгоритм для определенного контекста.
	/// Описывается подключаемыми объектами, и положениями на их событиях.
	/// Является объектом, обслуживающим скрипты для текущего клиента.
	/// </summary>
	[Serializable]    
	public class EventsBasedScriptModule : ScriptModule
	{
		#region EventsBasedScriptModule(ArgumentEngine argumentEngine)

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="argumentEngine">
		/// Токен менеджер входных аргументов.		
		/// </param>
		public EventsBasedScriptModule( ArgumentEngine argumentEngine ) :
            base( argumentEngine )
		{
            // The import list feeds the usings block that GenerateCode writes, so every generated
            // class starts with this namespace.
            AddImport( "Ralvatix.Tools.Scripting.Algorithms" );
		}

		#endregion

		#region EventsBasedScriptModule(SerializationInfo info, StreamingContext context)

		/// <summary>
		/// Конструктор десериализации.
		/// </summary>
		/// <param name="info">Данные для десериализации.</param>
		/// <param name="context">Контекст поток, исходящий из конструктора.</param>
		protected EventsBasedScriptModule(SerializationInfo info, StreamingContext context)
            : base( info, context )
		{
			// The base constructor has already run by this point, so this check guards only the
			// read below.
			Constraints.CheckNotNull( info, "info" );

            // Reads the collection under the same key that GetObjectData writes.
            m_eventSourceItems = (EventSourceItemCollection)info.GetValue( "_eventSourceItems",
				typeof( EventSourceItemCollection ) );
		}

		#endregion

		#region EventsBasedScriptModule(ICustomDeserializer deserializer)

		/// <summary>
		/// Конструктор десериализации.
		/// </summary>
		/// <param name="deserializer">Десериализатор.</param>
		protected EventsBasedScriptModule( ICustomDeserializer deserializer ) :
            base( deserializer )
		{
			Constraints.CheckNotNull( deserializer, "deserializer" );

			// When EventSourceItemsForDeserialization holds a collection, that collection is taken
			// as it is and nothing more is read from the stream, not even a version number.
			if( EventSourceItemsForDeserialization != null )
			{
				m_eventSourceItems = EventSourceItemsForDeserialization;

				return;
			}

			// The base constructor has already read its own data, so this integer is the version
			// that Serialize writes after calling base.Serialize.
			int version = deserializer.ReadInt32();//считываем версию

			switch( version )
			{
				// Version 1 is the only format handled: the collection follows the version
				// directly, as Serialize writes it.
				case 1:

					//вход - выход остаются без изменений
					m_eventSourceItems = deserializer.ReadObject<EventSourceItemCollection>();

					break;
				default:

					// Any other version stops loading with a NotImplementedException whose message
					// includes the number read.
					throw new NotImplementedException(
						StringUtilities.Format( Resources.Strings.InvalidVersion, version ) );
			}
		}

		#endregion

		#region Properties

        /// <summary>
        /// Свойство, нужно получить ссылку на обьект.
        /// </summary>
        internal EventSourceItemCollection EventSources
        {
            get
            {
                return m_eventSourceItems;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает список точек останова программы.
        /// </summary>
        public override IList<Breakpoint> Breakpoints
        {
            // Each read starts again from base.Breakpoints. When the client implements
            // ILookingForObject, every breakpoint is checked. If its AlgorithmId resolves to an
            // Algorithm, its AlgorithmName is refreshed; otherwise the breakpoint is removed from
            // the returned list in place.
            get
            {
                //получим список из предка
                m_breakpoints = base.Breakpoints;

                //получим самого клиента
                ILookingForObject client = this.Client as ILookingForObject;

                // Without an ILookingForObject client, the base list is returned unchanged.
                if( client != null )
                {
                    // Indexes are collected first and removed after the loop, so the indexes the
                    // forward loop uses stay valid.
                    List<int> beforeRemove = new List<int>();

                    for( int i = 0; i < m_breakpoints.Count; i++ )
                    {
                        Breakpoint breakpot = m_breakpoints[ i ];

                        Algorithm algo = client.GetObjectNameByGuid( breakpot.AlgorithmId ) as Algorithm;

                        if( algo != null )
                        {
                            string fullAlgoName;

                            // Example: module full name "M" and owner full name "O.P" give
                            // "M.O.P". With no owner, the algorithm's DefaultName takes the
                            // owner's place.
                            if( algo.Owner != null )
                            {
                                fullAlgoName = NameUtilities.GetFullName( this ) + "." + algo.Owner.FullName;
                            }
                            else
                            {
                                fullAlgoName = NameUtilities.GetFullName( this ) + "." + algo.DefaultName;
                            }

                            // The name is rewritten, and m_isDirty set, only when it differs, so a
                            // list that is already current does not mark the module as needing
                            // saving.
                            if( breakpot.AlgorithmName != fullAlgoName )
                            {
                                breakpot.AlgorithmName = fullAlgoName;

                                m_isDirty = true;
                            }

                            continue;
                        }

                        // Reached when the id does not resolve to an Algorithm, including when it
                        // resolves to an object of some other type.
                        beforeRemove.Add( i );
                    }

                    // Removing from the highest index down keeps lower indexes pointing at the
                    // same items. If breakpoints 1 and 3 must go, 3 is removed before 1.
                    beforeRemove.Reverse();

                    foreach( int removeIndex in beforeRemove )
                    {
                        m_breakpoints.RemoveAt( removeIndex );
                    }
                }

                return m_breakpoints;
            }
            set
            {
                m_breakpoints = value;
            }
        }
		#endregion		

        /// <summary>
        /// Метод десериализации.
        /// </summary>
        public static object Load( ICustomDeserializer deserializer )
        {
            // The constructor reads the stream. OnDeserialization is then called directly with a
            // null sender, the step a formatter performs after ISerializable deserialization.
            EventsBasedScriptModule result = new EventsBasedScriptModule( deserializer );

            result.OnDeserialization( null );

            return result;
        }

        #region Public Methods

        #region Items

        /// <summary>
        /// Добавляет событийный объект, для обработки его событий.
        /// </summary>
        /// <param name="itemName">Имя вводимого объекта.</param>
        /// <param name="itemType">Тип вводимого объекта.</param>
        public void AddEventSource( string itemName, Type itemType )
        {
            // Duplicate or invalid names are handled by the collection's Add. IsDirty is set only
            // if Add returns without throwing, and the same order holds in the other changing
            // methods below.
            m_eventSourceItems.Add( itemName, itemType );

            IsDirty = true;
        }

        /// <summary>
        /// Удаляет событийный объект.
        /// </summary>
        /// <param name="itemName">Имя вводимого объекта.</param>
        public void RemoveEventSource( string itemName )
        {
            m_eventSourceItems.Remove( itemName );

            IsDirty = true;
        }

        /// <summary>
        /// Удаляет все входные объекты.
        /// </summary>
        public void RemoveEventSources()
        {
            // Clearing drops every source together with the events and handlers stored under it,
            // so the next GenerateCode emits no event code at all.
            m_eventSourceItems.Clear();

            IsDirty = true;
        }

        /// <summary>
        /// Проверяет, содержит ли модуль событийных объектов вводимый объект с заданым именем.
        /// </summary>
        /// <param name="itemName">Имя событийного объекта.</param>
        /// <returns>True - объект содержится, False - объект не содержится.</returns>
        public bool ContainsEventSource( string itemName )
        {
            return m_eventSourceItems.Contains( itemName );
        }

        /// <summary>
        /// Возвращает имена входных объектов.
        /// </summary>
        /// <returns>Имена входных объектов.</returns>
        public string[] GetEventSourceNames()
        {
            // Names come back in the collection's index order; an empty collection gives an empty
            // array.
            string[] names = new string[ m_eventSourceItems.Count ];

            for( int i = 0; i < names.Length; i++ )
            {
                names[ i ] = m_eventSourceItems[ i ].Name;
            }

            return names;
        }

        #endregion

        #region Events

        /// <summary>
        /// Добавляет обработчик события событийного объекта.
        /// </summary>
        /// <param name="itemName">Имя объекта.</param>
        /// <param name="eventName">Имя события.</param>
        /// <param name="handlerName">Имя обработчика события.</param>
        public void AddEventHandler( string itemName, string eventName, string handlerName )
        {
            m_eventSourceItems.AddEventHandler( itemName, eventName, handlerName );

            IsDirty = true;
        }

        /// <summary>
        /// Удаляет обработчик события. 
        /// </summary>
        /// <param name="itemName">Имя объекта.</param>
        /// <param name="eventName">Имя события.</param>
        /// <param name="handlerName">Имя обработчика события.</param>
        public void RemoveEventHandler( string itemName, string eventName, string handlerName )
        {
            m_eventSourceItems.RemoveEventHandler( itemName, eventName, handlerName );

            IsDirty = true;
        }

        /// <summary>
        /// Устанавливает скрипт обработчика события объекта. 
        /// </summary>      
        /// <param name="itemName">Имя объекта.</param>
        /// <param name="eventName">Имя события.</param>
        /// <param name="handlerName">Имя обработчика события.</param>
        /// <param name="script">Текст скрипта.</param>
        public void SetEventHandlerScript( string itemName, string eventName, string handlerName, string script )
        {
            // The current script is read with throwError set to false, and the new text is written
            // and IsDirty set only when it differs. Setting the same text leaves the module clean.
            string currentScript = GetEventHandlerScript( itemName, eventName, handlerName, false );

            if( !currentScript.Equals( script ) )
            {
                m_eventSourceItems.SetEventHandlerScript( itemName, eventName, handlerName, script );

                IsDirty = true;
            }
        }

        /// <summary>
        /// Возвращает скрипт обработчика события объекта. 
        /// </summary>      
        /// <param name="itemName">Имя объекта.</param>
        /// <param name="eventName">Имя события.</param>
        /// <param name="handlerName">Имя обработчика события.</param>
        /// <returns>Скрипт.</returns>
        public string GetEventHandlerScript( string itemName, string eventName, string handlerName )
        {
            // This overload passes throwError as true, asking the collection to raise an error
            // when the script cannot be obtained.
            return m_eventSourceItems.GetEventHandlerScript( itemName, eventName, handlerName, true );
        }

        /// <summary>
        /// Возвращает скрипт обработчика события объекта. 
        /// </summary>      
        /// <param name="itemName">Имя объекта.</param>
        /// <param name="eventName">Имя события.</param>
        /// <param name="handlerName">Имя обработчика события.</param>
        /// <param name="throwError">Определяет, следует ли возбуждать ошибку,
        /// если не удается получить скрипт.</param>
        /// <returns>Скрипт.</returns>
        public string GetEventHandlerScript( string itemName, string eventName, string handlerName, bool throwError )
        {
            return m_eventSourceItems.GetEventHandlerScript( itemName, eventName, handlerName, throwError );
        }

        /// <summary>
        /// Проверяет, содержит ли модуль предзаданный обработчик события.
        /// </summary>
        /// <param name="itemName">Имя объекта.</param>
        /// <param name="eventName">Имя события.</param>
        /// <param name="handlerName">Имя обработчика события.</param>
        /// <returns></returns>
        public bool ContainsEventHandler( string itemName, string eventName, string handlerName )
        {
            return m_eventSourceItems.ContainsEventHandler( itemName, eventName, handlerName );
        }

	    #endregion

        #region Checking

        /// <summary>
        /// Создает ScriptChecker предназначенный для проверки скриптов текущей модели
        /// </summary>
        /// <returns></returns>
        public override IScriptChecker CreateScriptChecker()
        {
            return new ScriptChecker( this );
        }

        /// <summary>
        /// Сгенерировать код класса, описывающего поведение объекта.
        /// </summary>
        public override string GenerateCode( ICollection<string> referenсedAssemblies )
        {
			// The shared static template is cloned before it is filled, so parameters added here
			// do not build up on s_classBodyCode from one call to the next.
			ScriptInResource classBodyCode = (ScriptInResource)s_classBodyCode.Clone();

            // Each placeholder name such as {ModuleNamespace} must match the text in the embedded
            // template resource; the filled code comes from ToString at the end.
            classBodyCode.AddParameter( "{ModuleNamespace}", this.Name );

            StringBuilder sb = new StringBuilder();

			//добавление импорта
			string[] imports = GetImports();

            // The usings block sits between two copies of the same marker comment. The local,
            // constructor and destructor sections below each get their own marker pair in the same
            // way.
            sb.AppendLine( "/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/" );

			if( imports.Length != 0 )
			{
				foreach( string import in imports )
				{
					sb.AppendFormat( "\tusing {0};", import );
					sb.AppendLine();
				}
			}

            sb.AppendLine( "/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/" );

            classBodyCode.AddParameter( "{Usings}", sb.ToString() );

			//описание типа объекта, с  которым мы работаем
            Type clientType = Client.GetType();

			// A client that implements IScriptClientTypeProvider chooses the type written into
			// {ClientType}; otherwise the client's runtime type is used, written as
			// Namespace.Name.
			if( Client is IScriptClientTypeProvider )
			{
                clientType = ( (IScriptClientTypeProvider)Client ).ScriptClientType;
			}

            classBodyCode.AddParameter( "{ClientType}", clientType.Namespace + "." + clientType.Name );

			// The module of the client's actual runtime type is added even when a provider
			// supplied a different ClientType. A null referenсedAssemblies skips all reference
			// collection here and in AppendEventSources.
			string moduleName = Client.GetType().Module.Name;

			if( referenсedAssemblies != null && !referenсedAssemblies.Contains( moduleName ) )
			{
				referenсedAssemblies.Add( moduleName );
			}

			// Fills the event-source and handler placeholders and adds the modules of the
			// event-source types to the same reference collection.
			AppendEventSources( classBodyCode, referenсedAssemblies );

			//описание аргументов
			classBodyCode.AddParameter( "{Arguments}", ArgumentEngine.GenerateClassBodyCode() );

			// Argument declarations and their initialisation code both come from ArgumentEngine.
			classBodyCode.AddParameter( "{ArgumentsInit}", ArgumentEngine.GenerateConstructorCode() );
            
            //добавление локального объявления
            StringBuilder sbLocal = new StringBuilder();
            
            // When a user section is empty, the output still holds both markers around a blank
            // line.
            sbLocal.AppendLine( "/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/" );
            
            if (LocalCodeUser.Length > 0)
            {
                sbLocal.Append(LocalCodeUser);
            }

            // The extra line break keeps the closing marker on its own line even when the user
            // code does not end with a newline.
            sbLocal.AppendLine();
            sbLocal.AppendLine( "/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/" );

            classBodyCode.AddParameter("{LocalUserCode}", sbLocal.ToString());

            //добавление конструктора
            StringBuilder sbConstructor = new StringBuilder();

            sbConstructor.AppendLine( "/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/" );
            
            if (ConstructorUser.Length > 0)
            {
                sbConstructor.Append(ConstructorUser);
            }

            sbConstructor.AppendLine();
            sbConstructor.AppendLine( "/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/" );

            classBodyCode.AddParameter("{StartUserCode}", sbConstructor.ToString());

            //добавление деструктора
            StringBuilder sbDestructor = new StringBuilder();

            sbDestructor.AppendLine( "/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/" );

            if (DestructorUser.Length > 0)
            {
                sbDestructor.Append(DestructorUser);
            }

            sbDestructor.AppendLine();
            sbDestructor.AppendLine( "/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/" );

            classBodyCode.AddParameter("{StopUserCode}", sbDestructor.ToString());
            
            return classBodyCode.ToString();
        }

        /// <summary>
        /// Имеет ли скрипт доп. модули.
        /// </summary>
        /// <returns>Истина - есть, Ложь - нет.</returns>
        public override bool HaveScripts()
        {
            // True as soon as any event source exists, whether or not it has handlers or script
            // text.
            if (m_eventSourceItems.Count > 0)
            {
                return true;
            }

            return false;
        }

        #endregion

        #endregion

        #region ICustomSerializable members        

        public int GetEventSourсesAlgorithmsCount()
        {
            // Gives the source count minus one, so one source gives 0 and an empty collection
            // gives -1.
            return m_eventSourceItems.Count - 1;
        }

        /// <summary>
        /// Очистить все внешние секции кода
        /// </summary>
        public void ClearUserCodeSections()
        {
            // The user sections are cleared only when exactly one event source remains; with none
            // or several they are left as they are. IsDirty is not set here.
            if (m_eventSourceItems.Count == 1)
            {
                LocalCodeUser = string.Empty;
                DestructorUser = string.Empty;
                ConstructorUser = string.Empty;
            }
        }

        /// <summary>
        /// Имя внешней секции кода
        /// </summary>
        /// <returns></returns>
        public override List<ScriptName> GetScriptsName()
        {
            // Walks the client's object tree downward to collect Algorithm instances. It keeps
            // those that share this module's client, by reference or by equal full name, and whose
            // exact runtime type is registered with AlgorithmScriptRegistrator, and returns one
            // ScriptName for each.
            List<AlgoritmInfo> algoItems = new List<AlgoritmInfo>();

            string fullName = NameUtilities.GetFullName( this );

            //Получим алгоритм
            SimpleTreeWalkerVisitor visitor = new SimpleTreeWalkerVisitor( VisitorWalkDirection.Down );
            IVisitable client = Client as IVisitable;
            // A client that cannot be visited gives null, not an empty list, just as finding no
            // algorithms does further down.
            if (client == null)
                return null; 

            // Only Algorithm instances are collected into visitor.TreeElements, which lets the
            // loop below type its variable as Algorithm.
            visitor.TargetTypes.Add(typeof(Algorithm));    
        
            //Прогоним по дереву
            client.AcceptVisitor( visitor );

            //Имена используемых алгоритмов выполняемых
            List<Type> AlgoTypes = AlgorithmScriptRegistrator.GetTypesList();
            // With no registered algorithm types, nothing is collected and the method returns
            // null.
            if (AlgoTypes != null && AlgoTypes.Count > 0 )
            {
                foreach (Algorithm algo in visitor.TreeElements)
                {
                    //если чиненный объект имеет тот же клиент что и текущий объект ( если текущ объект алгоритм )
                    if (ReferenceEquals(algo.Client, Client) || ((INamed)algo.Client).FullName == ((INamed)Client).FullName)
                    {
                        // Types must match exactly: a subclass of a registered type does not
                        // count.
                        bool res = false;

                        // Проверяем, алгоритм принадлежит к выполняемому типу алгоритмов
                        foreach (Type type in AlgoTypes)
                        {
                            if (type == algo.GetType())
                            {
                                res = true;
                                break;
                            }
                        }

                        if (res)
                        {
                            //Если данный алгоритм используется в расчетном модуле
                            string name = algo.PropertyName;

                            string clientName;

                            // The name comes, in order, from the owner's full name, then from
                            // DefaultName when the client is INamed, otherwise from an empty
                            // string, since the owner is already known to be null in the last
                            // branch.
                            if (algo.Owner != null)
                            {
                                clientName = algo.Owner.FullName;
                            }
                            else if (algo.Client is INamed)
                            {
                                clientName = algo.DefaultName;
                            }
                            else
                            {
                                clientName = algo.Owner != null ? algo.Owner.DisplayName : ""; 
                            }

                            // PropertyName is kept as NameInScript but is not carried into the
                            // ScriptName results below.
                            algoItems.Add(new AlgoritmInfo { FullName = clientName, NameInScript = name });
                        }
                    }
                }
            }

            if (algoItems.Count > 0)
            {
                List<AlgoritmInfo> algos = new List<AlgoritmInfo>();

                foreach (AlgoritmInfo item in algoItems)
                {

                    //ожидаемый path
                    AlgoritmInfo addItem = new AlgoritmInfo();

                    // Adds the module's full name in front: module "M" and owner "O.P" give
                    // "M.O.P", the same form the Breakpoints getter builds for AlgorithmName.
                    addItem.FullName = fullName + "." + item.FullName;

                    addItem.NameInScript = item.NameInScript;

                    algos.Add(addItem);
                }

                List<ScriptName> algoName = new List<ScriptName>();

                if (algos.Count > 0)
                {
                    foreach (AlgoritmInfo item in algos)
                    {
                        ScriptName algo = new ScriptName();
                        algo.Client = Client;
                        algo.FullName = item.FullName;
                        // A new Guid on every call, so the same algorithm gets a different Id each
                        // time this list is rebuilt.
                        algo.Id = Guid.NewGuid();
                        algoName.Add(algo);
                    }
                }

                return algoName;
            }
            else
            {
                return null;
            }
        }

        public override bool GetLibraryStatus()
        {
            IScriptModuleClient client = Client;

            // Passes the question to the client's IsLibraryStatus.
            return client.IsLibraryStatus();
        }

        /// <summary>
		/// Создает клон объекта.
		/// </summary>
		/// <returns>Клон.</returns>
		public override object Clone()
		{
            EventsBasedScriptModule clone = (EventsBasedScriptModule)base.Clone();

            // After base.Clone, the copy's collection is set to a clone of this module's
            // collection, so the two modules do not hold the same collection reference.
            clone.m_eventSourceItems = (EventSourceItemCollection)m_eventSourceItems.Clone();

			return clone;
		}

		#region Serialization

		/// <summary>
		/// Переопределенный метод ISerializable.
		/// </summary>
		/// <param name="info">Данные для сериализации.</param>
		/// <param name="context">Контекст потока, исходящий из метода.</param>      
		[SecurityPermission( SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// The base writes its values first. The key "_eventSourceItems" must match the one the
			// deserialization constructor reads.
			base.GetObjectData( info, context );          

            Constraints.CheckNotNull( info, "info" );

            info.AddValue( "_eventSourceItems", m_eventSourceItems );
		}       

		/// <summary>
		/// Реализация ICustomSerializable.
		/// </summary>
		/// <param name="serializer">Объект для сериализации.</param>
		public override void Serialize( ICustomSerializer serializer )
		{
			// Stream layout: base data, then version 1, then the collection. The custom
			// deserialization constructor reads them in this order after the base has read its
			// part.
			base.Serialize( serializer );
			
			Constraints.CheckNotNull( serializer, "serializer" );

			serializer.Write( 1 ); //версия			

			//вход - выход остаются без изменений
			serializer.Write( m_eventSourceItems );
		}

		#endregion

		#endregion
        
        #region Private

        /// <summary>
        /// Добавляет описание входных объектов в код.
        /// </summary>
        /// <param name="code">Код</param>
        /// <param name="referenvedAssemblies">Коллекция сборок, необходимых для компиляции.</param>
		protected void AppendEventSources( ScriptInResource code, ICollection<string> referenvedAssemblies )
		{
			// Nine builders gather the text for nine placeholders in one pass over sources, their
			// events and each event's handlers. A placeholder gets an empty string when there is
			// nothing to add.
			StringBuilder eventSources = new StringBuilder();
			StringBuilder eventSourcesInit = new StringBuilder();
            StringBuilder eventSourcesDestroy = new StringBuilder();
            StringBuilder eventProxies = new StringBuilder();
            StringBuilder eventProxiesInit = new StringBuilder();
            StringBuilder eventProxiesDestroy = new StringBuilder();
            StringBuilder bindEvents = new StringBuilder();
            StringBuilder unbindEvents = new StringBuilder();
			StringBuilder eventHandlers = new StringBuilder();                       

			foreach( EventSourceItem eventSourceItem in EventSources )
			{
				// One field per source: source "Pump" of type A.B.Valve gives "private A.B.Valve
				// Pump;".
				eventSources.AppendFormat( "\t\tprivate {0}.{1} {2};", 
					eventSourceItem.Type.Namespace, 
					eventSourceItem.Type.Name,
					eventSourceItem.Name );
				eventSources.AppendLine();

				// Each source type's module is added to the reference collection once, since
				// Contains is checked first.
				if( referenvedAssemblies != null && !referenvedAssemblies.Contains( eventSourceItem.Type.Module.Name ) )
				{
					referenvedAssemblies.Add( eventSourceItem.Type.Module.Name );
				}

				// The init line casts the instance the client returns for that name, for example
				// Pump = (A.B.Valve)(Module.Client.GetEventSourceInstance("Pump"));.
				eventSourcesInit.AppendFormat( "\t\t\t{0} = ({1}.{2})(Module.Client.GetEventSourceInstance(\"{0}\"));", 
					eventSourceItem.Name, 
					eventSourceItem.Type.Namespace, 
					eventSourceItem.Type.Name );
				eventSourcesInit.AppendLine();

                eventSourcesDestroy.AppendFormat("\t\t\t{0} = null;",
                    eventSourceItem.Name);
                eventSourcesDestroy.AppendLine();

				foreach( EventItem eventItem in eventSourceItem.Events )
				{
					foreach( EventHandlerItem handlerItem in eventItem.Handlers )
					{
                        // Each handler gets a proxy field named _<handler>_Proxy, so handler names
                        // must be unique across the whole module or the generated class would
                        // declare the same field twice.
                        eventProxies.AppendFormat( "\t\tprivate {0}.{1} _{2}_Proxy;",
                            typeof( EventProxy ).Namespace, typeof( EventProxy ).Name,
                            handlerItem.Name );
                        eventProxies.AppendLine();

                        // The proxy is built with the handler method passed by name: handler
                        // "OnOpen" gives _OnOpen_Proxy = new <EventProxy
                        // namespace>.EventProxy(OnOpen);.
                        eventProxiesInit.AppendFormat( "\t\t\t_{0}_Proxy = new {1}.{2}({0});",
                            handlerItem.Name, 
                            typeof( EventProxy ).Namespace, typeof( EventProxy ).Name );
                        eventProxiesInit.AppendLine();

                        eventProxiesDestroy.AppendFormat("\t\t\t_{0}_Proxy = null;",
                            handlerItem.Name);
                        eventProxiesDestroy.AppendLine();

						// Binding uses += and unbinding uses the same expression with -=, so each
						// subscription in the generated code has a matching removal.
						bindEvents.AppendFormat( "\t\t\t{0}.{1} += _{2}_Proxy.OnEvent;",
							eventSourceItem.Name, 
							eventItem.Name,
							handlerItem.Name );
						bindEvents.AppendLine();
						
						unbindEvents.AppendFormat( "\t\t\t{0}.{1} -= _{2}_Proxy.OnEvent;",
							eventSourceItem.Name, 
							eventItem.Name,
							handlerItem.Name );
						unbindEvents.AppendLine();
						
						// The handler template is cloned for each handler, so every handler's
						// parameters start from the bare template.
						ScriptInResource eventHandlerCode = (ScriptInResource)s_eventHandlerCode.Clone();

						eventHandlerCode.AddParameter( "{EventHandlerName}", handlerItem.Name );
						
						// The handler's script text goes into the template unchanged.
						eventHandlerCode.AddParameter( "{ScriptUserCode}", handlerItem.Script );
                        
                        // A fixed marker comment is inserted wherever the handler template places
                        // {BeginOfScriptIdentifier}.
                        eventHandlerCode.AddParameter( "{BeginOfScriptIdentifier}",
							"/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/" );

						eventHandlers.Append( eventHandlerCode.ToString() );
						eventHandlers.AppendLine();
					}
				}
			}

            // All nine placeholders are set even when there are no sources, so the template never
            // keeps a raw placeholder for these.
            code.AddParameter( "{EventProxies}", eventProxies.ToString() );
            code.AddParameter( "{EventProxiesInit}", eventProxiesInit.ToString() );
            code.AddParameter( "{EventProxiesDestroy}", eventProxiesDestroy.ToString() );
			code.AddParameter( "{EventSources}", eventSources.ToString() );
			code.AddParameter( "{EventSourcesInit}", eventSourcesInit.ToString() );
            code.AddParameter( "{EventSourcesDestroy}", eventSourcesDestroy.ToString() );
            code.AddParameter( "{BindEvents}", bindEvents.ToString() );
            code.AddParameter( "{UnbindEvents}", unbindEvents.ToString() );
            code.AddParameter( "{EventHandlers}", eventHandlers.ToString() );
        }

        #endregion

        #region Data

		/// <summary>
		/// Starts empty, so a newly built module can take sources at once. The deserialization
		/// constructors and Clone replace it.
		/// </summary>
		private EventSourceItemCollection m_eventSourceItems = new EventSourceItemCollection();
        
        /// <summary>
        /// Both templates are loaded from embedded resources of this assembly and shared by every
        /// module, which is why GenerateCode and AppendEventSources clone them before filling.
        /// </summary>
        private static readonly ScriptInResource s_classBodyCode =
            new ScriptInResource( typeof( EventsBasedScriptModule ).Assembly,
            "Ralvatix.Tools.Scripting.Resources.Code.CSEventsBasedScriptModuleClass.txt" );
        
        private static readonly ScriptInResource s_eventHandlerCode =
            new ScriptInResource( typeof( EventsBasedScriptModule ).Assembly,
            "Ralvatix.Tools.Scripting.Resources.Code.CSEventsBasedScriptModuleEventHandler.txt" );

        #endregion
    }
}
