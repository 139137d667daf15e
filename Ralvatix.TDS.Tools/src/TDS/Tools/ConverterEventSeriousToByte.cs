/*
 * Converts an array of EventSerious values to an int bit mask with one bit per level,
 * Informational at bit 0 up to Verbose at bit 4, and converts a mask back to a set.
 */
using System.Collections.Generic;

namespace Ralvatix.TDS.Tools
{
    public static class ConverterEventSeriousToByte
    {
        public static int GetMaskOnArrayOfSeriousEvent(EventSerious[] eventSeriouses)
        {
            int mask = 0;
            // Values without a case, such as All, add nothing, and repeats set the same bit again;
            // for example Informational and Fatal give 1 | 8 = 9, and an empty array gives 0.
            foreach(var val in eventSeriouses)
                switch(val)
                {
                    case EventSerious.Informational:
                        mask |= (1 << 0);
                        break;
                    case EventSerious.Insignificant:
                        mask |= (1 << 1);
                        break;
                    case EventSerious.Serious:
                        mask |= (1 << 2);
                        break;
                    case EventSerious.Fatal:
                        mask |= (1 << 3);
                        break;
                    case EventSerious.Verbose:
                        mask |= (1 << 4);
                        break;
                }
            return mask;
        }

        /// <summary>
        /// Получает тэги событий, кроме типа EventSerious.All
        /// </summary>
        /// <param name="mask">Битовая маска</param>
        /// <returns>Перечисляемый тип</returns>
        public static HashSet<EventSerious> GetArrayOfSeriousEvent(int mask)
        {
            // Bits above bit 4 are ignored; mask 9 yields {Informational, Fatal}, and mask 0
            // yields an empty set.
            HashSet<EventSerious> events = new HashSet<EventSerious>();
            if( ( mask & (1 << 0) ) != 0)
            {
                events.Add(EventSerious.Informational);
            }
            if( ( mask & (1 << 1) ) != 0)
            {
                events.Add(EventSerious.Insignificant);
            }
            if( ( mask & (1 << 2) ) != 0)
            {
                events.Add(EventSerious.Serious);
            }
            if( ( mask & (1 << 3) ) != 0)
            {
                events.Add(EventSerious.Fatal);
            }
            if( ( mask & (1 << 4) ) != 0)
            {
                events.Add(EventSerious.Verbose);
            }
            return events;
        }
    }
}
