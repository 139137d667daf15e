/*
 * Declares the alarm-service object model used to show and format events. A static façade forwards
 * requests to open event-log windows and tabs to a helper registered at runtime. Until
 * InitializeHelper stores that helper, each open request logs a warning and returns null.
 * AlgorithmAlarmLog.FunctionExpression gets the alarm manager from the script client's owner
 * object, reads the algorithm's window or tab setting and calls the façade. The dictionary group
 * and event classes round-trip through BinaryWriter/BinaryReader, and the column helpers turn an
 * event notification into display text or a typed value for a given ColumnType. The filter,
 * filter-parameter and condition-parameter records use a custom serialization format that writes a
 * version number first and checks it on read; EventFilterHelper switches and queries filters held
 * in a List<FilterInfo> passed as an untyped property value.
 */
namespace Ralvatix.ObjectModel.AlarmServiceInterfaces {
    using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Alarms;
    using Ralvatix.Tools.CustomSerialize;
    using Ralvatix.Tools.DataSources;
    using Ralvatix.Tools.HistoryDataStorage;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Scripting;
    using Ralvatix.Tools.Scripting.Algorithms;
    using Ralvatix.Tools.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// Static façade over one registered IAlgorithmHelper. Every public method follows the same
    /// pattern: with no helper it logs a warning and returns null; otherwise it forwards the call,
    /// logs any exception under the "AlarmService" category and rethrows it.
    /// </summary>
    public class AlgorithmHelper {
        
        /// <summary>
        /// Shared by all the static methods for the whole process. It is null until
        /// InitializeHelper runs, and each later call replaces it, so the last registration wins.
        /// </summary>
        private static IAlgorithmHelper m_helper;

            
        /// <summary>
        /// Passing null puts the façade back into the state where every open request logs a warning
        /// and returns null.
        /// </summary>
        internal static void InitializeHelper(IAlgorithmHelper helper) {
            m_helper = helper;
        }
        
        /// <summary>
        /// Callers must check for a null result, because a missing helper is reported through the
        /// log and not by an exception.
        /// </summary>
        public static System.Windows.Forms.Control OpenAlarmLogWindow(IAlarmManager manager) {
            if ((m_helper == null)) {
                // The exception object only carries the resource message into the trace and is
                // never thrown. This warning goes under the "ObjectModel" category, while
                // forwarded failures go under "AlarmService".
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception(Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.FailedToOpenProjectItemEventWindow));
                return null;
            }
            try {
                // The returned control comes straight from the helper, which creates it and
                // decides where it is shown.
                return m_helper.OpenAlarmLogWindow(manager);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                // A bare throw keeps the original exception and its stack trace after the failure
                // has been logged.
                throw;
            }
        }
        
