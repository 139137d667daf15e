/*
 * Declares a helper class with a generic internal static method taking a property's name, display
 * name, old and new values and a setter, plus two parameterless callback delegate types.
 */
namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Undo
{
    using System;
    using Ralvatix.Tools;

    public class UndoHelper
	{
        internal static void SetUndoHoldProperty<T>(
            string propertyName,
            string propertyDisplayName,
            T oldValue,
            T newValue,
            Action<T> setProperty)
        {
            
        }

        public delegate void OnPrimitiveChangedCallback();

        public delegate void OnPrimitiveChangingCallback();
	}
}
