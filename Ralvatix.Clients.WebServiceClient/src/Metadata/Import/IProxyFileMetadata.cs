#region Using directives
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata.Import
{
    /// <summary>
    /// Settings for importing from a proxy file.
    /// </summary>
    public interface IProxyFileMetadata
    {
        /// <summary>
        /// Файл исходного кода Visual C#.
        /// </summary>
        string FileName { get; set; }
        /// <summary>
        /// Файл конфигурации.
        /// </summary>
        string ConfigFileName { get; set; }
        /// <summary>
        /// Кодовая страница.
        /// </summary>
        int CodePage { get; set; }

    }
}
