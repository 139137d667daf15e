using System;
using Microsoft.Win32;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// The sign of existence of data source field trend support.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrendSupportAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrendSupportAttribute"/> class.
        /// </summary>
        public TrendSupportAttribute()
        { }
    }
}
