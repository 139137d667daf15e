using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Binding
{
	/// <summary>
	/// Missing from the first commit: the binding (made by <see cref="OpenedPresentationBinderFactory"/>)
	/// of a boolean argument to "this presentation is open": its value is an
	/// <see cref="OpenedPresentationBoundValue"/> of the presentation the locator finds.
	/// </summary>
	[Serializable]
	internal sealed class OpenedPresentationBinder : ObjectBinder
	{
		private const int Version = 1;

		public OpenedPresentationBinder(Locator locator, ExchangeStrategy exchangeStrategy)
			: base(locator, exchangeStrategy)
		{
		}

		private OpenedPresentationBinder(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		private OpenedPresentationBinder(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
		}

		public static object Load(ICustomDeserializer deserializer)
		{
			return new OpenedPresentationBinder(deserializer);
		}

		public override BoundValue ConnectToBindManager(object context)
		{
			return new OpenedPresentationBoundValue(this, Locator.Find(context) as IPresentation);
		}

		public override void DisconnectFromBindManager(object context)
		{
		}
	}
}
