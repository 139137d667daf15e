#region Using directives
using System;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using System.Runtime.InteropServices;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata.Import
{
    /// <summary>
    /// Imports metadata from a service address through WCF metadata exchange.
    /// </summary>
    // Metadata builders are registered by this type's GUID, which Mono leaves empty without the attribute.
    [Guid("F3B1C6A2-5D0E-4C57-9B1A-2E6D7C4A8B11")]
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
