/*
 * Password protection for a project: locking and unlocking with a password, a separate lock keyed
 * by a copy number, a temporary unlock that can be reverted, exposed password hashes, and an event
 * when the protected state changes.
 */
namespace Ralvatix.Tools
{
    public interface IProtectionService
    {
        event System.ComponentModel.PropertyChangedEventHandler IsProtectedChanged;
        bool IsProtected { get; }
        bool IsTemporaryUnlocked { get; }
        bool IsBrowsingProtect { get; }
        string PasswordHash { get; }
        string CopyPasswordHash { get; }
        string ProjectNumber { get; }
        bool Lock(string oldPassword, string newPassword, bool isBrowsingProtect);
        bool Unlock(string password);
        bool LockCopy(string number, string newPassword);
        bool UnlockCopy(string number, string password);
        void RevertUnlock();
    }
}
