/*
 * Normalizes boxed numeric values for a VarEnum type. Singles are rounded to 7 fractional digits,
 * and doubles and decimals to 15. UInt16 values are widened to Int32, and UInt32 values to Int32
 * or Int64. For VT_R4, VT_R8, VT_UI2 and VT_UI4, a value whose runtime type does not match, or any
 * value under VT_EMPTY, falls back to rules chosen by its runtime type. All other VarEnum values
 * pass through unchanged. A null value matches no type check and is returned as null.
 */
namespace Ralvatix.TDS.Tools.Points
{
  using System;
  using System.Runtime.InteropServices;

  using Ralvatix.Tools.Utilities;

  internal class DataTypeHelper
  {
    /// <summary>
    /// Возвращает значение для значения по заданному типу данных
    /// </summary>
    /// <param name="value">Исхордный объект</param>
    /// <param name="type">Тип, которому должен соответствовать возвращаемый объект</param>
    public static object Format(object value, VarEnum type)
    {
      switch (type)
      {
        case VarEnum.VT_EMPTY:
          return FormatUnknownType(value);
        case VarEnum.VT_R4:
          {
            // The float goes through double. For example, 0.1f becomes 0.10000000149011612, which
            // rounds to 0.1 and then converts back to a float.
            if (value is System.Single)
              return Convert.ToSingle(Math.Round(Convert.ToDouble(value), 7));
            else
              return FormatUnknownType(value);
          }
        case VarEnum.VT_R8:
          {
            // Rounding is to 15 fractional digits, the maximum Math.Round accepts for double.
            if (value is System.Double)
              return Convert.ToDouble(Math.Round((Double)value, 15));
            else if (value is System.Decimal)
              return Convert.ToDecimal(Math.Round((Decimal)value, 15));
            else
              return FormatUnknownType(value);
          }
        case VarEnum.VT_UI2:
          {
            // Every UInt16 fits in Int32.
            if (value is System.UInt16)
              return Convert.ToInt32((UInt16)value);
            else
              return FormatUnknownType(value);
          }
        case VarEnum.VT_UI4:
          {
            // Values up to Int32.MaxValue become Int32, so 5u gives 5. Larger values become Int64,
            // so 3000000000u gives the Int64 3000000000.
            if (value is System.UInt32)
              return (UInt32)value <= Int32.MaxValue ? (object)Convert.ToInt32((UInt32)value) : Convert.ToInt64((UInt32)value);
            else
              return FormatUnknownType(value);
          }
        // Includes VT_I4, VT_BSTR and the rest; the value is returned as is even when its runtime
        // type differs.
        default:
          return value;
      }
    }

    /// <summary>
    /// Applies the same rounding and widening rules, chosen by the runtime type instead of the
    /// declared one.
    /// </summary>
    static private object FormatUnknownType(object value)
    {
      if (value is System.Single)
        return Convert.ToSingle(Math.Round(Convert.ToDouble(value), 7));

      if (value is System.Double)
        return Convert.ToDouble(Math.Round((Double)value, 15));
      else if (value is System.Decimal)
        return Convert.ToDecimal(Math.Round((Decimal)value, 15));
      else if (value is System.UInt16)
        return Convert.ToInt32((UInt16)value);
      else if (value is System.UInt32)
        return (UInt32)value <= Int32.MaxValue ? (object)Convert.ToInt32((UInt32)value) : Convert.ToInt64((UInt32)value);
      else
        return value;
    }
  }
}
