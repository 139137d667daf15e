#region Using directives
using System.Text;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata.Import
{
    /// <summary>
    /// Imports metadata from a proxy source file and an optional configuration file.
    /// </summary>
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
