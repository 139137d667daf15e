using System;
using System.Globalization;
using System.Text;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart {

  // Класс, инкапсулирующий операции маскирования формата даты/времени.
  internal static class TimeFormatMasking {

    // Замаскировать символы формата даты/времени, зависящие от локализации.
    public static string Mask(string format, DateTimeFormatInfo formatInfo) {
      StringBuilder sBuilder = new StringBuilder(format, format.Length * 4);

      MaskYear(sBuilder);
      MaskMonth(sBuilder, formatInfo);
      MaskDay(sBuilder, formatInfo);
      MaskHour(sBuilder);
      MaskMinute(sBuilder);
      MaskSecond(sBuilder);
      MaskTimeSeparators(sBuilder, formatInfo);

      return sBuilder.ToString();
    }

    // Маскировать формат года.
    private static void MaskYear(StringBuilder format) {
      format.Replace("yyyyy", "xxxxx");
      format.Replace("yyyy", "xxxx");
      format.Replace("yyy", "xxx");
      format.Replace("yy", "xx");
      format.Replace("y", "xx");
    }

    // Маскировать формат месяца.
    private static void MaskMonth(StringBuilder format, DateTimeFormatInfo formatInfo) {
      if (format.ToString().Contains("MMMM")) {
        int length1 = 0;
        foreach (string month in formatInfo.MonthNames) {
          length1 = Math.Max(length1, month.Length);
        }
        format.Replace("MMMM", CreateMask(length1));
      }
      if (format.ToString().Contains("MMM")) {
        int length2 = 0;
        foreach (string month in formatInfo.AbbreviatedMonthNames) {
          length2 = Math.Max(length2, month.Length);
        }
        format.Replace("MMM", CreateMask(length2));
      }
      format.Replace("MM", "xx");
      format.Replace("M", "xx");
    }

    // Маскировать формат дня.
    private static void MaskDay(StringBuilder format, DateTimeFormatInfo formatInfo) {
      if (format.ToString().Contains("dddd")) {
        int length1 = 0;
        foreach (string day in formatInfo.DayNames) {
          length1 = Math.Max(length1, day.Length);
        }
        format.Replace("dddd", CreateMask(length1));
      }
      if (format.ToString().Contains("ddd")) {
        int length2 = 0;
        foreach (string day in formatInfo.AbbreviatedDayNames) {
          length2 = Math.Max(length2, day.Length);
        }
        format.Replace("ddd", CreateMask(length2));
      }
      format.Replace("dd", "xx");
      format.Replace("d", "xx");
    }

    // Маскировать формат часов.
    private static void MaskHour(StringBuilder format) {
      format.Replace("HH", "xx");
      format.Replace("hh", "xx");
      format.Replace("H", "xx");
      format.Replace("h", "xx");
    }

    // Маскировать формат минут.
    private static void MaskMinute(StringBuilder format) {
      format.Replace("mm", "xx");
      format.Replace("m", "xx");
    }

    // Маскировать формат секунд.
    private static void MaskSecond(StringBuilder format) {
      format.Replace("ss", "xx");
      format.Replace("s", "xx");
    }

    // Маскировать среди форматов даты/времени сепаратор дат и времени
    private static void MaskTimeSeparators(StringBuilder format, DateTimeFormatInfo formatInfo) {
      format.Replace(":", formatInfo.TimeSeparator);
      format.Replace("/", formatInfo.DateSeparator);
    }

    // Создать маску строки формата определенной длины.
    private static string CreateMask(int maskLength) {
      return new string('x', maskLength);
    }
  }
}
