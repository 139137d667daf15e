/*
 * Exposes the registered notification services and, through IServiceProvider, a GetService lookup.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
    public interface INotificationManager : IServiceProvider
    {
        INotificationServicesCollection NotificationServices { get; }
    }
}
