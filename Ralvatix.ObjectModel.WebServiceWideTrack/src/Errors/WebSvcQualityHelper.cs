/*
 * Turns WebSvcQuality values into display names via TypeUtilities. GetName casts a raw int to
 * WebSvcQuality first, so the cast accepts any int.
 */
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Errors
{
    public static class WebSvcQualityHelper
    {
        public static string GetDisplayName(WebSvcQuality quality)
        {
            return TypeUtilities.GetEnumValueDisplayName(quality, typeof (WebSvcQuality));
        }

        public static string GetName(int quality)
        {
            return GetDisplayName((WebSvcQuality)quality);
        }
    }
}
