/*
 * Defines the contract between the host and a connector plugin. At design time an IConnector edits
 * its own settings and its tag array, and reports its system tag attributes. CreateRuntime then
 * turns it into a disposable IConnectorRuntime that is started and stopped, given a data-access
 * object through which values, timestamps, quality and errors reach the host, and a map of tags
 * keyed by name.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.ConnectorBase
{
	public interface IConnector
	{
		IServiceProvider Services { get; set; }

		bool IsDirty { get; set; }

		bool Edit();

		/// <summary>
		/// The array is passed by ref, so the editor can hand back a different array.
		/// </summary>
		bool EditTags(ref IConnectorTag[] items);

		AttributeInfo[] QuerySystemTagAttributes();

		IConnectorRuntime CreateRuntime(IConnectorDataAccess runtime, IDictionary<string, IConnectorTag> tags);
	}

	public interface IConnectorRuntime : IDisposable
	{
		void Start();

		void Stop();

		void SetValue(string tagName, string attributeName, object value);
	}

    public interface IConnectorDataAccess
    {
        void SetValue(string tagName, string attributeName, object value);

        void SetValue(string tagName, string attributeName, object value, DateTime time, int quality);

        object GetValue(string tagName, string attributeName);

        void SetError(Exception e);
    }

	public interface IConnectorTag
	{
		string QueryName();

		AttributeInfo[] QueryAttributes();
	}
}
