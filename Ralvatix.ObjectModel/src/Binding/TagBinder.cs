using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Класс связывания с тегом.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Editor(typeof(TagBinderEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [BuilderAttribute(typeof(TagBinderBuilder))]
    public class TagBinder : ObjectBinder, IAttributeBinder
    {
        //------------------------------------------------------

        #region Конструкторы

        /// <summary>
        /// Конструктор. Создает <see cref="TagBinder"/>.
        /// </summary>
        /// <param name="locator">Локатор элемента проекта. По нему <see cref="TagBinder"/> будет получать доступ к тегу.</param>
        /// <param name="attributePairs">Пары связи идентификаторов атрибутов.</param>
        /// <param name="direction">Направление обмена данными.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="locator"/> - пустая ссылка.<br/>
        /// <paramref name="attributePairs"/> - пустая ссылка.
        /// </exception>
        public TagBinder( Locator locator, StringPair[] attributePairs, DataExchangeDirection direction )
            : this( locator, attributePairs, direction, new ExchangeStrategy(), 0.0 )
        {
        }

        /// <summary>
        /// Конструктор. Создает <see cref="TagBinder"/>.
        /// </summary>
        /// <param name="locator">Локатор элемента проекта. По нему <see cref="TagBinder"/> будет получать доступ к тегу.</param>
        /// <param name="attributePairs">Пары связи идентификаторов атрибутов.</param>
        /// <param name="direction">Направление обмена данными.</param>
        /// <param name="exchangeStrategy">Стратегия обмена данными.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="locator"/> - пустая ссылка.<br/>
        /// <paramref name="attributePairs"/> - пустая ссылка.
        /// </exception>
        public TagBinder( Locator locator, StringPair[] attributePairs, DataExchangeDirection direction, ExchangeStrategy exchangeStrategy )
            : this( locator, attributePairs, direction, exchangeStrategy, 0.0 )
        {
        }

        /// <summary>
        /// Конструктор. Создает <see cref="TagBinder"/>.
        /// </summary>
        /// <param name="locator">Локатор элемента проекта. По нему <see cref="TagBinder"/> будет получать доступ к тегу.</param>
        /// <param name="attributePairs">Пары связи идентификаторов атрибутов.</param>
        /// <param name="direction">Направление обмена данными.</param>
        /// <param name="exchangeStrategy">Стратегия обмена данными.</param>
        /// <param name="aperture">Шаг дискретизации.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="locator"/> - пустая ссылка.<br/>
        /// <paramref name="attributePairs"/> - пустая ссылка.
        /// </exception>
        public TagBinder( Locator locator, StringPair[] attributePairs, DataExchangeDirection direction, ExchangeStrategy exchangeStrategy, double aperture )
            : base( locator, exchangeStrategy )
        {
            Constraints.CheckNotNull( attributePairs, "attributePairs" );

            // The caller's array is copied, so later changes to that array do not reach this
            // binder. A zero-length array is accepted and gives a binder with no pairs.
            this.m_attributePairs = new StringPair[ attributePairs.Length ];
            attributePairs.CopyTo( this.m_attributePairs, 0 );
            this.m_direction = direction;
            // The aperture is stored as given, without range checks. The description resource
            // calls it the minimal change needed to raise a value-change event for a bound
            // attribute.
            this.m_aperture = aperture;
        }

        /// <summary>
        /// Конструктор. Создает <see cref="TagBinder"/>.
        /// </summary>
        /// <param name="locator">Локатор элемента проекта. По нему <see cref="TagBinder"/> будет получать доступ к тегу.</param>
        /// <param name="attributePairs">Пары связи идентификаторов атрибутов.</param>
        /// <param name="direction">Направление обмена данными.</param>
        /// <param name="exchangeStrategy">Стратегия обмена данными.</param>
        /// <param name="aperture">Шаг дискретизации.</param>
        /// <param name="isSaveAll">Определяет, нужно ли записывать значения во все теги.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="locator"/> - пустая ссылка.<br/>
        /// <paramref name="attributePairs"/> - пустая ссылка.
        /// </exception>
        public TagBinder( Locator locator, StringPair[] attributePairs, DataExchangeDirection direction, ExchangeStrategy exchangeStrategy, double aperture, bool isSaveAll )
            : this( locator, attributePairs, direction, exchangeStrategy, aperture )
        {
            // Set after the chained constructor runs, so it overrides the false initializer.
            m_isSaveAll = isSaveAll;
        }

        /// <summary>
        /// Конструктор. Создает <see cref="TagBinder"/>.
        /// </summary>
        /// <param name="locator">Локатор элемента проекта. По нему <see cref="TagBinder"/> будет получать доступ к тегу.</param>
        /// <param name="attributePairs">Пары связи идентификаторов атрибутов.</param>
        /// <param name="direction">Направление обмена данными.</param>
        /// <param name="exchangeStrategy">Стратегия обмена данными.</param>
        /// <param name="aperture">Шаг дискретизации.</param>
        /// <param name="isSaveAll">Определяет, нужно ли записывать значения во все теги.</param>
        /// <param name="useRegex">Определяет, нужно ли писать в несколько тегов (регулярные выражения).</param>
        /// <param name="destinationTagRegex">Выражение для записи в несколько тегов.</param>
        /// <param name="sourceTagRegex">Выражение для входящих тегов.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="locator"/> - пустая ссылка.<br/>
        /// <paramref name="attributePairs"/> - пустая ссылка.
        /// </exception>
        public TagBinder( Locator locator, StringPair[] attributePairs, DataExchangeDirection direction, ExchangeStrategy exchangeStrategy, double aperture, bool isSaveAll,
            bool useRegex, string destinationTagRegex, string sourceTagRegex )
            : this( locator, attributePairs, direction, exchangeStrategy, aperture, isSaveAll )
        {
            // Regex settings are stored as given. Null strings are accepted.
            _useRegex = useRegex;
            _destinationTagRegex = destinationTagRegex;
            _sourceTagRegex = sourceTagRegex;
        }

        /// <summary>
        /// Конструктор. Создает <see cref="TagBinder"/>.
        /// </summary>
        /// <param name="locator">Локатор элемента проекта. По нему <see cref="TagBinder"/> будет получать доступ к тегу.</param>
        /// <param name="attributePairs">Пары связи идентификаторов атрибутов.</param>
        /// <param name="direction">Направление обмена данными.</param>
        /// <param name="exchangeStrategy">Стратегия обмена данными.</param>
        /// <param name="aperture">Шаг дискретизации.</param>
        /// <param name="useRegex">Определяет, нужно ли писать в несколько тегов (регулярные выражения).</param>
        /// <param name="destinationTagRegex">Выражение для записи в несколько тегов.</param>
        /// <param name="sourceTagRegex">Выражение для входящих тегов.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="locator"/> - пустая ссылка.<br/>
        /// <paramref name="attributePairs"/> - пустая ссылка.
        /// </exception>
        public TagBinder( Locator locator, StringPair[] attributePairs, DataExchangeDirection direction, ExchangeStrategy exchangeStrategy, double aperture,
            bool useRegex, string destinationTagRegex, string sourceTagRegex )
            : this( locator, attributePairs, direction, exchangeStrategy, aperture, false,
            useRegex, destinationTagRegex, sourceTagRegex )
        {
        }

        #endregion

        //------------------------------------------------------

        #region Конструктор сериализации

        /// <summary>
        /// Конструктор. Вызывается при десериализации объекта.
        /// </summary>
        /// <param name="info">Данные, необходимые для десериализации объекта.</param>
        /// <param name="context">Контекст потока, из которого извлекается объект.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="info"/> - пустая ссылка.
        /// </exception>
        protected TagBinder( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
            if (info == null)
                throw new ArgumentNullException( "info", Ralvatix.ObjectModel.Resources.Strings.ArgumentNull );

            // Unlike the settings below, the pairs are read without an existence check, so a
            // payload without "AttributePairs" fails to load.
            m_attributePairs = (StringPair[])info.GetValue( "AttributePairs", typeof( StringPair[] ) );

            // Each optional entry is read only if present. Otherwise the field keeps its
            // initializer value: aperture 0, flags false, and regex strings null.
            if (SerializationUtilities.IsValueExists( "Direction", info ))
                m_direction = (DataExchangeDirection)info.GetUInt32( "Direction" );

            if (SerializationUtilities.IsValueExists( "Aperture", info ))
                m_aperture = info.GetDouble( "Aperture" );

            if (SerializationUtilities.IsValueExists( "IsSaveAll", info ))
                m_isSaveAll = info.GetBoolean( "IsSaveAll" );

            if (SerializationUtilities.IsValueExists( "UseRegex", info ))
                _useRegex = info.GetBoolean( "UseRegex" );

            if (SerializationUtilities.IsValueExists( "DestinationTagRegex", info ))
                _destinationTagRegex = info.GetString( "DestinationTagRegex" );

            if (SerializationUtilities.IsValueExists( "SourceTagRegex", info ))
                _sourceTagRegex = info.GetString( "SourceTagRegex" );
        }

        #endregion

        //------------------------------------------------------

        #region CustomSerializable members

        /// <summary>
        /// Конструктор. Вызывается при десериализации объекта.
        /// </summary>
        /// <param name="deserializer">Объект, обеспечивающий десериализацию.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="deserializer"/> - пустая ссылка.
        /// </exception>
        /// <exception cref="NotImplementedException">
        /// В потоке содержится неизвестная версия данных об объекте.
        /// </exception>
        protected TagBinder( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            Constraints.CheckNotNull( deserializer, "deserializer" );

            // Stream version layout: version 1 holds the pairs, direction and aperture; version 2
            // adds the save-all flag; version 3 adds the regex flag and the two regex strings. The
            // reads below must stay in the same order as the writes in Serialize.
            int version = deserializer.ReadInt32();
            if (version < 1)
                throw new NotImplementedException( string.Format( System.Globalization.CultureInfo.CurrentUICulture,
                    Strings.UnknownSerializeVersion, version ) );

            int length = deserializer.ReadInt32();
            m_attributePairs = new StringPair[ length ];
            for (int i = 0; i < length; i++)
                m_attributePairs[ i ] = new StringPair( deserializer.ReadString(), deserializer.ReadString() );
            m_direction = (DataExchangeDirection)deserializer.ReadInt32();
            m_aperture = deserializer.ReadDouble();
            // Streams older than version 2 have no save-all flag, so it defaults to false.
            m_isSaveAll = ((version >= 2) ? deserializer.ReadBoolean() : false);

            // Fields added in version 3 default to false and empty strings for older streams, and
            // nothing extra is read from them.
            _useRegex = ((version >= 3) ? deserializer.ReadBoolean() : false);
            _destinationTagRegex = ((version >= 3) ? deserializer.ReadString() : string.Empty);
            _sourceTagRegex = ((version >= 3) ? deserializer.ReadString() : string.Empty);
        }

        #endregion

        //------------------------------------------------------

        #region Свойства

        /// <summary>
        /// Направление обмена данными.
        /// </summary>
        [LDisplayName( "Direction" )]// Направление
        [LCategory( "DataExchange_category" )]// Обмен данными
        [LDescription( "Direction_description" )]// Направление обмена данными
        public DataExchangeDirection Direction
        {
            get { return m_direction; }
        }

        /// <summary>
        /// Частота опроса.
        /// </summary>
        [LDisplayName( "Aperture" )]// Частота опроса
        [LCategory( "DataExchange_category" )]// Обмен данными
        [LDescription( "Aperture_description" )]// Значение величины минимального приращения для возникновения события изменения значения связанного атрибута  
        public double Aperture
        {
            get { return m_aperture; }
        }

        /// <summary>
        /// Определяет, нужно ли использовать регулярные выражения для записи в различные теги.
        /// </summary>
        [LDisplayName( "UseRegex" )]// Использовать регулярные выражения
        [LCategory( "DataExchange_category" )]// Обмен данными
        [LDescription( "UseRegex_description" )]// Применять регулярные выражения
        public bool UseRegex
        {
            get { return _useRegex; }
        }

        /// <summary>
        /// Регулярное выражение, задающее запись в различные теги.
        /// </summary>
        [LDisplayName( "DestinationTagRegex" )]// Регулярное выражение, для использования в качестве выходного тега
        [LCategory( "DataExchange_category" )]// Обмен данными
        [LDescription( "DestinationTagRegex_description" )]// Регулярное выражение, конструирующее имя выходного тега
        public string DestinationTagRegex
        {
            get { return _destinationTagRegex; }
        }

        /// <summary>
        /// Регулярное выражение, отслеживающее появление новых тегов.
        /// </summary>
        [LDisplayName( "SourceTagRegex" )]// Регулярное выражение, для использования в качестве входного тега
        [LCategory( "DataExchange_category" )]// Обмен данными
        [LDescription( "SourceTagRegex_description" )]// Регулярное выражение, отслеживающее появление новых тегов
        public string SourceTagRegex
        {
            get { return _sourceTagRegex; }
        }

        /// <summary>
        /// Определяет, нужно ли в множественной привязке записывать во все теги.
        /// </summary>
        [LDisplayName( "IsSaveAll" )]// Записывать во все теги
        [LCategory( "DataExchange_category" )]// Обмен данными
        [LDescription( "IsSaveAll_description" )]// Записывать во все теги
        public bool IsSaveAll
        {
            get { return m_isSaveAll; }
        }

        #endregion

        //------------------------------------------------------

        #region Методы

        /// <summary>
        /// Загружает объект из потока или файла.
        /// </summary>
        /// <param name="deserializer">Объект, обеспечивающий десериализацию.</param>
        /// <returns>Ссылка на объект.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="deserializer"/> - пустая ссылка.
        /// </exception>
        /// <exception cref="NotImplementedException">
        /// В потоке содержится неизвестная версия данных об объекте.
        /// </exception>
        public static object Load( ICustomDeserializer deserializer )
        {
            TagBinder binder = new TagBinder( deserializer );
            return binder;
        }

        /// <summary>
        /// Задает идентификаторы привязанных атрибутов.
        /// </summary>
        /// <param name="binder">Привязка.</param>
        /// <param name="attributePairs">Идентификаторы привязанных атрибутов.</param>
        /// <returns>Новая привязка с заданными значениями.</returns>
        public static TagBinder SetAttributePairs( ObjectBinder binder, StringPair[] attributePairs )
        {
            if (binder == null)
                throw new ArgumentNullException( "binder", Strings.ArgumentNull );
            if (attributePairs == null)
                throw new ArgumentNullException( "attributePairs", Strings.ArgumentNull );

            // Clone and replace, so the original binder is left unchanged. The cast throws
            // InvalidCastException if the binder is not a TagBinder.
            TagBinder newBinder = (TagBinder)binder.Clone();

            // The pairs are copied as in the constructor, so the caller keeps ownership of its
            // array.
            newBinder.m_attributePairs = new StringPair[ attributePairs.Length ];
            attributePairs.CopyTo( newBinder.m_attributePairs, 0 );
            return newBinder;
        }

        /// <summary>
        /// Возвращает множество пар имен атрибутов, имеющих одинаковые имена.
        /// </summary>
        /// <param name="targetTag">Тег-получатель включения атрибутов.</param>
        /// <param name="sourceTag">Тег-источник атрибутов.</param>
        /// <param name="isSameTypes">Определяет, надо ли проверять, имеют ли атрибуты одинаковые типы.</param>
        /// <returns>Множество пар имен атрибутов.</returns>
        public static StringPair[] GetPairsWithSameName( TagDescriptor targetTag, TagDescriptor sourceTag, bool isSameTypes )
        {
            if (targetTag == null)
                throw new ArgumentNullException( "targetTag", Strings.ArgumentNull );
            if (sourceTag == null)
                throw new ArgumentNullException( "sourceTag", Strings.ArgumentNull );

            List<StringPair> result = new List<StringPair>();

            // For each target attribute, only the first source attribute with the same name and a
            // convertible type is paired, and the inner break stops the search. Names are compared
            // by ordinal, case-sensitive string equality. The result follows the order of the
            // target attributes, and a target with no match is left out.
            foreach (AttributeDescriptor targetAtt in targetTag.AttributeDescriptors)
                foreach (AttributeDescriptor sourceAtt in sourceTag.AttributeDescriptors)
                    if (targetAtt.Name.Equals( sourceAtt.Name ))
                        if (!isSameTypes || (targetAtt.ValueType == sourceAtt.ValueType))
                            if (AttributeValue.IsConvertible( sourceAtt.ValueType, targetAtt.ValueType ))
                            {
                                result.Add( new StringPair( targetAtt.Name, sourceAtt.Name ) );
                                break;
                            }

            return result.ToArray();
        }

        /// <summary>
        /// Возвращает множество пар конвертируемых атрибутов с одинаковыми именами.
        /// </summary>
        /// <param name="targetTag">Тег-получатель включения атрибутов.</param>
        /// <param name="sourceTag">Тег-источник атрибутов.</param>
        /// <returns>Множество пар имен атрибутов.</returns>
        public static StringPair[] GetPairs( TagDescriptor targetTag, TagDescriptor sourceTag )
        {
            if (targetTag == null)
                throw new ArgumentNullException( "targetTag", Strings.ArgumentNull );
            if (sourceTag == null)
                throw new ArgumentNullException( "sourceTag", Strings.ArgumentNull );

            List<StringPair> result = new List<StringPair>();

            foreach (AttributeDescriptor targetAtt in targetTag.AttributeDescriptors)
                foreach (AttributeDescriptor sourceAtt in sourceTag.AttributeDescriptors)
                {
                    // This variant has no type-equality option and checks convertibility through a
                    // different helper than GetPairsWithSameName. Otherwise it pairs the same way,
                    // with the first match per target attribute.
                    bool sameName = targetAtt.Name.Equals( sourceAtt.Name );
                    bool canConvert = AttributeValueTypeCodeConvertionHelper.CanConvertType( sourceAtt.ValueType, targetAtt.ValueType );

                    if (sameName && canConvert)
                    {
                        result.Add( new StringPair( targetAtt.Name, sourceAtt.Name ) );
                        break;
                    }
                }

            return result.ToArray();
        }

        /// <summary>
        /// Проверяет пары идентификаторов атрибутов на корректность.
        /// </summary>
        /// <param name="bindingTag">Привязываемый тег.</param>
        /// <param name="bindTargetTag">Тег, с которым связывают.</param>
        /// <param name="pairs">Пары идентификаторов атрибутов.</param>
        /// <returns>Корректные пары идентификаторов атрибутов.</returns>
        public static StringPair[] GetValidPairs( TagDescriptor bindingTag, TagDescriptor bindTargetTag, StringPair[] pairs )
        {
            if (bindingTag == null)
                throw new ArgumentNullException( "bindingTag", Strings.ArgumentNull );
            if (bindTargetTag == null)
                throw new ArgumentNullException( "bindTargetTag", Strings.ArgumentNull );
            if (pairs == null)
                throw new ArgumentNullException( "pairs", Strings.ArgumentNull );

            // Works on a copy, so the caller's array is never changed.
            List<StringPair> validList = new List<StringPair>( pairs );

            // Pass one drops pairs whose First is not an attribute of bindingTag. Each removal
            // breaks out and restarts the scan from index 0, because the indices have shifted. The
            // loop ends when a full scan removes nothing or the list is empty.
            bool needLoop = true;
            while ((validList.Count > 0) && needLoop)
            {
                needLoop = true;
                for (int i = 0; i < validList.Count; ++i)
                {
                    needLoop = true;
                    foreach (AttributeDescriptor att in bindingTag.AttributeDescriptors)
                        if (att.Name.Equals( validList[ i ].First ))
                        {
                            needLoop = false;
                            break;
                        }

                    if (needLoop)
                    {
                        validList.RemoveAt( i );
                        break;
                    }
                }
            }

            // Pass two does the same with Second against bindTargetTag. Example: pairs (A,X),
            // (B,Y), (C,Z) with bindingTag attributes A and C, and bindTargetTag attributes X and
            // Y. Pass one leaves (A,X), (C,Z), pass two leaves (A,X). Survivors keep their
            // original order.
            needLoop = true;
            while ((validList.Count > 0) && needLoop)
            {
                needLoop = true;
                for (int i = 0; i < validList.Count; ++i)
                {
                    needLoop = true;
                    foreach (AttributeDescriptor att in bindTargetTag.AttributeDescriptors)
                        if (att.Name.Equals( validList[ i ].Second ))
                        {
                            needLoop = false;
                            break;
                        }

                    if (needLoop)
                    {
                        validList.RemoveAt( i );
                        break;
                    }
                }
            }

            return validList.ToArray();
        }

        /// <summary>
        /// Возвращает идентификаторы привязанных атрибутов.
        /// </summary>
        /// <returns>Идентификаторы привязанных атрибутов.</returns>
        [System.ComponentModel.Browsable( false )]
        public StringPair[] GetAttributePairs()
        {
            // Returns the internal array itself, not a copy, so changes to its elements affect
            // this binder.
            return this.m_attributePairs;
        }

        /// <summary>
        /// Связываем данные.
        /// </summary>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="node">Узел, владеющий тегом.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="tagName"/> - пустая ссылка.<br/>
        /// <paramref name="node"/> - пустая ссылка.
        /// </exception>
        /// <exception cref="ArgumentEmptyException">
        /// <paramref name="tagName"/> - пустая строка.
        /// </exception>
        public void ConnectToBindManager(string tagName, IProjectItemBoundObject node)
        {
            // The tag name must be non-null and non-empty, checked before the node.
            if (tagName == null)
                throw new ArgumentNullException("tagName", Strings.ArgumentNull);
            if (tagName.Length == 0)
                throw new ArgumentEmptyException("tagName", Strings.NameEmpty);
            if (node == null)
                throw new ArgumentNullException("node", Strings.ArgumentNull);

            // The project item is cast to IServiceProvider, which throws if it does not implement
            // it. A missing service is only traced as a warning, and the binder is then not
            // registered.
            ITagBindService tagBinder = (ITagBindService)((IServiceProvider)node.ProjectItem).GetService(typeof(ITagBindService));
            if (tagBinder == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        Ralvatix.Tools.Utilities.StringUtilities.Format("Не удалось получить интерфейс ITagBindService у элемента проекта"));

                return;
            }

            tagBinder.RegisterBinder(this, tagName, node);
        }

        /// <summary>
        /// Связываем данные.
        /// </summary>
        /// <param name="context">Контекст языка привязки.</param>
        /// <returns>Связанное значение.</returns>
        public override BoundValue ConnectToBindManager( object context )
        {
            // This overload is not supported for tag binding. Registration goes through the
            // overload taking a tag name and node.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Отвязываем данные.
        /// </summary>
        /// <param name="context">Контекст языка привязки.</param>
        public override void DisconnectFromBindManager( object context )
        {
            // The context is adjusted by the locator and must yield an ObjectTreeNode, or the cast
            // throws.
            ObjectTreeNode node = (ObjectTreeNode)Locator.AdjustContext( context );

            ITagBindService tagBinder = (ITagBindService)((IServiceProvider)node.ProjectItem).GetService(typeof(ITagBindService));
            if (tagBinder == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        Ralvatix.Tools.Utilities.StringUtilities.Format("Не удалось получить интерфейс ITagBindService у элемента проекта"));

                // As in registration, a missing service only logs a warning, and the binder stays
                // registered if it was.
                return;
            }

            tagBinder.UnregisterBinder(this);
        }

        /// <summary>
        /// Заполняет <see cref="System.Runtime.Serialization.SerializationInfo"/> данными, необходимыми для сериализации целевого объекта.
        /// </summary>
        /// <param name="info">Хранилище, заполняемое данными, которые необходимы для сериализации целевого объекта.</param>
        /// <param name="context">Контекст потока, в который упаковывается объект.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="info"/> - пустая ссылка.
        /// </exception>
        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.Demand,
            SerializationFormatter = true )]
        override public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if (info == null)
                throw new ArgumentNullException( "info", Strings.ArgumentNull );

            // The base writes its entries first. Key names written here must match the names the
            // serialization constructor looks up.
            base.GetObjectData( info, context );

            info.AddValue( "AttributePairs", m_attributePairs );
            info.AddValue( "Direction", (int)m_direction );
            info.AddValue( "Aperture", m_aperture );
            info.AddValue( "IsSaveAll", m_isSaveAll );

            info.AddValue( "UseRegex", _useRegex );
            info.AddValue( "DestinationTagRegex", _destinationTagRegex );
            info.AddValue( "SourceTagRegex", _sourceTagRegex );
        }

        /// <summary>
        /// Производит сериализацию объекта в поток или файл.
        /// </summary>
        /// <param name="serializer">Объект, обеспечивающий сериализацию.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="serializer"/> - пустая ссылка.
        /// </exception>
        public override void Serialize( ICustomSerializer serializer )
        {
            Constraints.CheckNotNull( serializer, "serializer" );

            base.Serialize( serializer );

            // The reader branches on this number. A new field must be appended after the existing
            // ones, with the number raised and the read gated on the new version.
            serializer.Write( 3 );// Version 3
            // The pair count is written before the pairs, because the reader sizes its array from
            // it.
            serializer.Write( m_attributePairs.Length );
            for (int i = 0; i < m_attributePairs.Length; ++i)
            {
                serializer.Write( m_attributePairs[ i ].First );
                serializer.Write( m_attributePairs[ i ].Second );
            }
            serializer.Write( (int)m_direction );
            serializer.Write( m_aperture );
            serializer.Write( m_isSaveAll );
            serializer.Write( _useRegex );
            serializer.Write( _destinationTagRegex );
            serializer.Write( _sourceTagRegex );
        }

        /// <summary>
        /// Производит десериализацию объекта из поток или файла.
        /// </summary>
        /// <param name="deserializer">Объект, обеспечивающий десериализацию.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="deserializer"/> - пустая ссылка.
        /// </exception>
        /// <exception cref="NotImplementedException">
        /// В потоке содержится неизвестная версия данных об объекте.
        /// </exception>
        public override void Deserialize( ICustomDeserializer deserializer )
        {
            Constraints.CheckNotNull( deserializer, "deserializer" );

            // The base state is read first, because Serialize writes it first.
            base.Deserialize( deserializer );

            int version = deserializer.ReadInt32();
            // Same version scheme as the deserialization constructor. Any version of 1 or higher
            // is read as far as it is understood, so a newer stream is read as version 3.
            if (version < 1)
                throw new NotImplementedException();

            int length = deserializer.ReadInt32();
            m_attributePairs = new StringPair[ length ];
            for (int i = 0; i < length; ++i)
                m_attributePairs[ i ] = new StringPair( deserializer.ReadString(), deserializer.ReadString() );
            m_direction = (DataExchangeDirection)deserializer.ReadInt32();
            m_aperture = deserializer.ReadDouble();
            // Version gating must match the constructor exactly, or the remaining fields are read
            // from the wrong stream position.
            m_isSaveAll = ((version >= 2) ? deserializer.ReadBoolean() : false);

            _useRegex = ((version >= 3) ? deserializer.ReadBoolean() : false);
            _destinationTagRegex = ((version >= 3) ? deserializer.ReadString() : string.Empty);
            _sourceTagRegex = ((version >= 3) ? deserializer.ReadString() : string.Empty);
        }

        #endregion

        //------------------------------------------------------

        #region Поля-члены

        internal StringPair[] m_attributePairs;                             // Идентификаторы атрибутов.
        /// <summary>
        /// Written to streams as an int and cast back on load.
        /// </summary>
        internal DataExchangeDirection m_direction;                         // Направление перепосылки данных.
        internal double m_aperture = 0;                                     // Апертура дискретизации. 
        internal bool _useRegex = false;                                    // Использовать ли регулярные выражения для задания выходного тега.
        internal string _destinationTagRegex;                               // Регулярное выражение, для записи в теги.
        internal string _sourceTagRegex;                                    // Регулярное выражение, для определения входных тегов.
        /// <summary>
        /// Whether a multiple binding writes to all tags. False unless set by a constructor, Setup
        /// or loading.
        /// </summary>
        internal bool m_isSaveAll = false;

        #endregion

    }

    /// <summary>
    /// Построитель для <see cref="TagBinder"/>.
    /// </summary>
    public class TagBinderBuilder : ObjectBinderBuilder
    {
        //------------------------------------------------------

        #region Конструкторы

        /// <summary>
        /// Конструктор построителя связыания с тегом по умолчанию.
        /// </summary>
        public TagBinderBuilder()
            : this( null )
        {
        }
        /// <summary>
        /// Конструктор построителя связыания с тегом.
        /// </summary>
        /// <param name="binder">Конфигурация связывания с тегом.</param>
        public TagBinderBuilder(TagBinder binder)
            : base(binder)
        {
            // With a null binder the builder keeps its defaults: an empty pair array, aperture 0,
            // and save-all false. Only the pairs, direction, aperture and save-all flag are taken
            // over. The builder holds no regex settings.
            if (binder != null)
            {
                // The builder shares the binder's pair array, not a copy.
                this.m_attributePairs = binder.GetAttributePairs();
                this.m_direction = binder.Direction;
                this.m_aperture = binder.Aperture;
                this.m_isSaveAll = binder.m_isSaveAll;
            }
        }

        #endregion

        //------------------------------------------------------

        #region Методы

        /// <summary>
        /// Задает идентификаторы привязанных атрибутов.
        /// </summary>
        /// <param name="value">Идентификаторы привязанных атрибутов.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="value"/> - пустая ссылка.
        /// </exception>
        public void SetAttributePairs(StringPair[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value", Strings.ArgumentNull);
            // The reference is stored without copying. Later changes to the caller's array are
            // seen by the builder.
            this.m_attributePairs = value;
        }

        /// <summary>
        /// Возвращает идентификаторы привязанных атрибутов.
        /// </summary>
        /// <returns>Идентификаторы привязанных атрибутов.</returns>
        public StringPair[] GetAttributePairs()
        {
            return this.m_attributePairs;
        }

        /// <summary>
        /// Создает связывание данных.
        /// </summary>
        /// <returns>Созданный объект связывания.</returns>
        protected override ObjectBinder CreateInstance()
        {
            // The five-argument constructor copies the pairs, and it leaves save-all false and the
            // regex strings null. The save-all flag is applied in Setup, not here.
            return new TagBinder(this.Locator, m_attributePairs, m_direction, this.ExchangeStrategy, m_aperture);
        }

        /// <summary>
        /// Конфигурирует <see cref="ObjectBinder"/>.
        /// </summary>
        /// <param name="binder">Настраиваемый объект.</param>
        /// <exception cref="InvalidCastException">
        /// Невозможно сконфигурировать привязку.
        /// </exception>
        protected override void Setup(ObjectBinder binder)
        {
            base.Setup(binder);
            // Throws InvalidCastException if the binder is not a TagBinder.
            TagBinder tagBinder = (TagBinder)binder;
            // Assigns the builder's array directly, so the binder and builder share it after
            // Setup.
            tagBinder.m_attributePairs = this.m_attributePairs;
            tagBinder.m_direction = this.m_direction;
            tagBinder.m_aperture = this.m_aperture;
            tagBinder.m_isSaveAll = this.m_isSaveAll;
        }

        /// <summary>
        /// Проверяет, что этот построитель можно использовать с заданным локатором.
        /// </summary>
        /// <param name="locator">Локатор.</param>
        /// <exception cref="ArgumentException">
        /// Локатор имеет другой тип. Ожидаемый тип - <see cref="TagDescriptorLocator"/>.
        /// </exception>
        protected override void CheckLocator(Locator locator)
        {
            // Only a TagDescriptorLocator is accepted. Any other locator type, including null,
            // throws ArgumentException.
            if (!(locator is TagDescriptorLocator))
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    Strings.InvalidArgumentType, typeof(TagDescriptorLocator)), "locator");
        }

        #endregion

        //------------------------------------------------------

        #region Свойства-члены

        /// <summary>
        /// Направление обмена данными.
        /// </summary>
        [LDisplayName("Direction")]// Направление
        [LCategory("DataExchange_category")]// Обмен данными
        [LDescription("Direction_description")]// Направление обмена данными
        public DataExchangeDirection Direction
        {
            get { return m_direction; }
            // No validation. Any enum value, including undefined ones, is stored.
            set { m_direction = value; }
        }

        /// <summary>
        /// Частота опроса.
        /// </summary>
        [LDisplayName("Aperture")]// Частота опроса
        [LCategory("DataExchange_category")]// Обмен данными
        [LDescription("Aperture_description")]// Значение величины минимального приращения для возникновения события изменения значения связанного атрибута  
        public double Aperture
        {
            get { return m_aperture; }
            // No range check. Negative or NaN values are stored as given.
            set { m_aperture = value; }
        }

        /// <summary>
        /// Определяет, нужно ли в множественной привязке записывать во все теги.
        /// </summary>
        [LDisplayName("IsSaveAll")]// Записывать во все теги
        [LCategory("DataExchange_category")]// Обмен данными
        [LDescription("IsSaveAll_description")]// Записывать во все теги
        public bool IsSaveAll
        {
            get { return m_isSaveAll; }
            set { m_isSaveAll = value; }
        }

        #endregion

        //------------------------------------------------------

        #region Поля-члены

        StringPair[] m_attributePairs = new StringPair[0];    // Идентификаторы атрибутов.
        private DataExchangeDirection m_direction;      // Направление обмена данными.
        private double m_aperture = 0;                  // Апертура дискретизации. 
        private bool m_isSaveAll = false;

        #endregion

    }
}
