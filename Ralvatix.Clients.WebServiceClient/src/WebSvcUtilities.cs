using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.WebServiceClient
{
  #region Utility classes

  /// <summary>
  /// Utilities class for service client implementations
  /// </summary>
  public static class WebSvcUtilities
  {
    #region Uri

    /// <summary>
    /// Validates the text represents Uri data
    /// </summary>
    /// <param name="text">Text data to validate</param>
    /// <returns><b>true</b> if input text data is valid Uri.</returns>
    /// <remarks>
    /// Even if input data is not Uri (i.e. UNC) return FALSE as result.
    /// </remarks>
    public static bool ValidateUriString(string text)
    {
      // Null or empty text is reported as invalid without trying to parse it.
      bool result = false;
      if (!string.IsNullOrEmpty(text))
      {
        try
        {
          // Any parse exception is swallowed and reported as false. Text without a scheme gets
          // http by default, so "plant01" is accepted.
          UriBuilder builder = new UriBuilder(text);
          result = true;
        }
        catch
        {
        }
      }
      return result;
    }

    /// <summary>
    /// Convert non-uri string text to uri string text
    /// </summary>
    /// <param name="text">Text data to validate</param>
    /// <returns>When input data is valid Uri string return it back, or valid Uri string that builds on input otherwize.</returns>
    /// <remarks>
    /// An important difference from the Uri class is that the UriBuilder for
    /// a fragment is always appended to the end of the URI.
    /// </remarks>
    public static string ConvertToUriString(string text)
    {
      // Null and empty input are returned unchanged.
      if (string.IsNullOrEmpty(text))
        return text;

      string uriData = text;
      try
      {
        UriBuilder builder = new UriBuilder(uriData);
        uriData = builder.Uri.AbsoluteUri;
      }
      catch
      {
      }
      // Text that cannot be parsed is returned exactly as given.
      return uriData;
    }

    #endregion
  }

  #endregion
}
