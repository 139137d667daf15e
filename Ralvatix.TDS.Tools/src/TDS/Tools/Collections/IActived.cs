/*
 * Contract for objects that carry an active flag callers can both read and set.
 */
namespace Ralvatix.TDS.Tools.Collections
{
    public interface IActived
    {
        bool IsActive { get; set; }
    }
}
