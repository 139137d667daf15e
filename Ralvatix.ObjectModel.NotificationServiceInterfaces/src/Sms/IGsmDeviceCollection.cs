namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    using System;

    using Ralvatix.Tools;
    using Ralvatix.Tools.Collections;

    /// <summary>
    /// Represents a collection of GSM device settings.
    /// </summary>
    public interface IGsmDeviceCollection : IDirtyList<IGsmDevice>, INamedItemCollection
    {
        /// <summary>
        /// Возвращает или задает провайдер внешних сервисов.
        /// </summary>
        IServiceProvider ExternalServices { get; set; }

        /// <summary>
        /// Возвращает или задает имя настроек созданных по умолчанию.
        /// </summary>
        string DefaultItem { get; set; }

        /// <summary>
        /// Возвращает параметры создания записи по умолчанию.
        /// </summary>
        IGsmDevice DefaultSettings { get; }
    }
}
