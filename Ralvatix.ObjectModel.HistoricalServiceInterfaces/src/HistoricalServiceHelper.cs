/*
 * Forwards history reads, latest-value lookups, appends and sync-update requests to one
 * IHistoricalServiceHelper kept in a static field. InitializeHelper stores that helper. The other
 * methods test the field on entry, either directly or through a longer overload. If it is set,
 * they pass their arguments on unchanged. If not, reads, lookups and appends build a text of the
 * request parameters and trace it as a warning under "ObjectModel", while sync-update requests put
 * the same kind of text into a thrown exception. Helper failures in reads, appends and sync-update
 * requests are traced as errors and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces {
    /// <summary>
    /// Static facade over the trend manager's history helper. While no helper is installed, reads
    /// and appends log a warning and return empty or false, but sync-update requests throw.
    /// </summary>
    public static class HistoricalServiceHelper {
        /// <summary>
        /// Set once through InitializeHelper by whatever installs the trend manager. It is read
        /// without locking, so a call racing with installation may still see null.
        /// </summary>
        private static IHistoricalServiceHelper m_helper;

        /// <summary>
        /// Passing null takes every facade method back to its no-manager behavior.
        /// </summary>
        public static void InitializeHelper(IHistoricalServiceHelper helper) {
            // This is a plain assignment with no check, so a later call replaces the earlier
            // helper and all following facade calls go to the new one.
            m_helper = helper;
        }

        #region Read Methods

        /// <summary>
        /// A count of 0 is passed on to the full overload; what 0 means is left to the installed
        /// helper.
        /// </summary>
        public static AttributeValue[] ReadRaw(object client, Guid objectId, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds) {
            return ReadRaw(client, objectId, tag, attribute, settingsGroupName, startTime, endTime, includeBounds, 0);
        }

        /// <summary>
        /// Forwards with count 0 to the nine-argument info-path overload, so the fallback warning
        /// and the error tracing both happen there.
        /// </summary>
        public static AttributeValue[] ReadRaw(object client, string infoPath, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds) {
            return ReadRaw(client, infoPath, tag, attribute, settingsGroupName, startTime, endTime, includeBounds, 0);
        }

        /// <summary>
        /// Likewise forwards with count 0, here to the nine-argument overload that takes neither an
        /// object id nor an info path.
        /// </summary>
        public static AttributeValue[] ReadRaw(object client, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds) {
            return ReadRaw(client, tag, attribute, settingsGroupName, startTime, endTime, includeBounds, 0);
        }


        /// <summary>
        /// Without a helper, this returns an empty array rather than null, so callers can iterate
        /// it directly.
        /// </summary>
        public static AttributeValue[] ReadRaw(object client, Guid objectId, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count) {
            // The guard comes first, so with no helper the arguments are not checked beyond what
            // building the warning text touches.
            if (m_helper == null) {
                // The builder is created only on this path, so a call that reaches the helper
                // allocates nothing for the warning.
                StringBuilder builder = new StringBuilder();

                // AppendLine ends the reason with a newline, so the trace text puts the reason on
                // one line and the request parameters on the next.
                builder.AppendLine("Не удалось получить запрошенные исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                // client.ToString() throws NullReferenceException for a null client, but only on
                // this no-manager path.
                builder.Append(client.ToString());
                builder.Append(" , идентификатор объекта-владельца истории - ");
                // StringBuilder.Append of a Guid uses its default hyphenated form, which is 36
                // characters long.
                builder.Append(objectId);
                builder.Append(" , тег - ");
                // Appending a null string adds nothing, so a null tag leaves the tag label
                // followed directly by the attribute label.
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , начальное время - ");
                // DateTime values are appended through ToString, so their format follows the
                // current thread culture.
                builder.Append(startTime);
                builder.Append(" , конечное время - ");
                builder.Append(endTime);
                builder.Append(" , включать ли границы - ");
                // The bool is appended as True or False.
                builder.Append(includeBounds);
                builder.Append(" , количество точек - ");
                // For calls coming through the eight-argument overload, this shows 0.
                builder.Append(count);

                // The Exception is built only to carry the message into the trace; it is never
                // thrown.
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                // A fresh zero-length array is returned on each call, so callers cannot tell from
                // the result alone whether no helper was installed or the range simply held no
                // data.
                return new AttributeValue[0];
            }

            try {
                // Failures from the helper are traced under "HistoricalService" and rethrown with
                // their stack trace kept, so callers still see them.
                return m_helper.ReadRaw(client, objectId, tag, attribute, settingsGroupName, startTime, endTime, includeBounds, count);
            }
            catch (Exception exception) {
                // Helper errors go to the "HistoricalService" source, while the no-helper warning
                // above goes to "ObjectModel", so the two cases appear under different sources.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        /// <summary>
        /// Same behavior as the objectId overload; the object that owns the history is addressed by
        /// its info path instead.
        /// </summary>
        public static AttributeValue[] ReadRaw(object client, string infoPath, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count) {
            // This is the same fallback as the objectId overload; only the owner line of the
            // warning text differs.
            if (m_helper == null) {

                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось получить запрошенные исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                // The path is logged as given, so a null path adds nothing after its label.
                builder.Append(" , информационный путь к объекту-владельцу истории - ");
                builder.Append(infoPath);
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , начальное время - ");
                builder.Append(startTime);
                builder.Append(" , конечное время - ");
                builder.Append(endTime);
                builder.Append(" , включать ли границы - ");
                builder.Append(includeBounds);
                builder.Append(" , количество точек - ");
                builder.Append(count);

                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                // This is the same empty-array fallback as the objectId overload.
                return new AttributeValue[0];
            }
            try {
                // The info path goes to the helper unchanged; no lookup or check of it happens
                // here.
                return m_helper.ReadRaw(client, infoPath, tag, attribute, settingsGroupName, startTime, endTime, includeBounds, count);
            }
            catch (Exception exception) {
                // The error is traced under the same "HistoricalService" source as the other reads
                // before the rethrow.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        /// <summary>
        /// Overload with no object argument; which object is used is decided by the installed
        /// helper.
        /// </summary>
        public static AttributeValue[] ReadRaw(object client, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count) {
            // With no owner argument, the warning built below names no object, only the tag,
            // attribute and settings group.
            if (m_helper == null) {

                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось получить запрошенные исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , начальное время - ");
                builder.Append(startTime);
                builder.Append(" , конечное время - ");
                builder.Append(endTime);
                builder.Append(" , включать ли границы - ");
                builder.Append(includeBounds);
                builder.Append(" , количество точек - ");
                // Calls that come through the seven-argument tag-only overload log 0 here.
                builder.Append(count);

                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                return new AttributeValue[0];
            }

            try {
                // The helper receives exactly the tag-only argument set.
                return m_helper.ReadRaw(client, tag, attribute, settingsGroupName, startTime, endTime, includeBounds, count);
            }
            catch (Exception exception) {
                // This is the same error tracing as the other reads.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        #endregion // Read Methods

        #region GetLatestPointValue Methods

        /// <summary>
        /// Without a helper, this returns false and a default AttributeValue, and logs the attempt.
        /// Unlike the reads, helper exceptions are neither caught nor traced here.
        /// </summary>
        public static bool GetLatestPointValue(object client, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue) {

            // The guard is inverted relative to the reads. A present helper returns at once, and
            // its bool and out value reach the caller unchanged.
            if (m_helper != null)
                return m_helper.GetLatestPointValue(client, tag, attribute, settingsGroupName, out attributeValue);

            // This is reached only with no helper. The warning lacks times and a count because
            // this lookup takes none.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Не удалось получить запрошенные исторические данные, так как модуль Менеджер трендов отсутствует");
            builder.Append("Параметры запроса: клиент - ");
            builder.Append(client.ToString());
            builder.Append(" , тег - ");
            builder.Append(tag);
            builder.Append(" , атрибут - ");
            builder.Append(attribute);
            builder.Append(" , название группы настроек - ");
            builder.Append(settingsGroupName);

            Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

            // An out parameter must be assigned before return, so callers should test the false
            // result rather than read this default.
            attributeValue = default(AttributeValue);

            // False is the caller's only signal of the missing helper; the warning goes only to
            // the trace.
            return false;

        }

        /// <summary>
        /// Same as the tag-only overload, but with the owning object given by id.
        /// </summary>
        public static bool GetLatestPointValue(object client, Guid objectId, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue) {

            // Forwards with the object id and passes the helper's result through without a try
            // block.
            if (m_helper != null)
                return m_helper.GetLatestPointValue(client, objectId, tag, attribute, settingsGroupName, out attributeValue);

            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Не удалось получить запрошенные исторические данные, так как модуль Менеджер трендов отсутствует");
            builder.Append("Параметры запроса: клиент - ");
            builder.Append(client.ToString());
            builder.Append(" , Идентификатор объекта - ");
            // The id is appended in Guid's default hyphenated form.
            builder.Append(objectId);
            builder.Append(" , тег - ");
            builder.Append(tag);
            builder.Append(" , атрибут - ");
            builder.Append(attribute);
            builder.Append(" , название группы настроек - ");
            builder.Append(settingsGroupName);

            Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

            // This is the same default out value as in the tag-only overload.
            attributeValue = default(AttributeValue);

            return false;

        }

        /// <summary>
        /// This overload takes no settings group name, and the warning it logs omits the group as
        /// well.
        /// </summary>
        public static bool GetLatestPointValue(object client, string tag, string attribute, out AttributeValue attributeValue) {

            // Forwards to the helper overload that likewise takes no settings group name.
            if (m_helper != null)
                return m_helper.GetLatestPointValue(client, tag, attribute, out attributeValue);

            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Не удалось получить запрошенные исторические данные, так как модуль Менеджер трендов отсутствует");
            builder.Append("Параметры запроса: клиент - ");
            builder.Append(client.ToString());
            builder.Append(" , тег - ");
            builder.Append(tag);
            builder.Append(" , атрибут - ");
            builder.Append(attribute);

            // The warning ends after the attribute, since no group name is available to log.
            Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

            attributeValue = default(AttributeValue);

            return false;

        }

        /// <summary>
        /// Same as the others, but with the owning object given by info path.
        /// </summary>
        public static bool GetLatestPointValue(object client, string infoPath, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue) {

            // Forwards with the info path, so helper exceptions reach the caller directly.
            if (m_helper != null)
                return m_helper.GetLatestPointValue(client, infoPath, tag, attribute, settingsGroupName, out attributeValue);

            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Не удалось получить запрошенные исторические данные, так как модуль Менеджер трендов отсутствует");
            builder.Append("Параметры запроса: клиент - ");
            builder.Append(client.ToString());
            builder.Append(" , информационный путь к объекту-владельцу истории - ");
            // A null path adds nothing after its label.
            builder.Append(infoPath);
            builder.Append(" , тег - ");
            builder.Append(tag);
            builder.Append(" , атрибут - ");
            builder.Append(attribute);
            builder.Append(" , название группы настроек - ");
            builder.Append(settingsGroupName);

            Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

            // This is the same default out value and false result as in the other lookups.
            attributeValue = default(AttributeValue);

            return false;

        }


        #endregion // GetLatestPointValue Methods

        #region Write Methods

        /// <summary>
        /// Without a helper, the value is dropped after a warning and nothing is stored, so callers
        /// get no signal that the write was lost.
        /// </summary>
        public static void Append(object client, Guid objectId, string tag, string attribute, string settingsGroupName, AttributeValue value) {

            // The guard runs before the value is touched, so with a helper present value.AsDouble
            // is never read here.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                // This first line differs from the read message: it states that writing failed
                // rather than reading.
                builder.AppendLine("Не удалось записать исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                builder.Append(" , идентификатор объекта-владельца истории - ");
                builder.Append(objectId);
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , значение атрибута - ");
                // Only the double form of the value is logged; other representations are not
                // shown.
                builder.Append(value.AsDouble);

                // The lost value is traced as a warning, not as an error.
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                // Returns normally, and the caller's value is neither queued nor retried.
                return;
            }

            try {
                // The value goes to the helper unchanged.
                m_helper.Append(client, objectId, tag, attribute, settingsGroupName, value);
            }
            catch (Exception exception) {
                // Write errors share the "HistoricalService" source with read errors.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        /// <summary>
        /// Without a helper, only the count of dropped values is logged. A null list throws
        /// NullReferenceException on this path.
        /// </summary>
        public static void AppendRange(object client, Guid objectId, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values) {
            // This is the same drop-and-warn fallback as Append, applied to a whole list.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось записать исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                builder.Append(" , идентификатор объекта-владельца истории - ");
                builder.Append(objectId);
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , кодличество значений атрибутов - ");
                // Only the number of values is logged, not the values themselves; a list of 500
                // points adds just 500 to the message.
                builder.Append(values.Count);

                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                // All values in the list are dropped together, and none is stored.
                return;
            }

            try {
                // The list is passed through as given; no copy is made here.
                m_helper.AppendRange(client, objectId, tag, attribute, settingsGroupName, values);
            }
            catch (Exception exception) {
                // The failure is traced before the rethrow, so it is recorded even if the caller
                // swallows the exception.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        /// <summary>
        /// Info-path variant of Append, with the same drop-and-warn behavior when no helper is
        /// installed.
        /// </summary>
        public static void Append(object client, string infoPath, string tag, string attribute, string settingsGroupName, AttributeValue value) {
            // Uses the same guard and fallback as the objectId Append.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось записать исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                // Only the owner line differs from the objectId variant; a null path adds nothing
                // after its label.
                builder.Append(" , информационный путь к объекту-владельцу истории - ");
                builder.Append(infoPath);
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , значение атрибута - ");
                builder.Append(value.AsDouble);

                // The warning goes under "ObjectModel", like the other write fallbacks.
                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                return;
            }
            try {
                // The info path and the value go to the helper unchanged.
                m_helper.Append(client, infoPath, tag, attribute, settingsGroupName, value);
            }
            catch (Exception exception) {
                // The error is traced under "HistoricalService" before the rethrow.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        /// <summary>
        /// Info-path variant of AppendRange. The same null-list caveat applies when no helper is
        /// installed.
        /// </summary>
        public static void AppendRange(object client, string infoPath, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values) {
            // This is the info-path form of the list fallback, with the same warning layout as the
            // objectId list variant.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось записать исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                builder.Append(" , информационный путь к объекту-владельцу истории - ");
                builder.Append(infoPath);
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , кодличество значений атрибутов - ");
                // Logs the count of the dropped values, for example 3 for a three-element list.
                builder.Append(values.Count);

                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                return;
            }

            try {
                // The same list instance reaches the helper.
                m_helper.AppendRange(client, infoPath, tag, attribute, settingsGroupName, values);
            }
            catch (Exception exception) {
                // The error is traced under the same source as the other write errors, then
                // rethrown.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        /// <summary>
        /// Variant of Append with no object argument; the target is resolved by the installed
        /// helper.
        /// </summary>
        public static void Append(object client, string tag, string attribute, string settingsGroupName, AttributeValue value) {
            // In this tag-only variant, no object id or info path is logged or passed on.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось записать исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                // The tag is the first identifying field in this message, since there is no owner
                // line.
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , значение атрибута - ");
                builder.Append(value.AsDouble);

                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                return;
            }
            try {
                // The helper gets only the tag, attribute, group and value.
                m_helper.Append(client, tag, attribute, settingsGroupName, value);
            }
            catch (Exception exception) {
                // This is the same error tracing and rethrow as the other Append overloads.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        /// <summary>
        /// Variant of AppendRange with no object argument.
        /// </summary>
        public static void AppendRange(object client, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values) {
            // This is the tag-only list variant, with the same count-only warning.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось записать исторические данные, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);
                builder.Append(" , кодличество значений атрибутов - ");
                // Logs the count only; an empty list logs 0 and still returns without error.
                builder.Append(values.Count);

                Log.TraceData("ObjectModel", TraceEventType.Warning, 0, new Exception(builder.ToString()));

                return;
            }
            try {
                // The list goes to the helper as given.
                m_helper.AppendRange(client, tag, attribute, settingsGroupName, values);
            }
            catch (Exception exception) {
                // This is the same error tracing as the other writes before the rethrow.
                Log.TraceData("HistoricalService", System.Diagnostics.TraceEventType.Error, 0, exception);

                throw;
            }
        }

        #endregion // Write Methods

        #region Methods Of The History Synchronous Update

        /// <summary>
        /// Unlike reads and writes, this throws a plain Exception when no helper is installed,
        /// because there is no harmless value it could return.
        /// </summary>
        public static IHistorySyncUpdate GetHistorySyncUpdate(object client, Guid objectId, string tag, string attribute, string settingsGroupName) {
            // Here the guard ends in a throw, so the caller has to catch it or fail; no warning is
            // traced first.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                // The message states that the synchronous update interface could not be obtained,
                // unlike the read and write texts above.
                builder.AppendLine("Не удалось получить интерфейс синхронного обновления данных, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                builder.Append(" , идентификатор объекта-владельца истории - ");
                builder.Append(objectId);
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);

                // This is a plain System.Exception, so catch blocks cannot filter it by a more
                // specific type. Its text lists the client, id, tag, attribute and group.
                throw new Exception(builder.ToString());
            }
            try {
                // The returned interface comes from the helper unchanged, so a null from the
                // helper reaches the caller as null.
                return m_helper.GetHistorySyncUpdate(client, objectId, tag, attribute, settingsGroupName);
            }
            catch (Exception exception) {
                // Traces through HistoricalServiceLog's TraceSource, which is created at Error
                // level, unlike the Log.TraceData calls used elsewhere.
                HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exception);

                // The rethrow keeps the helper's exception type, unlike the plain Exception thrown
                // on the no-helper path.
                throw;
            }
        }

        /// <summary>
        /// Info-path variant; it throws in the same way when no helper is installed.
        /// </summary>
        public static IHistorySyncUpdate GetHistorySyncUpdate(object client, string infoPath, string tag, string attribute, string settingsGroupName) {
            // Follows the same throw-on-missing-helper rule as the objectId variant.
            if (m_helper == null) {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Не удалось получить интерфейс синхронного обновления данных, так как модуль Менеджер трендов отсутствует");
                builder.Append("Параметры запроса: клиент - ");
                builder.Append(client.ToString());
                builder.Append(" , информационный путь к объекту-владельцу истории - ");
                // The info path is logged as given, so a null path adds nothing.
                builder.Append(infoPath);
                builder.Append(" , тег - ");
                builder.Append(tag);
                builder.Append(" , атрибут - ");
                builder.Append(attribute);
                builder.Append(" , название группы настроек - ");
                builder.Append(settingsGroupName);

                // Again a plain Exception is thrown, and nothing is traced before it.
                throw new Exception(builder.ToString());
            }
            try {
                // Passes the info-path arguments through and returns the helper's interface as it
                // is.
                return m_helper.GetHistorySyncUpdate(client, infoPath, tag, attribute, settingsGroupName);
            }
            catch (Exception exception) {
                // This is the same error trace as the objectId variant, done before the rethrow.
                HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exception);

                // Rethrown with the original stack trace, so the caller sees the helper's own
                // exception.
                throw;
            }
        }
        #endregion // Methods Of The History Synchronous Update
    }
}
