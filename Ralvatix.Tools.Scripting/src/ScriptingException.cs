namespace Ralvatix.Tools.Scripting {

	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Thrown to indicate that an error occurred in the scripting subsystem.
	/// </summary>
	[Serializable()]
	public class ScriptingException : Exception {
		public ScriptingException()
			: base() {
		}

		public ScriptingException(string message)
			: base(message) {
		}

		public ScriptingException(string message, Exception innerException)
			: base(message, innerException) {
		}

		protected ScriptingException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
	}
}
