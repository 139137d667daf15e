/*
 * Exception for input-field range errors that adds no data of its own. It offers the usual
 * parameterless, message and inner-exception constructors, plus the protected serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
    public class InputFieldRangeException : Exception
    {
        public InputFieldRangeException()
        {
        }

        public InputFieldRangeException(string message) : base(message)
        {
        }

        public InputFieldRangeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InputFieldRangeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
