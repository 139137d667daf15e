/*
 * Maps an OPCQuality value to an uppercase display name.
 */
namespace Ralvatix.Clients.OPCDAClient
{
    public static class OPCQualityHelper
    {
        public static string GetDisplayName(OPCQuality quality)
        {
            switch (quality)
            {
                case OPCQuality.Bad:
                    return "BAD";

                case OPCQuality.Uncertain:
                    return "UNCERTAIN";

                case OPCQuality.Good:
                    return "GOOD";

                // Any other value, including ones with no named member, falls back to "BAD".
                default:
                    return "BAD";
            }
        }
    }
}
