using System;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Data of an edit of a parameter value: the new value.
    /// </summary>
    public class ParameterValueEventArgs : EventArgs
    {
        public ParameterValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
