/*
 * Formats WideTrack tag and attribute errors as indented XML documents and writes them to the
 * web-service client trace. Both extension methods return at once when there is no non-zero error
 * code. They build the document only when WtWebSvcErrors marks the code as failed or Verbose
 * tracing is on, and the trace event type comes from that error table. Attribute values are
 * rendered by WtAttributeValuesToString, and only under Verbose. Any exception while building or
 * writing the document is caught and traced separately as an Error entry, so tracing does not
 * throw to the caller.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Errors;
using Ralvatix.ObjectModel.WebServicesInterfaces;

#endregion

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
    internal static class WtWebSvcTraceDataHelper
    {
        #region Private Methods

        /// <summary>
        /// Null yields an empty string. Otherwise a count header is written, and when the count is
        /// above zero, a newline, a column header and one line per value follow, as time : quality
        /// : value in the current locale. For example, two values give the header plus three lines.
        /// </summary>
        private static string WtAttributeValuesToString(ICollection<Tools.AttributeValue> values)
        {
            if (values == null) return string.Empty;
            var ret = new StringBuilder($"Количество - {values.Count} ");
            if (values.Count > 0)
            {
                ret.AppendLine();
                ret.AppendLine("время : качество : значение");
                foreach (var value in values) ret.AppendLine($"{value.LastChangingDateTime} : {value.Quality} : {value.AsStringCurrentLocale}");
            }

            return ret.ToString();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Writes an Operation element holding a Tag element, with one nested Attribute element per
        /// attribute that has a non-zero code. Returns without output for a null tag or a tag
        /// ErrorCode of 0.
        /// </summary>
        public static void TraceWtTagError(this WtTagValues tag, string sourceMethod, int transactionId)
        {
            if ((tag == null) || (tag.ErrorCode == 0)) return;

            var errorCode = tag.ErrorCode;
            var tagName = tag.Tag.TagName;
            var errors = WtWebSvcErrors.Instance;
            // Non-zero codes that IsFailed does not treat as failures are traced only when the
            // Verbose level is enabled.
            if (errors.IsFailed(errorCode) || WebServiceClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                try
                {
                    using (var ms = new StringWriter())
                    {
                        using (var sw = new XmlTextWriter(ms))
                        {
                            sw.Formatting = Formatting.Indented;
                            sw.WriteStartDocument();
                            sw.WriteStartElement("Operation");
                            sw.WriteAttributeString("Name", sourceMethod);
                            sw.WriteAttributeString("TransactionId", transactionId.ToString(System.Globalization.CultureInfo.CurrentCulture));
                            sw.WriteStartElement("Tag");
                            sw.WriteAttributeString("Name", tagName);
                            sw.WriteAttributeString("Id", tag.TagId.ToString("B"));
                            // The code is written in decimal and hexadecimal, so 255 becomes "255
                            // (0xFF)".
                            sw.WriteAttributeString("ErrorCode", $@"{errorCode} (0x{errorCode.ToString("X", System.Globalization.CultureInfo.CurrentUICulture)})");
                            sw.WriteAttributeString("ErrorDescription", errors[errorCode]);
                            sw.WriteAttributeString("ErrorFacility", errors.GetFacilityName(errorCode));

                            IList<WtTagAttributeValue> attributes = tag.AttributesValues;
                            if (attributes != null)
                            {
                                // CountAttributes counts every attribute, while the loop below
                                // emits elements only for attributes with a non-zero code, so the
                                // two numbers can differ.
                                sw.WriteAttributeString("CountAttributes", attributes.Count.ToString(System.Globalization.CultureInfo.CurrentCulture));
                                foreach (var attr in attributes)
                                {
                                    // errorCode is reused here, so after the loop it holds the
                                    // last attribute's code; the event type at trace time comes
                                    // from the tag's own code.
                                    errorCode = attr.ErrorCode;
                                    if (errorCode != 0)
                                    {
                                        sw.WriteStartElement("Attribute");
                                        sw.WriteAttributeString("Name", attr.Name);
                                        sw.WriteAttributeString("ErrorCode", $@"{errorCode} (0x{errorCode.ToString("X", System.Globalization.CultureInfo.CurrentUICulture)})");
                                        sw.WriteAttributeString("ErrorDescription", errors[errorCode]);
                                        sw.WriteAttributeString("ErrorFacility", errors.GetFacilityName(errorCode));
                                        // Values are added only at Verbose level, even when the
                                        // tag's own code is a failure.
                                        if (WebServiceClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose)) sw.WriteAttributeString("Values", WtAttributeValuesToString(attr.Values));
                                        sw.WriteEndElement();
                                    }
                                }
                            }

                            // Closes Tag, then Operation, so the Attribute elements written above
                            // end up as children of Tag.
                            sw.WriteEndElement();
                            sw.WriteEndElement();
                            sw.WriteEndDocument();
                            // The XML writer is flushed before the StringWriter's text is read, so
                            // ms.ToString() contains the complete document.
                            sw.Flush();
                            ms.Flush();
                            // The event type is taken from tag.ErrorCode rather than the local
                            // errorCode, which the loop may have overwritten.
                            WebServiceClientLog.Trace.TraceData(errors.GetTraceEventType(tag.ErrorCode), 0, ms.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while formatting or writing is reported as its own Error entry
                    // with the exception attached; the partial XML is discarded.
                    WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, "Ошибка записи в лог отладочной информации.",
                        e);
                }
        }

        /// <summary>
        /// Same layout as TraceWtTagError but for a single attribute. The Attribute element sits
        /// directly under Operation and carries the tag's name and id as attributes. Returns when
        /// the tag or its AttributeValues is null, or when that attribute's code is 0.
        /// </summary>
        public static void TraceWtTagAttributeError(this WtTagValue tag, string sourceMethod, int transactionId)
        {
            if ((tag == null) || (tag.AttributeValues == null) || (tag.AttributeValues.ErrorCode == 0)) return;
            var attr = tag.AttributeValues;
            var errorCode = attr.ErrorCode;
            var tagName = tag.Tag.TagName;
            var errors = WtWebSvcErrors.Instance;
            // As with tags, only failed codes are traced unless Verbose is on.
            if (errors.IsFailed(errorCode) || WebServiceClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                try
                {
                    using (var ms = new StringWriter())
                    {
                        using (var sw = new XmlTextWriter(ms))
                        {
                            sw.Formatting = Formatting.Indented;
                            sw.WriteStartDocument();
                            sw.WriteStartElement("Operation");
                            sw.WriteAttributeString("Name", sourceMethod);
                            sw.WriteAttributeString("TransactionId", transactionId.ToString(System.Globalization.CultureInfo.CurrentCulture));
                            sw.WriteStartElement("Attribute");
                            sw.WriteAttributeString("Name", attr.Name);
                            sw.WriteAttributeString("TagName", tagName);
                            sw.WriteAttributeString("TagId", tag.TagId.ToString("B"));
                            sw.WriteAttributeString("ErrorCode", $@"{errorCode} (0x{errorCode.ToString("X", System.Globalization.CultureInfo.CurrentUICulture)})");
                            sw.WriteAttributeString("ErrorDescription", errors[errorCode]);
                            sw.WriteAttributeString("ErrorFacility", errors.GetFacilityName(errorCode));
                            // The values list is included only at Verbose level.
                            if (WebServiceClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose)) sw.WriteAttributeString("Values", WtAttributeValuesToString(attr.Values));
                            sw.WriteEndElement();
                            sw.WriteEndElement();
                            sw.WriteEndDocument();
                            sw.Flush();
                            ms.Flush();
                            // Here the event type comes from the attribute's own code, which is
                            // the only code in this document.
                            WebServiceClientLog.Trace.TraceData(errors.GetTraceEventType(errorCode), 0, ms.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are caught the same way as in TraceWtTagError, so the caller never
                    // sees an exception from tracing.
                    WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, "Ошибка записи в лог отладочной информации.",
                        e);
                }
        }

        #endregion
    }
}
