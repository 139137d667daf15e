/*
 * Reports a tag source's own tag count and its licensing flags.
 */
namespace Ralvatix.Tools.Security
{
    public interface ITagSourceLicense
    {
        int GetOwnTagsCount();

        bool IsAdditionalModule { get; }
        bool IsLicenced { get; }
    }
}
