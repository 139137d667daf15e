/*
 * Stand-in for the native Ralvatix.Tools.OSLayer.dll (no source or build of it exists here): the
 * entry points Ralvatix.Tools calls through DllImport (WinAPI/UnsafeNativeMethods.cs,
 * Utilities/SafeNativeMethods.cs). Built by gcc into bin/libRalvatix.Tools.OSLayer.so, the name
 * Mono probes for. Results are Win32 BOOLs (int); strings arrive as UTF-16 and are not read.
 */
#include <stdint.h>

typedef int BOOL;
#define FALSE 0

/*
 * Mail hand-off to the desktop mail client (MAPI on Windows). No mail client can take the message
 * on this machine, so the hand-off fails, as the real one does without a client, and the callers
 * show their dialog for sending the files by hand.
 */
BOOL SendMailHelpers_SendMail(const uint16_t *subject, const uint16_t *address,
                              const uint16_t *fullFileName, const uint16_t *body)
{
    return FALSE;
}

BOOL SendMailHelpers_SendMailEx(const uint16_t *subject, const uint16_t *address,
                                const uint16_t *fullFileName, const uint16_t *versionFileName,
                                const uint16_t *body)
{
    return FALSE;
}

/*
 * Hardware licence key check. No key exists on this machine and none is made: the check always
 * reports the key as absent, so the licence rules of ApplicationHost stay in force.
 */
BOOL SentinelSecurity_CheckKey(int keyIdCell, int keyId)
{
    return FALSE;
}

/*
 * Sets or clears the selected state of a native tree-view item. Under Mono a TreeView has no native
 * tree-view items to change, so nothing is set and FALSE reports that.
 */
BOOL TreeViewHelpers_SetItemSelect(void *windowHandle, void *itemHandle, BOOL isSelected)
{
    return FALSE;
}
