using Ralvatix.Tools;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Read-only collection of web-service items found by name or by native name.
    /// </summary>
    public interface IWebItemNativeReadOnlyCollection : INativeNamedCollection, INamedItemCollection
    {
    }
}
