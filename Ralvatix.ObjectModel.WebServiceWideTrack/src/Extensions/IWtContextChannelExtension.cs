using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Extensions
{
	/// <summary>
	/// Extension of a WideTrack channel that sees each request before it is sent and each reply
	/// after it is read.
	/// </summary>
	public interface IWtContextChannelExtension : IExtension<IContextChannel>
	{
		/// <summary>
		/// The extension's settings as text.
		/// </summary>
		String Info { get; }

		void BeforeSend(Message request);

		void AfterReceive(Message reply);
	}
}
