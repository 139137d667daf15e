using System;
using System.ComponentModel;

namespace Ralvatix.Tools.Utilities
{
	/// <summary>
	/// Helper class, that wraps the events to another events.
	/// </summary>
	public static class EventUtilities
	{
		//FXCOP: EventUtilities.Raise
		/// <summary>
		/// Raises the specified event handler.
		/// </summary>
		/// <param name="handler">The event handler to raise.</param>
		/// <param name="sender">Sender for event.</param>
		/// <remarks>Does nothing if <paramref name="handler"/> is null reference (<value>Nothing</value> in Visual Basic).</remarks>
		public static void Raise(this EventHandler handler, object sender)
		{
			// The handler is read once into the null-conditional call, so an unsubscribe between
			// the check and the call cannot cause a null reference.
			handler?.Invoke(sender, EventArgs.Empty);
		}

		//FXCOP: EventUtilities.Raise
		/// <summary>
		/// Raises the specified event handler.
		/// </summary>
		/// <param name="handler">The event handler to raise.</param>
		/// <param name="sender">Sender for event.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <remarks>Does nothing if <paramref name="handler"/> is null reference (<value>Nothing</value> in Visual Basic).</remarks>
		public static void Raise(this PropertyChangingEventHandler handler, object sender, string propertyName)
		{
			handler?.Invoke(sender, new PropertyChangingEventArgs(propertyName));
		}

		//FXCOP: EventUtilities.RaiseCancelable
		/// <summary>
		/// Raises the specified event handler with cancelable event arguments.
		/// </summary>
		/// <param name="handler">The event handler to raise.</param>
		/// <param name="sender">Sender for event.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>
		/// <value>false</value> if an event handler cancelled the change; otherwise <value>true</value>.
		/// </returns>
		/// <remarks>Returns <value>true</value> if <paramref name="handler"/> is null reference (<value>Nothing</value> in Visual Basic).</remarks>
		public static bool RaiseCancelable(this PropertyChangingEventHandler handler, object sender, string propertyName)
		{
			if (handler == null)
			{
				return true;
			}
			else
			{
				CancelablePropertyChangingEventArgs e = new CancelablePropertyChangingEventArgs(propertyName);
				// Every subscriber sees the same args, so a later handler can clear a Cancel that
				// an earlier one set; only the final state counts.
				handler(sender, e);
				return !e.Cancel;
			}
		}

		//FXCOP: EventUtilities.Raise
		/// <summary>
		/// Raises the specified event handler.
		/// </summary>
		/// <param name="handler">The event handler to raise.</param>
		/// <param name="sender">Sender for event.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <remarks>Does nothing if <paramref name="handler"/> is null reference (<value>Nothing</value> in Visual Basic).</remarks>
		public static void Raise(this PropertyChangedEventHandler handler, object sender, string propertyName)
		{
			handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
		}
	}
}
