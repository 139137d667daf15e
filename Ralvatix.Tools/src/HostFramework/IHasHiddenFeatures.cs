/*
 * Declares one contract method, InitializeHiddenFearures, with no arguments.
 */
namespace Ralvatix.Tools.HostFramework
{
    public interface IHasHiddenFeatures
    {
        void InitializeHiddenFearures();
    }
}
