/*
 * Writes trace records for web-service operation calls to WebServiceClientLog.Trace and builds
 * their text. StartTraceData opens a call: only when Verbose tracing is enabled does it put a new
 * Stopwatch on the transaction, log the operation name and input parameters, and start timing.
 * EndTraceData and EndTraceDataWithErrors close the call by reading that same Watch. They must
 * therefore follow StartTraceData on the same transaction, and they do nothing when no Watch was
 * set. Private helpers render each parameter as "name = value" text.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ralvatix.ObjectModel.WebServiceBase.Runtime.Transaction;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
    internal static class WebSvcTraceDataHelper
    {
        /// <summary>
        /// Produces "native(user)"; for example, native "GetData" and user name "Load" give
        /// "GetData(Load)".
        /// </summary>
        private static string FormatNative(string nativeName, string userName)
        {
            return string.Format("{0}({1})", nativeName, userName);
        }

        private static string FormatParamAsObject()
        {
            return "<object value>";
        }

        private static string FormatParamAsAttributeValue(this IWebSvcRuntimeParameter parameter)
        {
            var val = new AttributeValue(parameter.CodeType){ AsObject = parameter.Value };
            return val.AsString;
        }

        /// <summary>
        /// Object-typed parameters are not converted and print as the fixed placeholder, as in
        /// "Data = &lt;object value&gt;"; every other type goes through AttributeValue.
        /// </summary>
        private static string FormatParameter(this IWebSvcRuntimeParameter parameter)
        {
            return string.Format("{0} = {1}", parameter.Name,
                parameter.CodeType == AttributeValue.TypeCode.Object ? FormatParamAsObject() : FormatParamAsAttributeValue(parameter));
                
        }

        public static void TraceMethodMessage(TraceEventType type, string message, string sourceMethod)
        {
            // A null sourceMethod is printed as empty text.
            WebServiceClientLog.Trace.TraceData(type, 0,
                StringUtilities.Format("Метод {0}: {1}.", sourceMethod ?? string.Empty, message));
        }

        public static void TraceMessage(TraceEventType type, string message)
        {
            WebServiceClientLog.Trace.TraceData(type, 0, message);
        }

        public static void TraceException(Exception ex)
        {
            WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
        }

        public static string FormatWatch(TimeSpan ts)
        {
            return ts.ToString();
        }

        public static string FormatNameOnStart(this WebSvcRuntimeOperation operation, bool isSync)
        {
            // A synchronous call is named by its native method, an asynchronous one by its begin
            // method.
            return FormatNative(isSync ? operation.NativeName : operation.BeginMethod, operation.Name);
        }

        public static string FormatNameOnStop(this WebSvcRuntimeOperation operation, bool isSync)
        {
            // Same rule as the start name, except that asynchronous calls show the end method.
            return FormatNative(isSync ? operation.NativeName : operation.EndMethod, operation.Name);
        }

        public static string FormatInputParams(this IWebSvcRuntimeOperation operation)
        {
            // Each parameter is appended with a trailing comma, and the trailing commas are then
            // trimmed; parameters a=1 and b=2 give "a = 1,b = 2,", then "a = 1,b = 2". With no
            // input parameters the result is empty.
            var result = operation.Parameters.Input.Aggregate(string.Empty, (current, prm) => current + prm.FormatParameter() + ",");
            return result.TrimEnd(',');
        }
            

        public static string FormatOutputParams(this IWebSvcRuntimeOperation operation)
        {
            var result = operation.Parameters.Output.Aggregate(string.Empty, (current, prm) => current + prm.FormatParameter() + ",");
            return result.TrimEnd(',');
        }

        public static string FormatResult(this IWebSvcRuntimeOperation operation)
        {
            // The return value is described by the operation's Return parameter.
            var ret = operation.Parameters.Return;
            //если возвращаемое значение имеет объектный тип и его имя в 'форматированном' виде заканчивается на void (т.е. "System.Void")
            if (ret.CodeType == AttributeValue.TypeCode.Object && ret.FullNameType.EndsWith("void", StringComparison.InvariantCultureIgnoreCase))
            {
                // A void return prints "<null>" instead of a formatted value.
                return "<null>";
            }
            return ret.FormatParamAsAttributeValue();
        }

        public static Stopwatch StartTraceData(this WebSvcTransaction transaction, string sourceMethod)
        {
            // When Verbose is off, nothing is logged and transaction.Watch is left as it was, so
            // for a fresh transaction both End methods see null and return.
            if (!WebServiceClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                return null;
            }
            var watch = new Stopwatch();
            transaction.Watch = watch;
            // The record is a Start event when that level is traced and Verbose otherwise; the
            // placeholders are out of order, with {3} being the transaction id and {2} the input
            // parameters.
            WebServiceClientLog.Trace.TraceData(
                WebServiceClientLog.Trace.Switch.ShouldTrace(TraceEventType.Start) ? TraceEventType.Start : TraceEventType.Verbose,
                0,
                StringUtilities.Format("Вызов операции \"{0}\" из {1}. Транзакция {3}. Входные параметры (in, ref): {2}. Доп. информация: {4}",
                                       transaction.Operation.FormatNameOnStart(transaction.IsSync),
                                       sourceMethod ?? string.Empty,
                                       transaction.Operation.FormatInputParams(),
                                       transaction.TransactionId, transaction.Operation.ExtendedInfo));
            // Timing starts only after the start record is written, so its formatting is not
            // counted.
            watch.Start();
            return watch;
        }

        public static void EndTraceData(this WebSvcTransaction transaction)
        {
            // A null Watch means no start record was written, so no end record is written either.
            if (transaction.Watch == null)
            {
                return;
            }
            // The watch is stopped before the end record is built, so Elapsed excludes the
            // formatting of the result and outputs.
            transaction.Watch.Stop();
            WebServiceClientLog.Trace.TraceData(
                WebServiceClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop) ? TraceEventType.Stop : TraceEventType.Verbose,
                0,
                StringUtilities.Format("Вызов операции \"{0}\" завершен. Транзакция {4}. Затрачено времени: {1}. Результат: {2}, выходные параметры (ref, out): {3}.",
                                       transaction.Operation.FormatNameOnStop(transaction.IsSync),
                                       FormatWatch(transaction.Watch.Elapsed),
                                       transaction.Operation.FormatResult(),
                                       transaction.Operation.FormatOutputParams(),
                                       transaction.TransactionId));
        }

        public static void EndTraceDataWithErrors(this WebSvcTransaction transaction)
        {
            if (transaction.Watch == null)
            {
                return;
            }
            transaction.Watch.Stop();
            // The error record omits the result and output parameters and logs only the name, the
            // elapsed time and the transaction id.
            WebServiceClientLog.Trace.TraceData(
                WebServiceClientLog.Trace.Switch.ShouldTrace(TraceEventType.Stop) ? TraceEventType.Stop : TraceEventType.Verbose,
                0,
                StringUtilities.Format("Вызов операции \"{0}\" завершен с ошибкой. Транзакция {2}. Затрачено времени: {1}.", 
                                       transaction.Operation.FormatNameOnStop(transaction.IsSync), 
                                       FormatWatch(transaction.Watch.Elapsed),
                                       transaction.TransactionId));
        }
    }
}
