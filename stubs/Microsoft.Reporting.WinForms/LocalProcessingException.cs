using System;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>An error of the local report processing.</summary>
    [Serializable]
    public sealed class LocalProcessingException : Exception
    {
        public LocalProcessingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
