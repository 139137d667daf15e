using System.ServiceModel.Channels;
using System.Windows.Forms;
using Ralvatix.Clients.WebServiceClient.Resources;

namespace Ralvatix.Clients.WebServiceClient.Design
{
    #region Interfaces

#pragma warning disable 1591

    /// <summary>
    /// A <see cref="IProxyFileBuilderController"/> interface represents
    /// the base logic of a controller that builds a client
    /// from a proxy file.
    /// </summary>
    public interface IProxyFileBuilderController
    {
        void OnDataProxyFileReset();

        void OnDataProxyFileSheetChanged();

        /// <summary>
        /// Mirrors IUriBuilderController, with a file path check in place of the address check and
        /// GenerateByProxyFile in place of GenerateByUri.
        /// </summary>
        bool ValidateFilePath(string path);

        bool GenerateByProxyFile();
    }
    #endregion Interfaces
}
