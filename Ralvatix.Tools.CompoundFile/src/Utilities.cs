/*
 * Translates the library's Storage access modes into native STGM flags and turns failing
 * structured storage result codes into .NET exceptions. The two ThrowExceptionForError overloads
 * map known codes to FileNotFoundException, IOException or SecurityException with a localized
 * message, and keep the original code in an inner COMException. Codes they do not recognise go to
 * Marshal.ThrowExceptionForHR.
 */
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace Ralvatix.Tools.CompoundFile;

internal static class Utilities
{
    /// <summary>
    /// None and Read both give READ, Write gives WRITE, and any other value gives READWRITE. No
    /// sharing bits are added, so callers must OR those in themselves.
    /// </summary>
    public static NativeConstants.STGM GetCOMAccessMode(Storage.AccessMode mode)
    {
        if (mode == Storage.AccessMode.Read || mode == Storage.AccessMode.None)
        {
            return NativeConstants.STGM.READ;
        }
        if (mode == Storage.AccessMode.Write)
        {
            return NativeConstants.STGM.WRITE;
        }
        return NativeConstants.STGM.READWRITE;
    }

    /// <summary>
    /// Formats name into the messages for not-found, already-exists, invalid-name, access and
    /// sharing failures. Unmatched codes reach Marshal.ThrowExceptionForHR, which throws for
    /// negative values but returns for S_OK or S_FALSE, so this method can return without throwing.
    /// </summary>
    public static void ThrowExceptionForError(uint result, string? name)
    {
        // A missing element and a missing path both surface as FileNotFoundException.
        if (result == NativeConstants.STG_E_FILENOTFOUND || result == NativeConstants.STG_E_PATHNOTFOUND)
        {
            // (int)result wraps the code to a negative number, for example 0x80030002 becomes
            // -2147287038, so the inner COMException's ErrorCode matches the native HRESULT.
            throw new FileNotFoundException(
                string.Format(CultureInfo.InvariantCulture, Resources.Strings.Storage_not_found, name),
                new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_FILEALREADYEXISTS)
        {
            throw new IOException(
                string.Format(CultureInfo.InvariantCulture, Resources.Strings.Storage_already_exists, name),
                new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_INVALIDNAME)
        {
            throw new IOException(
                string.Format(CultureInfo.InvariantCulture, Resources.Strings.Storage_invalid_name, name),
                new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_ACCESSDENIED)
        {
            // Access denial is raised as SecurityException, not IOException, so a caller that only
            // catches IOException will not see it.
            throw new SecurityException(
                string.Format(CultureInfo.InvariantCulture, Resources.Strings.Storage_access_denied, name),
                new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_SHAREVIOLATION || result == NativeConstants.STG_E_LOCKVIOLATION)
        {
            throw new IOException(
                string.Format(CultureInfo.InvariantCulture, Resources.Strings.Storage_shared_violation, name),
                new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_MEDIUMFULL)
        {
            // Disk-full, cannot-save and write-fault messages do not include the name.
            throw new IOException(Resources.Strings.Disk_full, new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_CANTSAVE)
        {
            throw new IOException(Resources.Strings.Cannot_save, new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_WRITEFAULT)
        {
            throw new IOException(Resources.Strings.Write_fault, new COMException(string.Empty, (int)result));
        }
        // We must (generally) call the CLR native exception interpreter if we encounter
        // an unusual error code.
        Marshal.ThrowExceptionForHR((int)result);
    }

    /// <summary>
    /// Used where no element name is at hand. It has no mapping for not-found, already-exists or
    /// invalid-name codes, so those fall through to Marshal.ThrowExceptionForHR and get the
    /// runtime's generic exception for the code.
    /// </summary>
    public static void ThrowExceptionForError(uint result)
    {
        if (result == NativeConstants.STG_E_ACCESSDENIED)
        {
            throw new SecurityException(Resources.Strings.Element_access_denied,
                new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_SHAREVIOLATION || result == NativeConstants.STG_E_LOCKVIOLATION)
        {
            throw new IOException(Resources.Strings.Element_shared_violation,
                new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_MEDIUMFULL)
        {
            throw new IOException(Resources.Strings.Disk_full, new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_CANTSAVE)
        {
            throw new IOException(Resources.Strings.Cannot_save, new COMException(string.Empty, (int)result));
        }
        else if (result == NativeConstants.STG_E_WRITEFAULT)
        {
            throw new IOException(Resources.Strings.Write_fault, new COMException(string.Empty, (int)result));
        }
        // We must (generally) call the CLR native exception interpreter if we encounter
        // an unusual error code.
        Marshal.ThrowExceptionForHR((int)result);
    }
}
