/*
 * Object provider that also exposes a flag for hiding conditions.
 */
namespace Ralvatix.Tools
{
    public interface IStatusConditions : IObjectProvider
    {
        bool isHideConditions { get;}
    }
}
