using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
	/// <summary>
	/// Defines the data for a single event.
	/// </summary>
	[Serializable]
	sealed class EventHandlerItem
	{
		/// <summary>
		/// The item is immutable, so a script change replaces the whole item in its collection
		/// rather than editing it in place.
		/// </summary>
		readonly string _name;
		readonly string _script;

		/// <summary>
		/// Initializes a new instance of the <see cref="EventHandlerItem"/> class with the specified handler name.
		/// </summary>
		/// <param name="name">The event handler name.</param>
		/// <param name="script">Customized event handler script code.</param>
		/// <exception cref="ArgumentException">name is <b>null</b> or <b>Empty</b>. <b>-or-</b> script is <b>null</b>.</exception>
		public EventHandlerItem(string name, string script)
		{
			// An empty script is allowed and is what a newly added handler starts with, but null
			// is rejected, so Script is never null.
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(script, "script");

			_name = name;
			_script = script;
		}

		/// <summary>
		/// Gets the event handler name.
		/// </summary>
		/// <value>The name of the event handler.</value>
		public string Name { get { return _name; } }
		/// <summary>
		/// Gets the customized event handler code.
		/// </summary>
		/// <value>The script handler code.</value>
		public string Script { get { return _script; } }
	}
}
