/*
 * Declares one contract method, BeforeInit, that returns a boolean result.
 */
namespace Ralvatix.Tools.HostFramework
{
    public interface IVerifyApplication
    {
        bool BeforeInit();
    }
}
