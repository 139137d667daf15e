using System;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    /// <summary>
    /// Parameter's value event argument. Designed to be used with any event that returns a package of related parameter's data.
    /// </summary>
    public class AvailableValueEventArgs: EventArgs
    {
        /// <summary>
        /// Gets or sets available value object.
        /// </summary>
        /// <value><see langword="object"/> containing an availble value for a specific data type.</value>
        public object AvailableValue { get; set; }

        /// <summary>
        /// Gets or sets the property's <see cref="Type"/>.
        /// </summary>
        /// <value>Parameter's <see cref="Type"/> object.</value>
        public Type DataType { get; set; }
    }
}
