using System;

namespace Ralvatix.Clients.WebServiceClient
{
  /// <summary>
  /// The web source custom attribute to mark specified class, method etc. with service provider names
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
  public class WebSourceNameAttribute : Attribute
  {
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="WebSourceNameAttribute"/> class.
    /// </summary>
    /// <param name="name">Web service provider name.</param>
    public WebSourceNameAttribute(string name)
    {
      // Stored as given; null is not rejected.
      SysName = name;
    }
    /// <summary>
    /// Returns a string representation of the current web source name.
    /// </summary>
    /// <returns>
    /// A string representation of the current web source name.
    /// </returns>
    public override string ToString()
    {
      // Returns null when the attribute was built with a null name.
      return SysName;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Web source name of service provider
    /// </summary>
    public string SysName { get; private set; }

    #endregion
  }

}
