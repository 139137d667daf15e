/*
 * Serializable severity levels; Verbose is the highest value, above Fatal.
 */
using System;
 using Ralvatix.TDS.Tools;

namespace Ralvatix.TDS.Tools
{
    [Serializable]
    public enum EventSerious
    {
        Informational,
        Insignificant,
        Serious,
        Fatal,
        Verbose
    }
}
