namespace Ralvatix.TDS.Tools
{
    /// <summary>
    /// Localised display names for event severities.
    /// </summary>
    public class EventSeriousL
    {
        public static string ToString(EventSerious serious)
        {
            switch (serious)
            {
                case EventSerious.Informational :
                    return Properties.Resources.EventSeriousInformational;
                case EventSerious.Insignificant :
                    return Properties.Resources.EventSeriousInsignificant;
                case EventSerious.Serious :
                    return Properties.Resources.EventSeriousSerious;
                case EventSerious.Fatal :
                    return Properties.Resources.EventSeriousFatal;
                // Values not listed give an empty string rather than throwing.
                default :
                    return string.Empty;

            }
        }
    }
}
