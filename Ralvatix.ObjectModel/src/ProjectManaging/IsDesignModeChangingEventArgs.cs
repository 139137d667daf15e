/*
 * Property-change event data that also carries the new design-mode flag, exposed as IsDesingMode.
 */
using System.ComponentModel;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	public class IsDesignModeChangingEventArgs : PropertyChangedEventArgs
	{
		public IsDesignModeChangingEventArgs(bool isDesingMode, string propertyName)
			: base(propertyName)
		{
			this.IsDesingMode = isDesingMode;
		}
		public bool IsDesingMode { get; private set; }
	}
}
