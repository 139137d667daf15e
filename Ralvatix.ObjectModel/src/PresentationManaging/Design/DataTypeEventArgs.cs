using System;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    /// <summary>
    /// Provides data for the DataTypeChanged event
    /// </summary>
    public class DataTypeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating the data-type
        /// </summary>	
        public Type DataType { get; set; }
    }
}
