#region Using directives
using System.Text;
using System.Runtime.InteropServices;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata.Import
{
    /// <summary>
    /// Imports metadata from a proxy source file and an optional configuration file.
    /// </summary>
    // Metadata builders are registered by this type's GUID, which Mono leaves empty without the attribute.
    [Guid("0B7E2F94-3A61-4D8C-A5F2-6C19D3E8B722")]
    public interface IProxyFileImportSupport
    {
        /// <summary>
        /// Производит чтение прокси-кода из файла.
        /// </summary>
        void Import(string fileName, string configfileName, Encoding coder);
        /// <summary>
        /// Сохранить метаданные в исходном состоянии.
        /// </summary>
        void Reset();
    }
}
