namespace Ralvatix.Tools.Scripting.BoundValueBasedScripting {

	using System;
	using System.Runtime.Serialization;
	using Ralvatix.Tools;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// Implementation of <see cref="IScriptAssembly"/>, where all
	/// <see cref="ScriptModule">script modules</see> are expected to be <see cref="BoundValueBasedScriptModule">
	/// bound-value-based script modules</see>.
	/// </summary>
	[Serializable()]
	public class BoundValueBasedScriptAssembly : StandartScriptAssembly {
		/// <summary>
		/// Initializes a new instance of the <see cref="BoundValueBasedScriptAssembly"/> class.
		/// </summary>
		public BoundValueBasedScriptAssembly()
			: base() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BoundValueBasedScriptAssembly"/> class
		/// with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object
		/// data.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that contains contextual information
		/// about the source or destination.</param>
		protected BoundValueBasedScriptAssembly(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="BoundValueBasedScriptAssembly"/> class
		/// with custom serialized data.
		/// </summary>
		/// <param name="deserializer"><see cref="CustomDeserializer"/> that provides the serialized
		/// data and handles deserialization of referenced objects.</param>
		protected BoundValueBasedScriptAssembly(ICustomDeserializer deserializer)
			: base(deserializer) {
		}

		/// <summary>
		/// Loads a new bound-value-based scripting assembly from the given <see cref="ICustomDeserializer"/>.
		/// </summary>
		/// <param name="deserializer">Deserializer that provides the data to deserialize and that handles
		/// deserialization of referenced objects.</param>
		/// <returns>The deserialized object.</returns>
		new public static object Load(ICustomDeserializer deserializer) {
			Constraints.CheckNotNull(deserializer, "deserializer");
			// Builds this subclass rather than calling the base Load, because the static Load is
			// hidden with new, not overridden; a call made through the base type name still yields
			// the base type.
			BoundValueBasedScriptAssembly bvbsa = new BoundValueBasedScriptAssembly(deserializer);
			// Runs the post-deserialization step before returning, so the caller only receives the
			// instance after that step has completed.
			bvbsa.OnDeserialization(null); // invoke form deserialization callback methods
			return bvbsa;
		}
		/// <summary>
		/// Adds a script module.
		/// </summary>
		/// <param name="scriptModule">Script module to add.</param>
		/// <exception cref="ArgumentNullException">Argument scriptModule is null.</exception>
		/// <exception cref="ArgumentException">A script module with the same name already exists in this
		/// scripting assembly.
		/// </exception>
		public override void AddModule(ScriptModule scriptModule) {
			Constraints.CheckNotNull(scriptModule, "scriptModule");

			// Checks the runtime type, so subclasses of BoundValueBasedScriptModule are accepted
			// as well.
			Type scriptModuleType = scriptModule.GetType();
			// The check runs before anything is stored, so a module of another kind never enters
			// the collection.
			Constraints.CheckInheritance(scriptModuleType, "scriptModule", typeof(BoundValueBasedScriptModule));

			// Duplicate names are left to the base implementation.
			base.AddModule(scriptModule);
		}
	}
}
