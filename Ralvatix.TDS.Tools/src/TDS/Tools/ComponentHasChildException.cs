/*
 * Serializable exception carrying an optional message, with no added fields or behaviour.
 */
using System;

namespace Ralvatix.TDS.Tools
{
    [Serializable]
    public class ComponentHasChildException : Exception
    {
        public ComponentHasChildException() : base()
        {
        }

        public ComponentHasChildException(string sMsg) : base(sMsg)
        {
        }
    }
}
