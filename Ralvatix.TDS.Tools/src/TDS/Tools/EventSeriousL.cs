/*
 * Maps each of the four EventSerious values to its display text from the string resources. Any
 * other value gives an empty string.
 */
namespace Ralvatix.TDS.Tools
{
    public class EventSeriousL
    {
        public static string ToString(EventSerious serious)
        {
            switch (serious)
            {
                case EventSerious.Informational :
                    return Resources.Strings.EventSeriousInformational;
                case EventSerious.Insignificant :
                    return Resources.Strings.EventSeriousInsignificant;
                case EventSerious.Serious :
                    return Resources.Strings.EventSeriousSerious;
                case EventSerious.Fatal :
                    return Resources.Strings.EventSeriousFatal;
                // Values outside the four named cases, such as an integer cast to EventSerious,
                // end up here.
                default :
                    return string.Empty;

            }
        }
    }
}
