/*
 * Gathers the structured storage flag enums and result codes used by the COM interface
 * declarations and by Utilities. The enum values equal the native ones, so they can be passed
 * straight through the interop calls. The uint codes let PreserveSig results be compared directly.
 */
using System;


namespace Ralvatix.Tools.CompoundFile;

internal static class NativeConstants
{
    /// <summary>
    /// These values combine as a bit mask for IStream.LockRegion and UnlockRegion, whose lockType
    /// is declared as a plain int.
    /// </summary>
    [Flags]
    public enum LOCKTYPE : int
    {
        WRITE = 1,
        EXCLUSIVE = 2,
        ONLYONCE = 4
    }

    [Flags]
    public enum STATFLAG : int
    {
        DEFAULT = 0,
        NONAME = 1,
        NOOPEN = 2
    }

    [Flags]
    public enum STGC : int
    {
        DEFAULT = 0,
        OVERWRITE = 1,
        ONLYIFCURRENT = 2,
        DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
        CONSOLIDATE = 8
    }

    /// <summary>
    /// STGFMT is not a flag set: each value selects exactly one storage format.
    /// </summary>
    public enum STGFMT : int
    {
        STGFMT_STORAGE = 0,
        STGFMT_FILE = 3,
        STGFMT_ANY = 4,
        STGFMT_DOCFILE = 5
    }

    /// <summary>
    /// Access mode sits in the low two bits and sharing in bits 4 to 6, so READWRITE |
    /// SHARE_EXCLUSIVE gives 0x12. READ, FAILIFTHERE and DIRECT are all zero, so HasFlag on any of
    /// them is always true.
    /// </summary>
    [Flags]
    public enum STGM : uint
    {
        READ = 0x00000000,
        WRITE = 0x00000001,
        READWRITE = 0x00000002,
        SHARE_DENY_NONE = 0x00000040,
        SHARE_DENY_READ = 0x00000030,
        SHARE_DENY_WRITE = 0x00000020,
        SHARE_EXCLUSIVE = 0x00000010,
        PRIORITY = 0x00040000,
        CREATE = 0x00001000,
        CONVERT = 0x00020000,
        FAILIFTHERE = 0x00000000,
        DIRECT = 0x00000000,
        TRANSACTED = 0x00010000,
        NOSCRATCH = 0x00100000,
        NOSNAPSHOT = 0x00200000,
        SIMPLE = 0x08000000,
        DIRECT_SWMR = 0x00400000,
        DELETEONRELEASE = 0x04000000
    }

    public enum STGMOVE : int
    {
        MOVE = 0,
        COPY = 1,
        SHALLOWCOPY = 2
    }

    public enum STGTY : int
    {
        STORAGE = 1,
        STREAM = 2,
        LOCKBYTES = 3,
        PROPERTY = 4
    }

    public enum STREAM_SEEK : int
    {
        SET = 0,
        CUR = 1,
        END = 2
    }

    /// <summary>
    /// The success codes stay non-negative when cast to int. Every STG_E code has the high bit set
    /// and becomes negative, and Marshal.ThrowExceptionForHR uses that sign to tell failure from
    /// success.
    /// </summary>
    public const uint S_OK = 0;
    public const uint S_FALSE = 1;
    public const uint STG_E_INVALIDFUNCTION = 0x80030001;
    public const uint STG_E_FILENOTFOUND = 0x80030002;
    public const uint STG_E_PATHNOTFOUND = 0x80030003;
    public const uint STG_E_INVALIDPOINTER = 0x80030009;
    public const uint STG_E_INVALIDFLAG = 0x800300ff;
    public const uint STG_E_FILEALREADYEXISTS = 0x80030050;
    public const uint STG_E_ACCESSDENIED = 0x80030005;
    public const uint STG_E_INVALIDNAME = 0x800300fc;
    public const uint STG_E_SHAREVIOLATION = 0x80030020;
    public const uint STG_E_LOCKVIOLATION = 0x80030021;
    public const uint STG_E_MEDIUMFULL = 0x80030070;
    public const uint STG_E_CANTSAVE = 0x80030103;
    public const uint STG_E_WRITEFAULT = 0x8003001D;

    /// <summary>
    /// The result codes that Storage and StreamOnCOMStream compare against, as an enum.
    /// </summary>
    public enum HR : uint
    {
        S_OK = NativeConstants.S_OK,
        S_FALSE = NativeConstants.S_FALSE,
        STG_E_FILENOTFOUND = NativeConstants.STG_E_FILENOTFOUND
    }
}