        /// <summary>
        /// Same as the one-argument overload, but also passes the script client through.
        /// FunctionExpression uses this overload when the algorithm asks for primitive positioning.
        /// </summary>
        public static System.Windows.Forms.Control OpenAlarmLogWindow(IAlarmManager manager, IScriptModuleClient client) {
            if ((m_helper == null)) {
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception(Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.FailedToOpenProjectItemEventWindow));
                return null;
            }
            try {
                return m_helper.OpenAlarmLogWindow(manager, client);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                throw;
            }
        }
        
        /// <summary>
        /// Tab counterpart of OpenAlarmLogWindow. Its warning uses the FailedToOpenEventsTab
        /// resource instead of the window message.
        /// </summary>
        public static System.Windows.Forms.Control OpenAlarmLogTab(IAlarmManager manager) {
            if ((m_helper == null)) {
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception(Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.FailedToOpenEventsTab));
                return null;
            }
            try {
                return m_helper.OpenAlarmLogTab(manager);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                throw;
            }
        }
        
        /// <summary>
        /// Unlike the OpenAlarmLog methods, this warning text is an inline literal and not a
        /// Strings resource, so the resource files do not change it.
        /// </summary>
        public static System.Windows.Forms.Control OpenWindow(IAlarmManager manager) {
            if ((m_helper == null)) {
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception("Не удалось открыть окно событий элемента проекта, так как модуль Протокол событий отсут"+
                        "ствует"));
                return null;
            }
            try {
                return m_helper.OpenWindow(manager);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                throw;
            }
        }
        
        /// <summary>
        /// Forwards the filter list, the unification flag, the parameter overrides and the runtime
        /// provider unchanged. Nothing is checked for null here, so the registered helper is left
        /// to handle null lists or a null provider.
        /// </summary>
        public static System.Windows.Forms.Control OpenWindow(IAlarmManager manager, System.Collections.Generic.List<FilterInfo> filterInfos, bool unification, System.Collections.Generic.List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider) {
            if ((m_helper == null)) {
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception("Не удалось открыть окно событий элемента проекта, так как модуль Протокол событий отсут"+
                        "ствует"));
                return null;
            }
            try {
                return m_helper.OpenWindow(manager, filterInfos, unification, parameters, provider);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                throw;
            }
        }
        
        /// <summary>
        /// Combines the client-aware form with the filtered form. The arguments reach the helper in
        /// the same order they arrive here.
        /// </summary>
        public static System.Windows.Forms.Control OpenWindow(IAlarmManager manager, IScriptModuleClient client, System.Collections.Generic.List<FilterInfo> filterInfos, bool unification, System.Collections.Generic.List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider) {
            if ((m_helper == null)) {
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception("Не удалось открыть окно событий элемента проекта, так как модуль Протокол событий отсут"+
                        "ствует"));
                return null;
            }
            try {
                return m_helper.OpenWindow(manager, client, filterInfos, unification, parameters, provider);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                throw;
            }
        }
        
        /// <summary>
        /// Opens the tab without filters. Its fallback warning is an inline literal, like the other
        /// OpenWindow and OpenTab overloads.
        /// </summary>
        public static System.Windows.Forms.Control OpenTab(IAlarmManager manager) {
            if ((m_helper == null)) {
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception("Не удалось открыть вкладку со списком событий элемента проекта, так как модуль Прот"+
                        "окол событий отсутствует"));
                return null;
            }
            try {
                return m_helper.OpenTab(manager);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                throw;
            }
        }
        
        /// <summary>
        /// Filtered tab variant. The same rules apply as for the filtered OpenWindow: arguments are
        /// passed through unchecked and a missing helper yields null.
        /// </summary>
        public static System.Windows.Forms.Control OpenTab(IAlarmManager manager, System.Collections.Generic.List<FilterInfo> filterInfos, bool unification, System.Collections.Generic.List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider) {
            if ((m_helper == null)) {
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new System.Exception("Не удалось открыть вкладку со списком событий элемента проекта, так как модуль Прот"+
                        "окол событий отсутствует"));
                return null;
            }
            try {
                return m_helper.OpenTab(manager, filterInfos, unification, parameters, provider);
            }
            catch (System.Exception ex) {
                Log.TraceData("AlarmService", TraceEventType.Error, 0, ex);
                throw;
            }
        }
    }
    
    /// <summary>
    /// Настройки печати для столбца.
    /// </summary>
    [System.Serializable]
    public class ColumnPrintSettings : System.ICloneable {
        
        /// <summary>
        /// Backing fields are set only through the property setters, which apply no checks.
        /// </summary>
        private StringPrintingAlignment m_alignment;
        
        /// <summary>
        /// Any int is accepted, including negatives or values above 100. Nothing here checks that
        /// the shares of several columns add up to a whole row.
        /// </summary>
        private int m_percentage;
        
        private ColumnType m_columnType;
        
        /// <summary>
        /// Выравнивание в ячейке.
        /// </summary>
        /// <seealso cref="P:Ralvatix.ObjectModel.AlarmServiceInterfaces.ColumnPrintSettings.Alignment"/>
        public StringPrintingAlignment Alignment {
            get {
                return this.m_alignment;
            }
            set {
                this.m_alignment = value;
            }
        }
        
        /// <summary>
        /// Процентное содержание ячейки в строке.
        /// </summary>
        public int Percentage {
            get {
                return this.m_percentage;
            }
            set {
                this.m_percentage = value;
            }
        }
        
        /// <summary>
        /// Тип колонки.
        /// </summary>
        public ColumnType ColumnType {
            get {
                return this.m_columnType;
            }
            set {
                this.m_columnType = value;
            }
        }
        
        /// <summary>
        /// Создает копию объекта.
        /// </summary>
        /// <returns>Новый объект типа <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.ColumnPrintSettings"/>.</returns>
        public object Clone() {
            // MemberwiseClone copies the three fields as stored and does not run any setter. No
            // state is kept outside these fields, so the copy carries all of it.
            return this.MemberwiseClone();
        }
    }
    
    /// <summary>
    /// Script entry point. It resolves the alarm manager and the alarm-log algorithm from the
    /// calling client, then opens a window or a tab through AlgorithmHelper.
    /// </summary>
    public static class AlgorithmAlarmLog {
        
        /// <summary>
        /// Открывает протокол событий в окне или во вкладке в зависимости от настроек алгоритма.
        /// </summary>
        /// <param name="moduleClient">Ссылка на клиента, выполняющего скрипт.</param>
        /// <param name="algorithmGuid">Идентификатор алгоритма.</param>
        /// <exception cref="T:System.ArgumentNullException">Вызывается в случае если один из аргументов <paramref name="moduleClient"/> или<paramref name="algorithmGuid"/> имеет значение null.</exception>
        public static void FunctionExpression(IScriptModuleClient moduleClient, System.Guid algorithmGuid) {
            // The client is required because both the alarm manager and the algorithm are looked
            // up through it.
            if ((moduleClient == null)) {
                throw new System.ArgumentNullException("moduleClient", Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.ArgumentNull);
            }
            // An empty GUID is treated like a missing argument and reported with the same
            // exception type as a null client.
            if ((algorithmGuid == System.Guid.Empty)) {
                throw new System.ArgumentNullException("algorithmGuid", Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.ArgumentNull);
            }
            IAlarmManager manager;
            // The manager comes from the client's OwnerObject acting as a service provider. If the
            // owner is not an IServiceProvider, the method throws and names moduleClient as the
            // bad argument.
            IServiceProvider serviceProvider = (moduleClient.OwnerObject as IServiceProvider);
            if ((serviceProvider != null)) {
                // GetService may return null. In that case a null manager is passed on to
                // AlgorithmHelper without any check here.
                manager = ((IAlarmManager)(serviceProvider.GetService(typeof(IAlarmManager))));
            }
            else {
                throw new System.ArgumentNullException("moduleClient", Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.ArgumentNull);
            }
            // Both casts are direct. A client that is not an IAlgorithmBasedScriptModuleClient, or
            // an algorithm that is not an IAlgorithmAlarmLog, raises InvalidCastException. A null
            // algorithm makes the method return without opening anything.
            IAlgorithmAlarmLog algAlarmLog = ((IAlgorithmAlarmLog)(((IAlgorithmBasedScriptModuleClient)(moduleClient)).GetAlgorithm(algorithmGuid)));
            if ((algAlarmLog != null)) {
                IDataSourcesAndParametersRuntimeProvider provider = (IDataSourcesAndParametersRuntimeProvider)Ralvatix.Tools.Binding.Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), ((Algorithm)(algAlarmLog)).Client);
                // Decision table: IsWindow with UsePrimitivePos opens a window that also gets the
                // client; IsWindow alone opens a plain window; otherwise a tab opens and
                // UsePrimitivePos is ignored. The returned control is discarded, so a null result
                // from a missing helper shows only in the log.
                if (algAlarmLog.IsWindow) {
                    if (algAlarmLog.UsePrimitivePos) {
                        AlgorithmHelper.OpenAlarmLogWindow(manager, moduleClient);
                    }
                    else {
                        AlgorithmHelper.OpenAlarmLogWindow(manager);
                    }
                }
                else {
                    AlgorithmHelper.OpenAlarmLogTab(manager);
                }
            }
        }
    }
    
    /// <summary>
    /// Класс, описывающий группу событий в словаре событий.
    /// </summary>
    [Serializable()]
    public class DictionaryEventGroup : System.ICloneable, IReadOnlyState {
        
        /// <summary>
        /// The group name shown to users. It is not checked, so it may be null or empty.
        /// </summary>
        private string m_name;
        
        /// <summary>
        /// Stored exactly as given. No bits are checked or normalized.
        /// </summary>
        private int m_eventType;
        
        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        /// <param name="name">Имя группы.</param>
        /// <param name="eventType">Маска типа событий.</param>
        public DictionaryEventGroup(string name, int eventType) {
            // No validation here. A null name is accepted, but BinaryWriter.Write(string) throws
            // ArgumentNullException on null, so such a group cannot be written with WriteBinary.
            this.m_name = name;
            this.m_eventType = eventType;
        }
        
        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        public DictionaryEventGroup() : 
                this(string.Empty, 0) {
        }
        
        /// <summary>
        /// Клонирует объект.
        /// </summary>
        /// <remarks><see cref="E:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEventGroup.IsReadOnlyChanged"/> не наследуется</remarks>
        /// <returns>Копия группы событий.</returns>
        public object Clone() {
            // MemberwiseClone would also copy the event's delegate field, so the copy would share
            // the original's subscribers. Clearing it makes the clone start with no handlers.
            DictionaryEventGroup clone = ((DictionaryEventGroup)(this.MemberwiseClone()));
            clone.IsReadOnlyChanged = null;
            return clone;
        }
        
        /// <summary>
        /// Возвращает или задает имя группы событий.
        /// </summary>
        [Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.LCategory("General")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndex(0)]
        [Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.LDisplayName("Property_DictEventGroups")]
        public string Name {
            // Returns the stored name as is, with no substitution for null.
            get {
                return this.m_name;
            }
            [System.ComponentModel.Browsable(false)]
            set {
                this.m_name = value;
            }
        }
        
        /// <summary>
        /// Excludes the mask from property-grid browsing, unlike Name, which is shown under the
        /// General category.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        /// <summary>
        /// Возвращает или задает маску типа событий.
        /// </summary>
        public int EventType {
            get {
                return this.m_eventType;
            }
            set {
                this.m_eventType = value;
            }
        }
        
        /// <summary>
        /// Возникает при изменении доступности на запись свойств объекта.
        /// </summary>
        [field: NonSerialized()]
        public event System.ComponentModel.PropertyChangedEventHandler IsReadOnlyChanged;
        
        /// <summary>
        /// Возвращает признак только для чтения.
        /// </summary>
        /// <value>Всегда возвращает <see langword="true"/>.</value>
        [System.ComponentModel.Browsable(false)]
        public bool IsReadOnly {
            // Fixed at true, so every property of a group reports as read-only regardless of the
            // setters, and the state cannot change.
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Возвращает признак того, что свойство с именем <paramref name="propertyName"/>
        /// является свойством только для чтения.
        /// </summary>
        /// <param name="propertyName">Имя проверяемого свойства.</param>
        /// <returns>Возвращает <see langword="true"/>.</returns>
        public bool GetPropertyReadOnlyState(string propertyName) {
            // The property name is ignored. Every name, including null or unknown ones, is
            // reported as read-only.
            return true;
        }
        
        /// <summary>
        /// Записывает из объекта типа <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEventGroup"/> в поток
        ///     двоичных данных.
        /// </summary>
        /// <param name="writer">Объект типа <see cref="T:System.IO.BinaryWriter"/>.</param>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="writer"/> имеет значение null.</exception>
        public void WriteBinary(System.IO.BinaryWriter writer) {
            // The layout is a length-prefixed string followed by a four-byte integer.
            // RestoreFromBinary reads exactly this order, so both methods must change together.
            Constraints.CheckNotNull(writer, "writer");
            writer.Write(this.m_name);
            writer.Write(this.m_eventType);
        }
        
        /// <summary>
        /// Восстанавливает объект типа <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEventGroup"/> из потока
        ///     двоичных данных.
        /// </summary>
        /// <param name="reader">Потоковый ридер двоичных данных.</param>
        /// <returns>Успешно восстановленный объект типа <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEventGroup"/>.</returns>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="reader"/> имеет значение null.</exception>
        public static DictionaryEventGroup RestoreFromBinary(System.IO.BinaryReader reader) {
            // A stream that ends early makes BinaryReader throw EndOfStreamException before any
            // object is built.
            Constraints.CheckNotNull(reader, "reader");
            string name = reader.ReadString();
            int eventType = reader.ReadInt32();
            // Goes through the two-argument constructor, which applies no checks, so any name read
            // from the stream, including an empty one, is accepted.
            return new DictionaryEventGroup(name, eventType);
        }
    }
    
    /// <summary>
    /// Аргументы события <see cref="E:Ralvatix.ObjectModel.AlarmServiceInterfaces.IAlarmManager.OnDataAccessError"/>.
    /// </summary>
    public class DataAccessErrorEventArgs : System.EventArgs {

        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        /// <param name="exception">Исключение.</param>
        /// <param name="action">Действие, вызвавшее ошибку.</param>
        public DataAccessErrorEventArgs(System.Exception exception, DataAccessAction action) {
            // Both values are stored as given; a null exception is not rejected.
            this.Exception = exception;
            this.Action = action;
        }
        
        /// <summary>
        /// Исключение.
        /// </summary>
        public System.Exception Exception {
            // The private setter fixes the values at construction, so every handler of the error
            // event sees the same exception and action.
            get;
            private set;
        }
        
        /// <summary>
        /// Действие, вызвавшее ошибку.
        /// </summary>
        public DataAccessAction Action {
            get;
            private set;
        }
    }
    
    /// <summary>
    /// Событие в словаре событий.
    /// </summary>
    [Serializable()]
    public class DictionaryEvent : System.ICloneable, IReadOnlyState {
        
        /// <summary>
        /// The message text. The four-argument constructor requires it to be non-empty, but the
        /// parameterless constructor leaves it empty.
        /// </summary>
        private string m_message;
        
        private int m_type;
        
        /// <summary>
        /// Holds the severity. Only the Severity setter enforces the range of 0 to 1000; the
        /// constructors write this field directly.
        /// </summary>
        private int m_severity;
        
        private int m_group;
        
        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="type">Тип события.</param>
        /// <param name="severity">Степень важности.</param>
        /// <param name="group">Группа событий.</param>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="message"/> пренадлежит <see langword="null"/> или <see cref="F:System.String.Empty"/>.</exception>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="type"/> пренадлежит <see langword="null"/>.</exception>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="severity"/> пренадлежит <see langword="null"/>.</exception>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="group"/> пренадлежит <see langword="null"/>.</exception>
        public DictionaryEvent(string message, int type, int severity, int group) {
            // Only the message is really constrained here. The constructor writes m_severity
            // directly, so the 0 to 1000 rule of the Severity setter is not applied; a severity of
            // 5000 is stored as given.
            Constraints.CheckNotNullOrEmpty(message, "measage");
            Constraints.CheckNotNull(type, "type");
            Constraints.CheckNotNull(severity, "severity");
            Constraints.CheckNotNull(group, "group");
            this.m_message = message;
            this.m_type = type;
            this.m_severity = severity;
            this.m_group = group;
        }
        
        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        public DictionaryEvent() {
            // Produces an empty message, which the four-argument constructor would reject. Such an
            // event writes without error, but RestoreFromBinary fails on that output because it
            // goes through the validating constructor.
            this.m_message = string.Empty;
            this.m_type = 0;
            this.m_severity = 0;
            this.m_group = 0;
        }
        
        /// <summary>
        /// Клонирует объект.
        /// </summary>
        /// <remarks><see cref="E:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEvent.IsReadOnlyChanged"/> не наследуется</remarks>
        /// <returns>Копия события.</returns>
        public object Clone() {
            // Clears the copied delegate for the same reason as in DictionaryEventGroup: the clone
            // must not notify the original's subscribers.
            DictionaryEvent clone = ((DictionaryEvent)(this.MemberwiseClone()));
            clone.IsReadOnlyChanged = null;
            return clone;
        }
        
        /// <summary>
        /// Возвращает или задает текст сообщения.
        /// </summary>
        [Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.LCategory("General")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndex(0)]
        [Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.LDisplayName("Property_DictEventMessage")]
        public string Message {
            get {
                return this.m_message;
            }
            [System.ComponentModel.Browsable(false)]
            set {
                this.m_message = value;
            }
        }
        
        /// <summary>
        /// Type is hidden from property-grid browsing, so a grid shows Message as the
        /// editable-looking field.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        /// <summary>
        /// Возвращает или задает тип события.
        /// </summary>
        public int Type {
            get {
                return this.m_type;
            }
            set {
                this.m_type = value;
            }
        }
        
        /// <summary>
        /// Group holds a plain number. DictionaryEventGroup names are found by looking that number
        /// up in a groups dictionary, not through this property.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        /// <summary>
        /// Возвращает или задает группу событий.
        /// </summary>
        public int Group {
            get {
                return this.m_group;
            }
            set {
                this.m_group = value;
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        /// <summary>
        /// Возвращает или задает степень важности.
        /// </summary>
        /// <value>Значение должно быть в диапазоне от 0 до 1000.</value>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="value"/> не находится в диапазоне от 0 до 1000.</exception>
        public int Severity {
            get {
                return this.m_severity;
            }
            set {
                // Both bounds are inclusive: 0 and 1000 are accepted, while -1 and 1001 throw. The
                // field is left unchanged when the value is rejected.
                if (((value < 0) 
                            || (value > 1000))) {
                    string message = Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.SeverityArgumentException;
                    throw new ArgumentOutOfRangeException("value", message);
                }
                this.m_severity = value;
            }
        }
        
        /// <summary>
        /// Возникает при изменении доступности на запись свойств объекта.
        /// </summary>
        [field: NonSerialized()]
        public event System.ComponentModel.PropertyChangedEventHandler IsReadOnlyChanged;
        
        /// <summary>
        /// Возвращает признак только для чтения.
        /// </summary>
        /// <value>Всегда возвращает <see langword="true"/>.</value>
        [System.ComponentModel.Browsable(false)]
        public bool IsReadOnly {
            // Always true, exactly as for DictionaryEventGroup, so the read-only state of an event
            // never changes.
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Возвращает признак того, что свойство с именем <paramref name="propertyName"/>
        /// является свойством только для чтения.
        /// </summary>
        /// <param name="propertyName">Имя проверяемого свойства.</param>
        /// <returns>Возвращает <see langword="true"/>.</returns>
        public bool GetPropertyReadOnlyState(string propertyName) {
            return true;
        }
        
        /// <summary>
        /// Записывает из объекта типа <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEvent"/> в поток двоичных
        ///     данных.
        /// </summary>
        /// <param name="writer">Объект типа <see cref="T:System.IO.BinaryWriter"/>.</param>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="writer"/> имеет значение null.</exception>
        public void WriteBinary(System.IO.BinaryWriter writer) {
            // The layout is the message, then type, severity and group as four-byte integers.
            // RestoreFromBinary must read them in the same order.
            Constraints.CheckNotNull(writer, "writer");
            writer.Write(this.m_message);
            writer.Write(this.m_type);
            writer.Write(this.m_severity);
            writer.Write(this.m_group);
        }
        
        /// <summary>
        /// Восстанавливает объект типа <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEvent"/> из потока
        ///     двоичных данных.
        /// </summary>
        /// <param name="reader">Потоковый ридер двоичных данных.</param>
        /// <returns>Успешно восстановленный объект типа <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.DictionaryEvent"/>.</returns>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException"><paramref name="reader"/> пренадлежит null.</exception>
        /// <exception cref="T:Ralvatix.Tools.Utilities.ArgumentConstraintException">Прочитанный текст сообщения пуст.</exception>
        public static DictionaryEvent RestoreFromBinary(System.IO.BinaryReader reader) {
            // Reads the four values in the order WriteBinary wrote them. A stream that is too
            // short throws EndOfStreamException.
            Constraints.CheckNotNull(reader, "reader");
            string message = reader.ReadString();
            int type = reader.ReadInt32();
            int severity = reader.ReadInt32();
            int group = reader.ReadInt32();
            // The validating constructor rejects an empty message with
            // ArgumentConstraintException. A stored severity outside 0 to 1000 passes, because the
            // constructor does not apply the setter's range check.
            return new DictionaryEvent(message, type, severity, group);
        }
    }
    
    /// <summary>
    /// Хелпер для работы с типами и значениями колонок.
    /// </summary>
    public static class EventColumnTypeHelper {
        
        /// <summary>
        /// Возвращает строковое значение параметра оповещения на основе типа параметра.
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Значение <paramref name="columnType"/> не соответствует ни одному из значений <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.ColumnType"/></exception>
        /// <param name="eventNotification">Событие, значение которого надо вернуть.</param>
        /// <param name="typesDictionary">Типы событий.</param>
        /// <param name="severityDictionary">Типы важностей событий.</param>
        /// <param name="groupsDictionary">Группы событий.</param>
        /// <param name="columnType">Тип колонки, соответствующей возвращаемому значению.</param>
        /// <returns>Текстовое представление данного параметра.</returns>
        public static string GetStringValue(this IEventNotification eventNotification, ITypesDictionary typesDictionary, ISeverityDictionary severityDictionary, IGroupsDictionary groupsDictionary, ColumnType columnType) {
            // Only the two time columns get a default pattern. It gives two-digit day and month, a
            // four-digit year, a 24-hour clock and milliseconds, with dots between the date parts.
            // In .NET custom formats ':' is the culture's time separator, so that part can differ
            // between cultures.
            if (((columnType == ColumnType.Time) 
                        || (columnType == ColumnType.ActiveTime))) {
                return GetStringValue(eventNotification, typesDictionary, severityDictionary, groupsDictionary, columnType, "dd.MM.yyyy HH:mm:ss.fff");
            }
            else {
                // With a null format, text columns come back unformatted and time columns use the
                // current culture's default date and time format.
                return GetStringValue(eventNotification, typesDictionary, severityDictionary, groupsDictionary, columnType, null);
            }
        }
        
        /// <summary>
        /// formatString plays two roles. For Time and ActiveTime it is a DateTime pattern. For all
        /// other columns it is a composite format with the value as {0}; for example "[{0}]" with
        /// the message Overheat gives "[Overheat]".
        /// </summary>
        public static string GetStringValue(this IEventNotification eventNotification, ITypesDictionary typesDictionary, ISeverityDictionary severityDictionary, IGroupsDictionary groupsDictionary, ColumnType columnType, string formatString) {
            System.DateTime date;
            // Only the notification is required. Any of the three dictionaries may be null, and
            // each lookup helper then falls back to the raw number.
            Constraints.CheckNotNull(eventNotification, "eventNotification");
            switch (columnType) {
                case ColumnType.Time:
                    if (string.IsNullOrEmpty(formatString)) {
                        // Time is read through ITimed, so a notification that does not implement
                        // it throws InvalidCastException. ToLocalTime treats a
                        // DateTimeKind.Unspecified value as UTC and leaves a Local value
                        // unchanged.
                        date = ((ITimed)eventNotification).TimeStamp;
                        date = date.ToLocalTime();
                        return date.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                    date = ((ITimed)eventNotification).TimeStamp;
                    date = date.ToLocalTime();
                    return date.ToString(formatString);
                case ColumnType.Message:
                    // Null text fields become empty strings before formatting, so the result is
                    // never null for these columns.
                    return GetTextValue((eventNotification.Message ?? string.Empty), formatString);
                case ColumnType.Severity:
                    // The Severity column maps the raw severity through the dictionary's keys to a
                    // level. The SeverityName column on the next branch looks up a name instead.
                    return GetTextValue(GetEventSeverity(eventNotification, severityDictionary), formatString);
                case ColumnType.SeverityName:
                    return GetTextValue(GetEventSeverityAsString(eventNotification, severityDictionary), formatString);
                case ColumnType.EventGroup:
                    return GetTextValue(GetEventGroupAsString(eventNotification, groupsDictionary), formatString);
                case ColumnType.EventType:
                    // EventType uses the enum's display name and does not consult the types
                    // dictionary. The dictionary is used only for EventCategory.
                    return GetTextValue(TypeUtilities.GetEnumValueDisplayName(eventNotification.EventType, typeof(Ralvatix.Tools.Alarms.EventType)), formatString);
                case ColumnType.EventCategory:
                    return GetTextValue(GetEventCategoryAsString(eventNotification, typesDictionary), formatString);
                case ColumnType.SourceID:
                    return GetTextValue((eventNotification.SourceID ?? string.Empty), formatString);
                case ColumnType.Quality:
                    // Quality values that match none of the three known codes appear as plain
                    // numbers (see GetQualityAsString).
                    return GetTextValue(GetQualityAsString(eventNotification.Quality), formatString);
                case ColumnType.ActorID:
                    return GetTextValue((eventNotification.ActorID ?? string.Empty), formatString);
                case ColumnType.ConditionName:
                    return GetTextValue((eventNotification.ConditionName ?? string.Empty), formatString);
                case ColumnType.SubConditionName:
                    return GetTextValue((eventNotification.SubConditionName ?? string.Empty), formatString);
                case ColumnType.AckRequired:
                    string ackReq;
                    // The flag becomes the localized Yes or No resource string before it is
                    // formatted.
                    if (eventNotification.AckRequired) {
                        ackReq = Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.Yes;
                    }
                    else {
                        ackReq = Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.No;
                    }
                    return GetTextValue(ackReq, formatString);
                // Same handling as Time, but it reads ActiveTime directly from the notification,
                // with no ITimed cast.
                case ColumnType.ActiveTime:
                    if (string.IsNullOrEmpty(formatString)) {
                        date = eventNotification.ActiveTime;
                        date = date.ToLocalTime();
                        return date.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                    date = eventNotification.ActiveTime;
                    date = date.ToLocalTime();
                    return date.ToString(formatString);
                // ChangeMask and NewState have no text form. They render as empty strings, and any
                // format string is ignored for them.
                case ColumnType.ChangeMask:
                    return string.Empty;
                case ColumnType.NewState:
                    return string.Empty;
                // Reached only for a ColumnType value not handled by any case above.
                default:
                    throw new ArgumentOutOfRangeException("columnType");
            }
        }
        
        /// <summary>
        /// Возвращает строковое представление группы события.
        /// </summary>
        /// <param name="eventNotification">Событие, значение которого надо вернуть.</param>
        /// <param name="groupsDictionary">Группы событий.</param>
        /// <returns>Строковое представление группы.</returns>
        public static string GetEventGroupAsString(this IEventNotification eventNotification, IGroupsDictionary groupsDictionary) {
            // Without a dictionary the raw number is returned as text; for example, group 3 gives
            // "3".
            if ((groupsDictionary == null)) {
                return eventNotification.EventGroup.ToString();
            }
            DictionaryEventGroup dictEventGroup = groupsDictionary.GetEventGroup(eventNotification.EventGroup);
            if ((dictEventGroup != null)) {
                return dictEventGroup.Name;
            }
            else {
                // A group that is missing from the dictionary logs a warning and yields an empty
                // cell, not the number. This differs from the case with no dictionary at all.
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.EventGroupNotFound, eventNotification.EventGroup));
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Возвращает строковое представление категории события.
        /// </summary>
        /// <param name="eventNotification">Событие, значение которого надо вернуть.</param>
        /// <param name="typesDictionary">Типы событий.</param>
        /// <returns>Строковое представление категории.</returns>
        public static string GetEventCategoryAsString(this IEventNotification eventNotification, ITypesDictionary typesDictionary) {
            // A category name already carried by the notification takes precedence, so the
            // dictionary is consulted only when that name is null or empty.
            if (!string.IsNullOrEmpty(eventNotification.EventCategoryName)) {
                return eventNotification.EventCategoryName;
            }
            if ((typesDictionary == null)) {
                return eventNotification.EventCategory.ToString();
            }
            // GetType(int) is the dictionary's own lookup by category number, not object.GetType.
            EventType eventType = typesDictionary.GetType(eventNotification.EventCategory);
            if ((eventType != null)) {
                return eventType.Name;
            }
            else {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.EventCategoryNotFound, eventNotification.EventCategory));
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Возвращает строковое представление степени тяжести события.
        /// </summary>
        /// <param name="eventNotification">Событие, значение которого надо вернуть.</param>
        /// <param name="severityDictionary">Степени тяжести событий.</param>
        /// <returns>Строковое представление степени тяжести.</returns>
        public static string GetEventSeverityAsString(this IEventNotification eventNotification, ISeverityDictionary severityDictionary) {
            // Three-step lookup. First, an entry whose SeverityLevel equals the severity supplies
            // its Name. Next, an entry whose key equals the severity supplies its ToString().
            // Otherwise the number itself is returned. With one entry keyed 1 with level 500 named
            // High, severity 500 gives "High", severity 1 gives that entry's ToString(), and 700
            // gives "700".
            if ((severityDictionary == null)) {
                // Uses current-culture formatting, unlike GetEventSeverity, which formats with the
                // invariant culture.
                return eventNotification.Severity.ToString();
            }
            foreach (IEventSeverity severity in severityDictionary.Severites.Values) {
                if ((severity.SeverityLevel == eventNotification.Severity)) {
                    return severity.Name;
                }
            }
            // Runs only when no level matched, so a value that is both a level and a key resolves
            // by level.
            foreach (System.Collections.Generic.KeyValuePair<int, IEventSeverity> severity in severityDictionary.Severites) {
                if ((severity.Key == eventNotification.Severity)) {
                    return severity.Value.ToString();
                }
            }
            return eventNotification.Severity.ToString();
        }
        
        /// <summary>
        /// Возвращает значение уровни сообщения, заменяя его на значениие из словаря событий при
        ///     наличии такового.
        /// </summary>
        /// <param name="eventNotification">Событие, значение которого надо вернуть.</param>
        /// <param name="severityDictionary">Словарь событий, который необходимо использовать или
        ///     null.</param>
        /// <returns>Оригинальное значение уровня события при отсутствии словаря событий или значение
        ///     уровня события, заменённое на значение из словаря событий.</returns>
        public static string GetEventSeverity(this IEventNotification eventNotification, ISeverityDictionary severityDictionary) {
            // Maps the severity as a dictionary key to that entry's level. With key 1 at level
            // 500, severity 1 gives "500" and severity 2 gives "2". The invariant culture keeps
            // the text parseable as a number.
            if ((severityDictionary == null)) {
                return eventNotification.Severity.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // Enumerates the dictionary entry by entry instead of using a direct key lookup, so
            // the cost grows with the number of entries.
            foreach (System.Collections.Generic.KeyValuePair<int, IEventSeverity> severity in severityDictionary.Severites) {
                if ((severity.Key == eventNotification.Severity)) {
                    return severity.Value.SeverityLevel.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return eventNotification.Severity.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Typed counterpart of GetStringValue for sorting or export. The types and severity
        /// dictionaries must be non-null, but groupsDictionary may be null. Text fields are
        /// returned raw and may be null, because no empty-string substitution is made here.
        /// </summary>
        public static object GetObjectValue(this IEventNotification eventNotification, ITypesDictionary typesDictionary, ISeverityDictionary severityDictionary, IGroupsDictionary groupsDictionary, ColumnType columnType) {
            Constraints.ParameterNotNull(eventNotification, "eventNotification");
            Constraints.ParameterNotNull(typesDictionary, "typesDictionary");
            Constraints.ParameterNotNull(severityDictionary, "severityDictionary");
            // The boxed result types match those reported by TryGetAlarmFiledsType: DateTime for
            // the times, int for Severity and Quality, and string for the rest.
            switch (columnType) {
                case ColumnType.Time:
                    // Returns a local DateTime value, not formatted text, so callers can sort
                    // chronologically.
                    return ((ITimed)eventNotification).TimeStamp.ToLocalTime();
                case ColumnType.Message:
                    return eventNotification.Message;
                case ColumnType.Severity:
                    // The raw severity is returned, with no dictionary mapping, unlike the
                    // Severity column in GetStringValue.
                    return eventNotification.Severity;
                case ColumnType.SeverityName:
                    // The name-based columns reuse the string helpers, so their fallback rules
                    // (raw number, empty string, logged warning) are the same in both views.
                    return GetEventSeverityAsString(eventNotification, severityDictionary);
                case ColumnType.EventType:
                    return TypeUtilities.GetEnumValueDisplayName(eventNotification.EventType, typeof(Ralvatix.Tools.Alarms.EventType));
                case ColumnType.EventGroup:
                    return GetEventGroupAsString(eventNotification, groupsDictionary);
                case ColumnType.EventCategory:
                    return GetEventCategoryAsString(eventNotification, typesDictionary);
                case ColumnType.SourceID:
                    return eventNotification.SourceID;
                case ColumnType.Quality:
                    // Quality stays a raw int here; GetQualityAsString is used only by the string
                    // view.
                    return eventNotification.Quality;
                case ColumnType.ActorID:
                    return eventNotification.ActorID;
                case ColumnType.ConditionName:
                    return eventNotification.ConditionName;
                case ColumnType.SubConditionName:
                    return eventNotification.SubConditionName;
                case ColumnType.AckRequired:
                    // AckRequired returns the localized Yes or No text even in this typed view,
                    // which matches the string type reported for this column.
                    if (!(eventNotification.AckRequired)) {
                        return Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.No;
                    }
                    else {
                        return Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.Yes;
                    }
                case ColumnType.ActiveTime:
                    // Returns a local DateTime, converted the same way as Time.
                    return eventNotification.ActiveTime.ToLocalTime();
                case ColumnType.ChangeMask:
                    return string.Empty;
                case ColumnType.NewState:
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("columnType");
            }
        }
        
        /// <summary>
        /// Exactly three codes map to named resource strings: 192, 0 and 64. Any other code is
        /// returned as its decimal text, so 216 gives "216".
        /// </summary>
        public static string GetQualityAsString(int quality) {
            if ((quality == 192)) {
                return Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.GoodQuality;
            }
            if ((quality == 0)) {
                return Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.BadQuality;
            }
            if ((quality == 64)) {
                return Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.UncertainQuality;
            }
            // Uses current-culture integer formatting.
            return quality.ToString();
        }
        
        /// <summary>
        /// Applies a composite format to already-converted text. A null or empty format returns the
        /// text unchanged.
        /// </summary>
        private static string GetTextValue(string textValue, string formatString) {
            if (string.IsNullOrEmpty(formatString)) {
                return textValue;
            }
            else {
                // The text is the only argument. A format that refers to {1} or higher throws
                // FormatException, and a format without {0} returns the format itself.
                return string.Format(formatString, textValue);
            }
        }
        
        /// <summary>
        /// Отображаемое имя колонки.
        /// </summary>
        /// <param name="columnType">Значение <see cref="T:Ralvatix.ObjectModel.AlarmServiceInterfaces.ColumnType"/>.</param>
        /// <returns>Отображаемое имя.</returns>
        public static string GetDisplayName(this ColumnType columnType) {
            // Display names drive the lookup in TryGetColumnType, so changing a ColumnType display
            // attribute changes which column names are recognized.
            return TypeUtilities.GetEnumValueDisplayName(columnType, typeof(ColumnType));
        }
        
        /// <summary>
        /// Scans every ColumnType value and compares display names with ordinal, case-sensitive
        /// equality. On a miss it sets Time and returns false, so callers must check the result
        /// before using the out value.
        /// </summary>
        public static bool TryGetColumnType(this string nameColumn, out ColumnType columnType) {
            // A null or empty name throws instead of returning false, so the Try pattern covers
            // only unknown, non-empty names.
            Constraints.ParameterNotNullOrEmpty(nameColumn, "name");
            // Enum.GetValues returns the values ordered by their numbers, so if two values share a
            // display name, the one with the lower number wins.
            ColumnType[] typeValues = ((ColumnType[])(Enum.GetValues(typeof(ColumnType))));
            foreach (ColumnType columnTypeEnum in typeValues) {
                if ((columnTypeEnum.GetDisplayName() == nameColumn)) {
                    columnType = columnTypeEnum;
                    return true;
                }
            }
            columnType = ColumnType.Time;
            return false;
        }
        
        /// <summary>
        /// Maps a column display name to the CLR type of its values. Time and ActiveTime give
        /// DateTime, Severity and Quality give int, and every other column gives string. An unknown
        /// name returns false with a null type.
        /// </summary>
        public static bool TryGetAlarmFiledsType(this string name, out System.Type type) {
            type = null;
            ColumnType columnType;
            // A null or empty name still throws through TryGetColumnType, before the false path
            // can be taken.
            if (!name.TryGetColumnType(out columnType)) {
                return false;
            }
            switch (columnType) {
                case ColumnType.Time:
                    type = typeof(System.DateTime);
                    break;
                case ColumnType.Message:
                    type = typeof(string);
                    break;
                case ColumnType.Severity:
                    type = typeof(int);
                    break;
                case ColumnType.SeverityName:
                    type = typeof(string);
                    break;
                case ColumnType.EventType:
                    type = typeof(string);
                    break;
                case ColumnType.EventGroup:
                    type = typeof(string);
                    break;
                case ColumnType.EventCategory:
                    type = typeof(string);
                    break;
                case ColumnType.SourceID:
                    type = typeof(string);
                    break;
                case ColumnType.Quality:
                    type = typeof(int);
                    break;
                case ColumnType.ActorID:
                    type = typeof(string);
                    break;
                case ColumnType.ConditionName:
                    type = typeof(string);
                    break;
                case ColumnType.SubConditionName:
                    type = typeof(string);
                    break;
                case ColumnType.AckRequired:
                    type = typeof(string);
                    break;
                case ColumnType.ActiveTime:
                    type = typeof(System.DateTime);
                    break;
                case ColumnType.ChangeMask:
                    type = typeof(string);
                    break;
                case ColumnType.NewState:
                    type = typeof(string);
                    break;
                default:
                    // Reached only for a ColumnType value that TryGetColumnType accepted but that
                    // has no case here.
                    throw new ArgumentOutOfRangeException("name");
            }
            // Every matched case assigns a type before this point, so true always comes with a
            // non-null type.
            return true;
        }
        
        /// <summary>
        /// Replaces spaces with underscores, so "Source ID" becomes "Source_ID".
        /// </summary>
        public static string GetCLSColumnName(this string localizeName) {
            return localizeName.Replace(' ', '_');
        }
        
        /// <summary>
        /// Reverses GetCLSColumnName, but every underscore becomes a space. The round trip is exact
        /// only for localized names that contain no underscore.
        /// </summary>
        public static string GetLocalizeColumnName(this string CLSColumnName) {
            return CLSColumnName.Replace('_', ' ');
        }
    }
    
    /// <summary>
    /// Класс помощник для работы с фильтрами.
    /// </summary>
    public static class EventFilterHelper {
        
        /// <summary>
        /// With null or empty filterNames, every filter gets the new state. Otherwise only filters
        /// whose names are listed change, duplicate names are all changed, and names that match
        /// nothing are ignored without error.
        /// </summary>
        public static void SetActiveFilters(object filtersProperty, string[] filterNames, bool enabled) {
            System.Collections.Generic.List<FilterInfo> filters = Cast(filtersProperty);
            if (((filterNames != null) 
                        && (filterNames.Length > 0))) {
                // ToList copies references to the same FilterInfo objects, so setting Enabled
                // below changes the filters inside the caller's list.
                filters = filters.Where(filter => { return filterNames.Contains(filter.Name); }).ToList();
                
            }
            // Runs even when no filter matched, in which case it changes nothing.
            filters.ForEach(filter => { filter.Enabled = enabled; });
            
        }
        
        /// <summary>
        /// Finds the first filter whose name matches exactly. A missing filter throws
        /// InvalidOperationException, not a false result, so callers must check that the name
        /// exists.
        /// </summary>
        public static bool IsFilterActive(object filtersProperty, string filterName) {
            FilterInfo foundFilter = Cast(filtersProperty).Find(filter => { return (filter.Name == filterName); });
            if ((foundFilter == null)) {
                throw new InvalidOperationException(string.Format(Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.FilterNotFound, filterName));
            }
            return foundFilter.Enabled;
        }
        
        /// <summary>
        /// Accepts only a List&lt;FilterInfo&gt;, or a type derived from it. An array or any other
        /// sequence of filters is rejected with ArgumentException, and null is rejected first by
        /// ParameterNotNull.
        /// </summary>
        private static System.Collections.Generic.List<FilterInfo> Cast(object filtersProperty) {
            Constraints.ParameterNotNull(filtersProperty, "filtersProperty");
            // The returned list is the caller's own instance, not a copy.
            System.Collections.Generic.List<FilterInfo> filters = (filtersProperty as System.Collections.Generic.List<FilterInfo>);
            if ((filters == null)) {
                string message = string.Format(Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.PropertyExpected, Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.Filters, Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources.Strings.EventViewer);
                throw new ArgumentException(message, "filtersProperty");
            }
            return filters;
        }
    }
    
    /// <summary>
    /// Содержит название фильтра, идентификатор фильтра, статус - сработал фильтр или нет.
    /// </summary>
    [Serializable()]
    public class FilterInfo : ICustomSerializable, System.ICloneable {
        
        /// <summary>
        /// Version 2 adds the Id. Deserialize reads the Id only when the stored version is 2.
        /// </summary>
        private const int Version = 2;
        
        /// <summary>
        /// Имя фильтра.
        /// </summary>
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Идентификатор фильтра.
        /// </summary>
        public System.Guid Id {
            get;
            set;
        }
        
        /// <summary>
        /// Флаг - сработал фильтр или нет.
        /// </summary>
        public bool Enabled {
            get;
            set;
        }
        
        /// <summary>
        /// Создаёт копию объекта.
        /// </summary>
        /// <returns>Копия объекта.</returns>
        public object Clone() {
            return MemberwiseClone();
        }
        
        /// <summary>
        /// The write order is version, name, enabled flag, then Id. Deserialize reads the same
        /// order, so the two methods must change together.
        /// </summary>
        public void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer) {
            serializer.Write(Version);
            serializer.Write(Name);
            serializer.Write(Enabled);
            CustomSerializerHelper.WriteGuid(serializer, Id);
        }
        
        /// <summary>
        /// For data written as version 1, the Id is not read and keeps whatever value the instance
        /// already had.
        /// </summary>
        public void Deserialize(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
            // CheckVersion compares the stored number with the current one before any field is
            // read, so an unsupported layout fails before any field is assigned.
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);
            Name = deserializer.ReadString();
            Enabled = deserializer.ReadBoolean();
            if ((version == 2)) {
                Id = CustomSerializerHelper.ReadGuid(deserializer);
            }
        }
    }
    
    /// <summary>
    /// Содержит идентификатор фильтра и параметры его условий, которые необходимо переопределить.
    /// </summary>
    [Serializable()]
    public class FilterParametersInfo : ICustomSerializable, System.ICloneable  {
        
        /// <summary>
        /// The first version of this layout: a filter id followed by the condition parameter
        /// collection.
        /// </summary>
        private const int Version = 1;
        
        /// <summary>
        ///  Идентификатор фильтра, в котором производится переопределение параметров условий.
        /// </summary>
        public System.Guid FilterId {
            get;
            set;
        }
        
        /// <summary>
        ///  Параметры условий, которые необходимо переопределить.
        /// </summary>
        public System.Collections.Generic.List<ConditionParameter> ConditionParameters {
            get;
            set;
        }
        
        /// <summary>
        /// Создаёт копию объекта.
        /// </summary>
        /// <returns>Копия объекта.</returns>
        public object Clone() {
            // MemberwiseClone shares the ConditionParameters list between the original and the
            // copy, so adding or removing entries in one shows in the other.
            return MemberwiseClone();
        }
        
        public void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer) {
            serializer.Write(Version);
            CustomSerializerHelper.WriteGuid(serializer, FilterId);
            // A null list is replaced by an empty one before writing. As a side effect,
            // ConditionParameters is non-null after any Serialize call.
            if ((ConditionParameters == null)) {
                ConditionParameters = new System.Collections.Generic.List<ConditionParameter>();
            }
            // Each ConditionParameter writes itself through its own versioned Serialize, nested
            // inside this record.
            CustomSerializerHelper.WriteCollection<ConditionParameter>(serializer, ConditionParameters);
        }
        
        public void Deserialize(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            FilterId = CustomSerializerHelper.ReadGuid(deserializer);
            // A fresh list replaces any existing one on each read, so entries from earlier state
            // do not survive deserialization.
            ConditionParameters = new System.Collections.Generic.List<ConditionParameter>();
            CustomSerializerHelper.ReadCollection<ConditionParameter>(deserializer, ConditionParameters);
        }
    }
    
    /// <summary>
    /// Содержит имя параметра условия, в котором будет производится его переопределение, идентификатор
    ///     параметра условия, идентификатор условия.
    /// </summary>
    [Serializable()]
    public class ConditionParameter : ICustomSerializable, System.ICloneable {
        
        /// <summary>
        /// The first version of this layout: a parameter id, a name, then a condition id.
        /// </summary>
        private const int Version = 1;
        
        /// <summary>
        /// Имя параметра условия, в котором будет производится его переопределение.
        /// </summary>
        public string ConditionParameterName {
            get;
            set;
        }
        
        /// <summary>
        /// Идентификатор параметра условия.
        /// </summary>
        public System.Guid ParаmeterId {
            get;
            set;
        }
        
        /// <summary>
        /// Идентификатор условия.
        /// </summary>
        public System.Guid СonditionId {
            get;
            set;
        }
        
        /// <summary>
        /// Создаёт копию объекта.
        /// </summary>
        /// <returns>Копия объекта.</returns>
        public object Clone() {
            // A shallow copy is enough here: the fields are two GUIDs and a string, and changing a
            // property on the copy only replaces its own field.
            return MemberwiseClone();
        }
        
        /// <summary>
        /// The name sits between the two GUIDs, so Deserialize must keep this exact order or the
        /// GUIDs and the string are read from the wrong positions.
        /// </summary>
        public void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer) {
            serializer.Write(Version);
            CustomSerializerHelper.WriteGuid(serializer, ParаmeterId);
            serializer.Write(ConditionParameterName);
            CustomSerializerHelper.WriteGuid(serializer, СonditionId);
        }
        
        /// <summary>
        /// Reads the parameter id, the name, then the condition id after the version check,
        /// matching the order of Serialize.
        /// </summary>
        public void Deserialize(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer) {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            ParаmeterId = CustomSerializerHelper.ReadGuid(deserializer);
            ConditionParameterName = deserializer.ReadString();
            СonditionId = CustomSerializerHelper.ReadGuid(deserializer);
        }
    }
}
