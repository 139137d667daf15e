namespace Ralvatix.Clients.WebServiceClient.Metadata.Builder
{
    #region Interfaces

    /// <summary>
    /// A <see cref="IWebMetadataBuilder"/> interface marks a sheet controller
    /// that builds the metadata of a web service client.
    /// </summary>
    public interface IWebMetadataBuilder
    {
    }
    #endregion Interfaces
}
