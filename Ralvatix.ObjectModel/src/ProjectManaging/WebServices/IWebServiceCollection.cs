/*
 * Named, reorderable collection of web services with dirty tracking; the indexer looks up a
 * service by its Guid.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices
{
	/// <summary>
	/// Интерфейс коллекции веб-сервисов
	/// </summary>
	public interface IWebServiceCollection : INamedItemCollection, IReorderingCollection, IDirtyState
	{
		WebService this[ Guid id ]
		{
			get;
		}
	}
}
