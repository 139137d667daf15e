using System;
using System.Diagnostics;
using System.Globalization;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart {

  internal static class __TrendChartError {

    // Переполнение при выводе контура трендовой линии.
    public static void OverflowErrorOnDrawPenLine() {
      const TraceEventType EventType = TraceEventType.Error;
      const string Message = "Возникло переполнение при выводе контура линии пера.";

      HistoricalServiceLog.Trace.TraceData(EventType, 0, Message);
    }

    // Переполнение при заливке пера.
    public static void OverflowErrorOnFillPen() {
      const TraceEventType EventType = TraceEventType.Error;
      const string Message = "Возникло переполнение при заливке пера.";

      HistoricalServiceLog.Trace.TraceData(EventType, 0, Message);
    }

    // Переполнение при отображении точки пера.
    public static void OverflowErrorOnDrawPenPoint(PointT point) {
      const TraceEventType EventType = TraceEventType.Error;
      string message = string.Format(CultureInfo.CurrentCulture,
                                     "Возникло переполнение при отображении точки пера {0}.", point);

      HistoricalServiceLog.Trace.TraceData(EventType, 0, message);
    }

    // Переполнение при выводе контура линии светового пера.
    public static void OverflowErrorOnDrawLightPenLine(long lightPenDrawingTime) {
      const TraceEventType EventType = TraceEventType.Error;
      string message = string.Format(CultureInfo.CurrentCulture,
                                     "Возникло переполнение при выводе контура линии светового пера, отрисовываемого во времени {0} ({1} в тиках).",
                                     new DateTime(lightPenDrawingTime, DateTimeKind.Local),
                                     lightPenDrawingTime);

      HistoricalServiceLog.Trace.TraceData(EventType, 0, message);
    }

    // Переполнение при выводе контура линии технологической границы.
    public static void OverflowErrorOnDrawLimitLine(LimitType limitType, double limitValue) {
      const TraceEventType EventType = TraceEventType.Error;
      string message = string.Format(CultureInfo.CurrentCulture,
                                     "Возникло переполнение при выводе контура линии технологической границы {0} со значением {1}.",
                                     limitType, limitValue);

      HistoricalServiceLog.Trace.TraceData(EventType, 0, message);
    }
  }
}
