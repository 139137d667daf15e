/*
 * Named web service with a Guid id and dirty-state tracking.
 */
using System;

using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices
{
	/// <summary>
	/// Интерфейс веб-сервиса
	/// </summary>
	public interface IWebService : INamed, IDirtyState
	{
    Guid Id
    {
      get;
    }
	}
}
