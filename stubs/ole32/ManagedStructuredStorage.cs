// Stand-in for ole32's structured storage, which does not exist under Mono: StgCreateStorageEx and
// StgOpenStorageEx (called from UnsafeNativeMethods) and the IStorage, IStream and IEnumSTATSTG
// objects they hand back. The compound file format itself is read and written by the OpenMcdf
// package; these classes give its storages and streams this assembly's interfaces and the STG_E
// result codes that Storage and Utilities branch on. Every open is direct (not transacted) and
// exclusive, as Storage asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using OpenMcdf;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Ralvatix.Tools.CompoundFile
{
    /// <summary>
    ///   A storage of a compound file: the file root or a child storage.
    /// </summary>
    internal sealed class ManagedStorage : IStorage, IDisposable
    {
        private readonly RootStorage m_root;
        private readonly OpenMcdf.Storage m_openedStorage;
        private readonly ManagedStorage m_parent;
        private readonly string m_name;
        private readonly NativeConstants.STGM m_mode;

        // Children that are open now; a second open of one of them is refused, as SHARE_EXCLUSIVE asks.
        private readonly HashSet<string> m_openElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private ManagedStorage(RootStorage root, OpenMcdf.Storage storage, ManagedStorage parent, string name, NativeConstants.STGM mode)
        {
            m_root = root;
            m_openedStorage = storage;
            m_parent = parent;
            m_name = name;
            m_mode = mode;
        }

        /// <summary>
        ///   The storage as the file has it now. OpenMcdf keeps a copy of each directory entry in the
        ///   storage object that opened it and writes that copy back when the storage changes; once
        ///   siblings were added in the parent the copy's links are stale and would cut them off,
        ///   so every call takes the entry afresh along the path from the root.
        /// </summary>
        private OpenMcdf.Storage CurrentStorage
        {
            get { return m_parent == null ? m_root : m_parent.CurrentStorage.OpenStorage(m_name); }
        }

        #region StgCreateStorageEx / StgOpenStorageEx

        internal static uint Create(string name, NativeConstants.STGM mode, UnsafeNativeMethods.STGOPTIONS options, out IStorage rootStorage)
        {
            IStorage result = null;
            // Without STGM.CREATE an existing file makes the call fail instead of being overwritten.
            FileMode fileMode = (mode & NativeConstants.STGM.CREATE) != 0 ? FileMode.Create : FileMode.CreateNew;
            OpenMcdf.Version version = options.uiSectorSize == 4096 ? OpenMcdf.Version.V4 : OpenMcdf.Version.V3;
            uint hr = Call(() => result = OpenRoot(name, fileMode, FileAccess.ReadWrite, mode, stream => RootStorage.Create(stream, version, StorageModeFlags.None)));
            rootStorage = result;
            return hr;
        }

        internal static uint Open(string name, NativeConstants.STGM mode, out IStorage rootStorage)
        {
            IStorage result = null;
            FileAccess access = IsWriting(mode) ? FileAccess.ReadWrite : FileAccess.Read;
            uint hr = Call(() => result = OpenRoot(name, FileMode.Open, access, mode, stream => RootStorage.Open(stream, StorageModeFlags.None)));
            rootStorage = result;
            return hr;
        }

        private static ManagedStorage OpenRoot(string name, FileMode fileMode, FileAccess access, NativeConstants.STGM mode, Func<Stream, RootStorage> open)
        {
            // FileShare.None: while this storage holds the file, any other open of it is a share violation.
            FileStream file = new FileStream(name, fileMode, access, FileShare.None);
            try
            {
                RootStorage root = open(file);
                return new ManagedStorage(root, root, null, null, mode);
            }
            catch
            {
                file.Dispose();
                throw;
            }
        }

        #endregion

        #region IStorage

        public uint CreateStream(string name, NativeConstants.STGM mode, int reserved1, int reserved2, out IStream stream)
        {
            stream = null;
            uint hr = CheckCreate(name, mode);
            if (hr != NativeConstants.S_OK)
            {
                return hr;
            }

            IStream result = null;
            hr = Call(() =>
            {
                CurrentStorage.Delete(name);
                result = new ManagedStream(this, name, CurrentStorage.CreateStream(name), mode);
            });
            stream = result;
            return hr;
        }

        public uint OpenStream(string name, int reserved1, NativeConstants.STGM mode, int reserved2, out IStream stream)
        {
            stream = null;
            uint hr = CheckOpen(name, mode);
            if (hr != NativeConstants.S_OK)
            {
                return hr;
            }

            CfbStream cfbStream = null;
            if (!CurrentStorage.TryOpenStream(name, out cfbStream))
            {
                return NativeConstants.STG_E_FILENOTFOUND;
            }

            stream = new ManagedStream(this, name, cfbStream, mode);
            return NativeConstants.S_OK;
        }

        public uint CreateStorage(string name, NativeConstants.STGM mode, int reserved1, int reserved2, out IStorage storage)
        {
            storage = null;
            uint hr = CheckCreate(name, mode);
            if (hr != NativeConstants.S_OK)
            {
                return hr;
            }

            IStorage result = null;
            hr = Call(() =>
            {
                CurrentStorage.Delete(name);
                result = OpenChild(name, CurrentStorage.CreateStorage(name), mode);
            });
            storage = result;
            return hr;
        }

        public uint OpenStorage(string name, IStorage priority, NativeConstants.STGM mode, IntPtr snbExclude, int reserved, out IStorage storage)
        {
            storage = null;
            uint hr = CheckOpen(name, mode);
            if (hr != NativeConstants.S_OK)
            {
                return hr;
            }

            OpenMcdf.Storage child = null;
            if (!CurrentStorage.TryOpenStorage(name, out child))
            {
                return NativeConstants.STG_E_FILENOTFOUND;
            }

            storage = OpenChild(name, child, mode);
            return NativeConstants.S_OK;
        }

        public uint CopyTo(int idExclude, IntPtr guidExclude, int snbExclude, IStorage destinationStorage)
        {
            return Call(() => CopyElements(CurrentStorage, ((ManagedStorage)destinationStorage).CurrentStorage));
        }

        public uint MoveElementTo(string name, IStorage destinationStorage, string newName, NativeConstants.STGMOVE flags)
        {
            return NativeConstants.STG_E_INVALIDFUNCTION;
        }

        public uint Commit(NativeConstants.STGC flags)
        {
            // Direct mode: the changes are in the file already; this only flushes what is buffered.
            return Call(() => m_root.Flush(false));
        }

        public uint Revert()
        {
            // Direct mode has nothing to revert.
            return NativeConstants.S_OK;
        }

        public uint EnumElements(int reserved1, int reserved2, int reserved3, out IEnumSTATSTG enumerator)
        {
            List<STATSTG> elements = null;
            uint hr = Call(() => elements = CurrentStorage.EnumerateEntries().Select(entry => ToSTATSTG(entry, NativeConstants.STATFLAG.DEFAULT, 0)).ToList());
            enumerator = elements == null ? null : new ManagedEnumSTATSTG(elements, 0);
            return hr;
        }

        public uint DestroyElement(string name)
        {
            if (!IsValidName(name))
            {
                return NativeConstants.STG_E_INVALIDNAME;
            }

            if (!CurrentStorage.ContainsEntry(name))
            {
                return NativeConstants.STG_E_FILENOTFOUND;
            }

            return Call(() => CurrentStorage.Delete(name));
        }

        public uint RenameElement(string oldName, string newName)
        {
            if (!IsValidName(oldName) || !IsValidName(newName))
            {
                return NativeConstants.STG_E_INVALIDNAME;
            }

            EntryInfo entry;
            if (!CurrentStorage.TryGetEntryInfo(oldName, out entry))
            {
                return NativeConstants.STG_E_FILENOTFOUND;
            }

            if (CurrentStorage.ContainsEntry(newName))
            {
                return NativeConstants.STG_E_FILEALREADYEXISTS;
            }

            if (m_openElements.Contains(oldName) || !IsWriting(m_mode))
            {
                return NativeConstants.STG_E_ACCESSDENIED;
            }

            // The format has no rename: the element is copied under the new name and the old one removed.
            return Call(() =>
            {
                CopyElement(CurrentStorage, entry, CurrentStorage, newName);
                CurrentStorage.Delete(oldName);
            });
        }

        public uint SetElementTimes(string name, ref long ctime, ref long atime, ref long mtime)
        {
            if (!IsValidName(name))
            {
                return NativeConstants.STG_E_INVALIDNAME;
            }

            EntryInfo entry;
            if (!CurrentStorage.TryGetEntryInfo(name, out entry))
            {
                return NativeConstants.STG_E_FILENOTFOUND;
            }

            // The format keeps creation and modification times for storages only; streams and the
            // access time have no place in the file.
            if (entry.Type != EntryType.Storage)
            {
                return NativeConstants.S_OK;
            }

            ulong creationTime = (ulong)ctime;
            ulong modifiedTime = (ulong)mtime;
            return Call(() =>
            {
                OpenMcdf.Storage child = CurrentStorage.OpenStorage(name);
                child.CreationFileTime = creationTime;
                child.ModifiedFileTime = modifiedTime;
            });
        }

        public uint SetClass(ref Guid id)
        {
            Guid clsid = id;
            return Call(() => CurrentStorage.CLSID = clsid);
        }

        public uint SetStateBits(int stateBits, int mask)
        {
            return NativeConstants.STG_E_INVALIDFUNCTION;
        }

        public uint Stat(out STATSTG info, NativeConstants.STATFLAG flag)
        {
            info = ToSTATSTG(CurrentStorage.EntryInfo, flag, m_mode);
            return NativeConstants.S_OK;
        }

        #endregion

        /// <summary>
        ///   Takes the place of the COM release, which reports no error: the file root closes its file
        ///   (even when its last flush fails), a child frees its name.
        /// </summary>
        public void Dispose()
        {
            if (m_parent != null)
            {
                m_parent.Released(m_name);
            }
            else
            {
                Call(() => m_root.Dispose());
            }
        }

        internal void Released(string name)
        {
            m_openElements.Remove(name);
        }

        private ManagedStorage OpenChild(string name, OpenMcdf.Storage child, NativeConstants.STGM mode)
        {
            Opened(name);
            return new ManagedStorage(m_root, child, this, name, mode);
        }

        internal void Opened(string name)
        {
            m_openElements.Add(name);
        }

        private uint CheckCreate(string name, NativeConstants.STGM mode)
        {
            uint hr = CheckAccess(name, mode);
            if (hr == NativeConstants.S_OK && CurrentStorage.ContainsEntry(name))
            {
                if ((mode & NativeConstants.STGM.CREATE) == 0)
                {
                    return NativeConstants.STG_E_FILEALREADYEXISTS;
                }

                if (m_openElements.Contains(name))
                {
                    return NativeConstants.STG_E_ACCESSDENIED;
                }
            }

            return hr;
        }

        private uint CheckOpen(string name, NativeConstants.STGM mode)
        {
            uint hr = CheckAccess(name, mode);
            if (hr == NativeConstants.S_OK && m_openElements.Contains(name))
            {
                return NativeConstants.STG_E_ACCESSDENIED;
            }

            return hr;
        }

        private uint CheckAccess(string name, NativeConstants.STGM mode)
        {
            if (!IsValidName(name))
            {
                return NativeConstants.STG_E_INVALIDNAME;
            }

            // An element cannot be written through a storage that was opened for reading.
            if (IsWriting(mode) && !IsWriting(m_mode))
            {
                return NativeConstants.STG_E_ACCESSDENIED;
            }

            return NativeConstants.S_OK;
        }

        private static bool IsValidName(string name)
        {
            return name.Length > 0 && name.Length < 32 && name.IndexOfAny(new[] { '\\', '/', ':', '!' }) < 0;
        }

        internal static bool IsWriting(NativeConstants.STGM mode)
        {
            return (mode & (NativeConstants.STGM.WRITE | NativeConstants.STGM.READWRITE)) != 0;
        }

        private static void CopyElements(OpenMcdf.Storage source, OpenMcdf.Storage destination)
        {
            foreach (EntryInfo entry in source.EnumerateEntries().ToList())
            {
                CopyElement(source, entry, destination, entry.Name);
            }
        }

        /// <summary>
        ///   Copies one element as IStorage.CopyTo does: a stream replaces one of the same name, a
        ///   storage is merged into one of the same name.
        /// </summary>
        private static void CopyElement(OpenMcdf.Storage source, EntryInfo entry, OpenMcdf.Storage destination, string newName)
        {
            if (entry.Type == EntryType.Stream)
            {
                destination.Delete(newName);
                using (CfbStream from = source.OpenStream(entry.Name))
                using (CfbStream to = destination.CreateStream(newName))
                {
                    from.CopyTo(to);
                }
            }
            else
            {
                OpenMcdf.Storage child = source.OpenStorage(entry.Name);
                OpenMcdf.Storage target;
                if (!destination.TryOpenStorage(newName, out target))
                {
                    destination.Delete(newName);
                    target = destination.CreateStorage(newName);
                }

                target.CLSID = child.CLSID;
                target.CreationFileTime = child.CreationFileTime;
                target.ModifiedFileTime = child.ModifiedFileTime;
                CopyElements(child, target);
            }
        }

        internal static STATSTG ToSTATSTG(EntryInfo entry, NativeConstants.STATFLAG flag, NativeConstants.STGM mode)
        {
            return new STATSTG
            {
                pwcsName = (flag & NativeConstants.STATFLAG.NONAME) != 0 ? null : entry.Name,
                type = (int)(entry.Type == EntryType.Storage ? NativeConstants.STGTY.STORAGE : NativeConstants.STGTY.STREAM),
                cbSize = entry.Length,
                ctime = ToFILETIME(entry.CreationTime),
                mtime = ToFILETIME(entry.ModifiedTime),
                grfMode = (int)mode,
                clsid = entry.CLSID
            };
        }

        private static FILETIME ToFILETIME(DateTime time)
        {
            long fileTime = time.ToFileTimeUtc();
            return new FILETIME { dwLowDateTime = (int)fileTime, dwHighDateTime = (int)(fileTime >> 32) };
        }

        /// <summary>
        ///   Runs a call on the package and turns what it throws into the STG_E code ole32 gives.
        /// </summary>
        internal static uint Call(Action action)
        {
            try
            {
                action();
                return NativeConstants.S_OK;
            }
            catch (FileNotFoundException)
            {
                return NativeConstants.STG_E_FILENOTFOUND;
            }
            catch (DirectoryNotFoundException)
            {
                return NativeConstants.STG_E_PATHNOTFOUND;
            }
            catch (UnauthorizedAccessException)
            {
                return NativeConstants.STG_E_ACCESSDENIED;
            }
            catch (NotSupportedException)
            {
                // The package refuses to change a file that was opened for reading.
                return NativeConstants.STG_E_ACCESSDENIED;
            }
            catch (OpenMcdf.FileFormatException)
            {
                // ole32 answers this code for a file that exists but is no compound file.
                return NativeConstants.STG_E_FILEALREADYEXISTS;
            }
            catch (IOException ex) when (ex.HResult == unchecked((int)0x80070020) || ex.HResult == unchecked((int)0x80070021))
            {
                return NativeConstants.STG_E_SHAREVIOLATION;
            }
            catch (IOException ex) when (ex.HResult == unchecked((int)0x80070050))
            {
                return NativeConstants.STG_E_FILEALREADYEXISTS;
            }
            catch (Exception ex)
            {
                return (uint)ex.HResult;
            }
        }
    }

    /// <summary>
    ///   A stream of a compound file.
    /// </summary>
    internal sealed class ManagedStream : IStream, IDisposable
    {
        private readonly ManagedStorage m_parent;
        private readonly string m_name;
        private readonly CfbStream m_stream;
        private readonly NativeConstants.STGM m_mode;

        public ManagedStream(ManagedStorage parent, string name, CfbStream stream, NativeConstants.STGM mode)
        {
            m_parent = parent;
            m_name = name;
            m_stream = stream;
            m_mode = mode;
            parent.Opened(name);
        }

        public uint Read(byte[] buffer, int count, ref int read)
        {
            if ((m_mode & NativeConstants.STGM.WRITE) != 0)
            {
                return NativeConstants.STG_E_ACCESSDENIED;
            }

            int total = 0;
            uint hr = ManagedStorage.Call(() =>
            {
                int last;
                while (total < count && (last = m_stream.Read(buffer, total, count - total)) > 0)
                {
                    total += last;
                }
            });
            read = total;
            return hr;
        }

        public uint Write(byte[] buffer, int count, ref int written)
        {
            if (!ManagedStorage.IsWriting(m_mode))
            {
                return NativeConstants.STG_E_ACCESSDENIED;
            }

            uint hr = ManagedStorage.Call(() => m_stream.Write(buffer, 0, count));
            written = hr == NativeConstants.S_OK ? count : 0;
            return hr;
        }

        public uint Seek(long position, NativeConstants.STREAM_SEEK origin, ref long newPosition)
        {
            long result = 0;
            // STREAM_SEEK and SeekOrigin number SET/Begin, CUR/Current and END/End alike.
            uint hr = ManagedStorage.Call(() => result = m_stream.Seek(position, (SeekOrigin)origin));
            newPosition = result;
            return hr;
        }

        public uint SetSize(long newSize)
        {
            if (!ManagedStorage.IsWriting(m_mode))
            {
                return NativeConstants.STG_E_ACCESSDENIED;
            }

            return ManagedStorage.Call(() => m_stream.SetLength(newSize));
        }

        public uint CopyTo(IStream destinationStream, long count, ref long read, ref long written)
        {
            return NativeConstants.STG_E_INVALIDFUNCTION;
        }

        public uint Commit(NativeConstants.STGC flags)
        {
            return ManagedStorage.IsWriting(m_mode) ? ManagedStorage.Call(() => m_stream.Flush()) : NativeConstants.S_OK;
        }

        public uint Revert()
        {
            return NativeConstants.S_OK;
        }

        public uint LockRegion(long offset, long count, int lockType)
        {
            // Compound files do not support region locks.
            return NativeConstants.STG_E_INVALIDFUNCTION;
        }

        public uint UnlockRegion(long offset, long count, int lockType)
        {
            return NativeConstants.STG_E_INVALIDFUNCTION;
        }

        public uint Stat(ref STATSTG info, NativeConstants.STATFLAG flag)
        {
            info = ManagedStorage.ToSTATSTG(m_stream.EntryInfo, flag, m_mode);
            info.cbSize = m_stream.Length;
            return NativeConstants.S_OK;
        }

        public uint Clone(out IStream newStream)
        {
            newStream = null;
            return NativeConstants.STG_E_INVALIDFUNCTION;
        }

        /// <summary>
        ///   Takes the place of the COM release: flushes the stream and frees its name in the storage.
        /// </summary>
        public void Dispose()
        {
            try
            {
                m_stream.Dispose();
            }
            finally
            {
                m_parent.Released(m_name);
            }
        }
    }

    /// <summary>
    ///   Enumerates the elements of a storage as they were when the enumeration was made.
    /// </summary>
    internal sealed class ManagedEnumSTATSTG : IEnumSTATSTG
    {
        private readonly List<STATSTG> m_elements;
        private int m_index;

        public ManagedEnumSTATSTG(List<STATSTG> elements, int index)
        {
            m_elements = elements;
            m_index = index;
        }

        public uint Next(int celt, STATSTG[] rgelt, out int celtFetched)
        {
            celtFetched = 0;
            while (celtFetched < celt && m_index < m_elements.Count)
            {
                rgelt[celtFetched++] = m_elements[m_index++];
            }

            return celtFetched == celt ? NativeConstants.S_OK : NativeConstants.S_FALSE;
        }

        public void Skip(int celt)
        {
            m_index = Math.Min(m_index + celt, m_elements.Count);
        }

        public void Reset()
        {
            m_index = 0;
        }

        public IEnumSTATSTG Clone()
        {
            return new ManagedEnumSTATSTG(m_elements, m_index);
        }
    }
}
