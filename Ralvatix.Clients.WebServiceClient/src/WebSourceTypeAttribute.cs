using System;

namespace Ralvatix.Clients.WebServiceClient
{
  /// <summary>
  /// The web source custom attribute to mark specified service provider class with service provider type
  /// </summary>
  /// <remarks>
  /// <example>
  /// This attribute can be used with the following elements:
  /// <ul>
  /// <li>Class</li>
  /// <li>Field</li>
  /// <li>Property</li>
  /// </ul>
  /// </example>
  /// </remarks>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
  public class WebSourceTypeAttribute : Attribute
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="WebSourceTypeAttribute"/> class.
    /// </summary>
    /// <param name="name">Web service provider type.</param>
    public WebSourceTypeAttribute(Type name)
    {
      // Stored as given; null is not rejected.
      SysType = name;
    }

    /// <summary>
    /// Returns a string representation of the current web source type.
    /// </summary>
    /// <returns>
    /// A string representation of the current web source type.
    /// </returns>
    public override string ToString()
    {
      // Returns the simple name without namespace, e.g. "String" for System.String. Throws if the
      // type is null.
      return SysType.Name;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Web source type of service provider
    /// </summary>
    public Type SysType { get; private set; }

    #endregion
  }

}
