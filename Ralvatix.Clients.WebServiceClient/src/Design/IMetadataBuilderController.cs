namespace Ralvatix.Clients.WebServiceClient.Design
{
    #region Interfaces

    /// <summary>
    /// A <see cref="IMetadataBuilderController"/> interface marks the controller
    /// that a <see cref="WebMetadataBuilderControl"/> is built for.
    /// </summary>
    public interface IMetadataBuilderController
    {
    }
    #endregion Interfaces
}
