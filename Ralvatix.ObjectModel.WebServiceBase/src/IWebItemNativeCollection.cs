using Ralvatix.Tools;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Editable collection of web-service items found by name or by native name.
    /// </summary>
    public interface IWebItemNativeCollection<TItem> : INativeNamedCollection, INamedItemCollection
    {
    }
}
