using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Represents the delegate for calling critical features
    /// in the application UI thread.
    /// </summary>
    public delegate void SimpleAction();

    /// <summary>
    /// Represents method able of loading a provided serialized object.
    /// </summary>
    /// <param name="deserializer">Deserializer to use for loading.</param>
    /// <returns>A loaded object.</returns>
    public delegate object LoadObjectCallback(ICustomDeserializer deserializer);
}
