using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
  /// <summary>
  /// Comparer for AttributeValue objects.
  /// </summary>
  public class AttributeValueComparer : IComparer<AttributeValue>
  {

    /// <summary>
    /// Initializes a new instance 
    /// of the AttributeValueComparer class.
    /// </summary>
    public AttributeValueComparer()
    {
      SortField = SortFieldEnum.TimeStamp;
      Order = SortOrder.None;
    }

    /// <summary>
    /// Compare two AttributeValue objects.
    /// </summary>
    /// <param name="attributeValueX">AttributeValue object.</param>
    /// <param name="attributeValueY">AttributeValue object.</param>
    /// <returns>Between -1 and 1.</returns>
    public int Compare(AttributeValue attributeValueX, AttributeValue attributeValueY)
    {

      int result = 0;
      if (SortField == SortFieldEnum.TimeStamp)
      {
        result = CompareTwoObjects(
          attributeValueX.TimeStamp, attributeValueY.TimeStamp);
      }
      else if (SortField == SortFieldEnum.Value)
      {
        result = CompareTwoObjects(
          attributeValueX.AsObject, attributeValueY.AsObject);
      }
      else if (SortField == SortFieldEnum.Quality)
      {
        result = CompareTwoObjects(
          attributeValueX.Quality, attributeValueY.Quality);
      }

      if (Order == SortOrder.Ascending)
      {
        return result;
      }
      else if (Order == SortOrder.Descending)
      {
        // Negating the result reverses order; results from the comparisons here are never
        // int.MinValue, so negation cannot overflow.
        return -result;
      }
      else//!! SortOrder.None
      {
        // With SortOrder.None every pair compares equal, so the default comparer leaves ordering
        // to the sort algorithm.
        return 0;
      }
    }

    /// <summary>
    /// Compares two objects.
    /// </summary>
    /// <param name="x">Object of some type.</param>
    /// <param name="y">Object of some type.</param>
    /// <returns>Between -1 and 1.</returns>
    private static int CompareTwoObjects(object x, object y)
    {
      int result = 0;
      
      // Dispatch is on the runtime type of x only; y is cast to the same type, so mixed types in
      // one column throw InvalidCastException.
      if (x.GetType() == typeof(string))
      {
        result = Comparer.Default.Compare(x, y);
      }
      else if (x.GetType() == typeof(double))
      {
        double doubleX = (double)x;
        double doubleY = (double)y;
        result = doubleX.CompareTo(doubleY);
      }
      else if (x.GetType() == typeof(int))
      {
        int intX = (int)x;
        int intY = (int)y;
        result = intX.CompareTo(intY);
      }
      else if (x.GetType() == typeof(DateTime))
      {
        DateTime timeX = (DateTime)x;
        DateTime timeY = (DateTime)y;
        result = timeX.CompareTo(timeY);
      }

      // Types other than string, double, int and DateTime compare as equal, giving 0.
      return result;

    }

    /// <summary>
    /// Gets and sets sorting field.
    /// </summary>
    public SortFieldEnum SortField { get; set; }
    /// <summary>
    /// Gets and sets sorting order: ascending or descending.
    /// </summary>
    public SortOrder Order { get; set; }

    /// <summary>
    /// Enumeration of sorting fields.
    /// </summary>
    public enum SortFieldEnum
    {
      /// <summary>
      /// Time stamp value.
      /// </summary>
      TimeStamp = 0,
      /// <summary>
      /// Atrribute value.
      /// </summary>
      Value = 1,
      /// <summary>
      /// Atrribute quality.
      /// </summary>
      Quality = 2
    }
  }
}
