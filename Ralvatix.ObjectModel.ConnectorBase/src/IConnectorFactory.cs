using System;
using System.Drawing;

namespace Ralvatix.ObjectModel.ConnectorBase
{
	/// <summary>
	/// Interface IConnectorFactory defines the factory's methods of creating a connector and stores its information.
	/// </summary>
	public interface IConnectorFactory
	{
		/// <summary>
		/// Gets the unique identifier of the factory.
		/// </summary>
		Guid Id { get; }

		/// <summary>
		/// Gets wizard icon according the connector factory.
		/// </summary>
		Icon Icon { get; }

		/// <summary>
		/// Gets wizard name according the connector factory.
		/// </summary>
		string WizardName { get; }

		/// <summary>
		/// Gets wizard description according the connector factory.
		/// </summary>
		string WizardDescription { get; }

		/// <summary>
		/// Creates connector.
		/// </summary>
		IConnector CreateConnector();
	}
}
