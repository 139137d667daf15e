#region Using directives
using System;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Behaviors;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata.Import
{
    /// <summary>
    /// Imports metadata from a service address through WCF metadata exchange.
    /// </summary>
    public interface IUriImportSupport
    {
        /// <summary>
        /// Производит чтение метаданных из сервисного Uri,
        /// используя обменом метаданными WCF.
        /// </summary>
        void Import(string uriAbsoluteAddress, MetadataModeUri mode, bool isAsync, IClientBinding svcBinding, IClientBehavior svcBehavior);
        /// <summary>
        /// Сохранить метаданные в исходном состоянии.
        /// </summary>
        void Reset();
    }
}
