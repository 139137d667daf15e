using System;
using System.Runtime.Serialization;
using System.Text;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector.Scripting
{
	/// <summary>
	/// Defines a <see cref="WebServiceTagDescriptor"/> script module.
	/// </summary>
	[Serializable]
	internal sealed class WebServiceTagScriptModule : BoundValueBasedScriptModule
	{
		#region WebServiceTagScriptModule(ArgumentEngine argumentEngine)
		/// <summary>
		/// Creates a new instance of the WebServiceTagScriptModule class.
		/// </summary>
		/// <param name="argumentEngine">An argument engine instance for control module arguments and bound values.</param>
		public WebServiceTagScriptModule(ArgumentEngine argumentEngine)
			: base(argumentEngine)
		{
			// This import lets the generated start code refer to WebServiceOperationExecuteHelper
			// without qualification.
			AddImport("Ralvatix.ObjectModel.WebServiceConnector");
		}
		#endregion

		#region Deserialization logic
		#region WebServiceTagScriptModule(Serializationinfo, StreamingContext context)
		// Constructor for deserialization.
		public WebServiceTagScriptModule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion

		#region WebServiceTagScriptModule(ICustomDeserializer deserializer)
		// Constructor for deserialization.
		public WebServiceTagScriptModule(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The version follows the base module's data, matching Serialize.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, VERSION);
		}
		#endregion

		#region Load(ICustomDeserializer deserializer)
		/// <summary>
		/// Creates an object and sets its state.
		/// </summary>
		/// <param name="deserializer">Object that implementes the deserialization.</param>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new WebServiceTagScriptModule(deserializer);
		}
		#endregion

		#region OnDeserialization(object sender)
		/// <summary>
		/// Invokes after deserialization of the object.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			// Restoring state through the base marks the module dirty, so the flag is cleared
			// afterwards to treat loaded code as unchanged.
			IsDirty = false;
		}
		#endregion
		#endregion

		#region Serialization
		#region Serialize(ICustomSerializer serializer)
		/// <summary>
		/// Serializes the object.
		/// </summary>
		/// <param name="serializer">The serializer that will be used for serialization.</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(VERSION);
			// Saving the module counts as a clean state for IsDirty on the owning tag.
			IsDirty = false;
		}
		#endregion
		#endregion

		#region Overrides
		#region QueryScriptCodeBegin()
		/// <summary>
		/// Requests by <see cref="Ralvatix.Tools.Scripting.ScriptModule"/> the initial script which is called before user code.
		/// </summary>
		/// <returns>The first <see cref="Ralvatix.Tools.Scripting.Script"/> which is called before user code.</returns>
		protected override string QueryScriptCodeBegin()
		{
			var scriptCodeBegin = new StringBuilder();
			// This line is prepended to every user script, so the operation executes before any
			// user code runs, using Client as the owning tag.
			scriptCodeBegin.AppendLine("WebServiceOperationExecuteHelper.ExecuteOperation(Client);");
			return scriptCodeBegin.ToString();
		}
		#endregion
		#endregion

		private const int VERSION = 1;
	}
}
