/*
 * Contracts for recording a named property change together with its old value, as a transaction
 * that can be committed and disposed.
 */
using System;

namespace Ralvatix.ObjectModel.ConnectorBase
{
	public interface ITransactionService
	{
		bool IsEnabled { get; }

		ITransaction Create<PropertyType>(string name, object target, string propertyName, PropertyType oldValue);
	}

	public interface ITransaction : IDisposable
	{
		void Commit();
	}
}
