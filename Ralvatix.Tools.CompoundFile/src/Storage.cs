using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Ralvatix.Tools.CompoundFile
{
    /// <summary>
    /// Owns one COM IStorage reference, released by Dispose or, failing that, by the finalizer.
    /// Once the reference is released, every member except Dispose throws ObjectDisposedException.
    /// Enumerating yields one ElementInfo for each direct child.
    /// </summary>
    public sealed class Storage : IDisposable, IEnumerable
    {
        //--------------------------------------------------------------------------
        // Members
        //--------------------------------------------------------------------------
        #region Members

        #region Fields

        private IStorage m_COMStorage;

        #endregion Fields

        #endregion Members

        //--------------------------------------------------------------------------
        // Contructors
        //--------------------------------------------------------------------------
        #region Constructors

        private Storage(IStorage COMStorage)
        {
            m_COMStorage = COMStorage;
        }

        /// <summary>
        ///   Calls <see cref="Dispose"></see> to release resources held by this instance
        ///   prior to garbage collection
        /// </summary>
        // Destructor
        ~Storage()
        {
            // Runs only when Dispose was never called, since Dispose suppresses finalization.
            Dispose(false);
        }

        #endregion Constructors

        //--------------------------------------------------------------------------
        // Public Methods
        //--------------------------------------------------------------------------
        #region Methods
        #region Public Methods

        #region Static Methods

        /// <summary>
        ///   Opens or creates the specified compound file.
        /// </summary>
        // OpenCompoundFile
        public static Storage OpenCompoundFile(String name, OpenMode openMode, AccessMode accessMode)
        {
            // Null and empty names are rejected here because the native create call would treat a
            // null name as a request for a temporary file.
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), Resources.Strings.Name_is_null);
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(name), Resources.Strings.Name_is_empty);
            }

            uint result = (uint)NativeConstants.HR.S_OK;
            // SHARE_EXCLUSIVE is always added, so while this object holds the file no other open
            // of it succeeds.
            NativeConstants.STGM grfMode = Utilities.GetCOMAccessMode(accessMode) | NativeConstants.STGM.SHARE_EXCLUSIVE;
            IStorage COMRootStorage = null;

            // Open a storage object based on user's open request
            if (openMode == OpenMode.None || openMode == OpenMode.OpenExisting)
            {
                result = UnsafeNativeMethods.SafeStgOpenStorageEx(name, grfMode, out COMRootStorage);
            }
            else
            {
                // Opening is tried first, and creation runs only on STG_E_FILENOTFOUND. Any other
                // failure, such as a sharing conflict or a damaged file, is thrown rather than
                // answered with a create. A create with STGM.CREATE would wipe the existing file.
                if (openMode == OpenMode.OpenAndCreateIfNotExist)
                {
                    // Try to open the storage if it already exists
                    result = UnsafeNativeMethods.SafeStgOpenStorageEx(name, grfMode, out COMRootStorage);

                    // If we failed because it's a new file, create it
                    if (result == (uint)NativeConstants.HR.STG_E_FILENOTFOUND)
                    {
                        result = UnsafeNativeMethods.SafeStgCreateStorageEx(name, grfMode | NativeConstants.STGM.CREATE, out COMRootStorage);
                    }
                }
                else
                {
                    if (openMode == OpenMode.CreateNew)
                    {
                        // STGM.CREATE overwrites an existing file, so this mode discards whatever
                        // the file held.
                        result = UnsafeNativeMethods.SafeStgCreateStorageEx(name, grfMode | NativeConstants.STGM.CREATE, out COMRootStorage);
                    }
                    else
                    {
                        if (openMode == OpenMode.CreateAndFailIfExist)
                        {
                            // This call carries no STGM.CREATE, so it fails when the file already
                            // exists instead of overwriting it.
                            result = UnsafeNativeMethods.SafeStgCreateStorageEx(name, grfMode | NativeConstants.STGM.READ, out COMRootStorage);
                        }
                    }
                }
            }

            // Only S_OK counts as success. Any other code, success codes included, goes to the
            // error helper along with the file name.
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result, name);
            }

            // The new Storage takes over the COM reference and releases it on Dispose.
            return new Storage(COMRootStorage);
        } // OpenCompoundFile

        #endregion Static Methods

        /// <summary>
        ///   Identifies or sets the class ID associated with a storage element.
        /// </summary>
        // Id
        public Guid Id
        {
            get
            {
                if (m_COMStorage == null)
                {
                    throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
                }

                STATSTG statStg;
                // STATFLAG.NONAME stops COM from allocating a name string that would then have to
                // be freed; only the class ID is needed here.
                uint result = m_COMStorage.Stat(out statStg, NativeConstants.STATFLAG.NONAME);
                if (result != (uint)NativeConstants.HR.S_OK)
                {
                    Utilities.ThrowExceptionForError(result);
                }

                return statStg.clsid;
            }
            set
            {
                if (m_COMStorage == null)
                {
                    throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
                }

                uint result = m_COMStorage.SetClass(ref value);
                if (result != (uint)NativeConstants.HR.S_OK)
                {
                    Utilities.ThrowExceptionForError(result);
                }
            }
        } // Id

        /// <summary>
        ///   Opens an existing stream (<see cref="Stream"></see>) object with the specified name.
        /// </summary>
        // OpenStream
        public Stream OpenStream(String name, OpenMode openMode, AccessMode accessMode)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), Resources.Strings.Name_is_null);
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(name), Resources.Strings.Name_is_empty);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            uint result = (uint)NativeConstants.HR.S_OK;
            // Elements inside a compound file must be opened with SHARE_EXCLUSIVE. A stream can
            // therefore have only one open instance at a time, and opening it again before the
            // first is disposed fails.
            NativeConstants.STGM grfMode = Utilities.GetCOMAccessMode(accessMode) | NativeConstants.STGM.SHARE_EXCLUSIVE;
            IStream COMStream = null;

            // Open a stream object based on user's open request
            if (openMode == OpenMode.None || openMode == OpenMode.OpenExisting)
            {
                result = m_COMStorage.OpenStream(name, 0, grfMode, 0, out COMStream);
            }
            else
            {
                // This uses the same open-then-create order as OpenCompoundFile. Creation runs
                // only when the stream is missing, so an existing stream keeps its data.
                if (openMode == OpenMode.OpenAndCreateIfNotExist)
                {
                    // Try to open the stream first
                    result = m_COMStorage.OpenStream(name, 0, grfMode, 0, out COMStream);

                    // If it doesn't exist, create a new stream
                    if (result == (uint)NativeConstants.HR.STG_E_FILENOTFOUND)
                    {
                        result = m_COMStorage.CreateStream(name, grfMode | NativeConstants.STGM.CREATE, 0, 0, out COMStream);
                    }
                }
                else
                {
                    if (openMode == OpenMode.CreateNew)
                    {
                        // STGM.CREATE replaces an existing stream with an empty one.
                        result = m_COMStorage.CreateStream(name, grfMode | NativeConstants.STGM.CREATE, 0, 0, out COMStream);
                    }
                    else
                    {
                        if (openMode == OpenMode.CreateAndFailIfExist)
                        {
                            // Without STGM.CREATE this fails when the stream already exists.
                            result = m_COMStorage.CreateStream(name, grfMode | NativeConstants.STGM.READ, 0, 0, out COMStream);
                        }
                    }
                }
            }

            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result, name);
            }

            // Writes sit in the BufferedStream until it is flushed or disposed. Callers must
            // dispose the returned stream for data to reach the storage, and disposing it also
            // releases the COM stream.
            return new BufferedStream(new StreamOnCOMStream(COMStream));
        }

        /// <summary>
        ///   Opens an existing storage object with the specified name in this storage object.
        /// </summary>
        // OpenStorage
        public Storage OpenStorage(String name, OpenMode openMode, AccessMode accessMode)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), Resources.Strings.Name_is_null);
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(name), Resources.Strings.Name_is_empty);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            uint result = (uint)NativeConstants.HR.S_OK;
            NativeConstants.STGM grfMode = Utilities.GetCOMAccessMode(accessMode) | NativeConstants.STGM.SHARE_EXCLUSIVE;
            IStorage COMChildStorage = null;

            // Open a child storage object based on user's open request
            if (openMode == OpenMode.None || openMode == OpenMode.OpenExisting)
            {
                // The priority storage and exclusion list are null and the reserved value is zero,
                // as the native call expects when opening by name.
                result = m_COMStorage.OpenStorage(name, null, grfMode, new IntPtr(0), 0, out COMChildStorage);
            }
            else
            {
                // Creation runs only on STG_E_FILENOTFOUND, so an existing section and the streams
                // in it are kept.
                if (openMode == OpenMode.OpenAndCreateIfNotExist)
                {
                    // Try to open the storage first
                    result = m_COMStorage.OpenStorage(name, null, grfMode, new IntPtr(0), 0, out COMChildStorage);

                    if (result == (uint)NativeConstants.HR.STG_E_FILENOTFOUND)
                    {
                        result = m_COMStorage.CreateStorage(name, grfMode | NativeConstants.STGM.CREATE, 0, 0, out COMChildStorage);
                    }
                }
                else
                {
                    if (openMode == OpenMode.CreateNew)
                    {
                        // STGM.CREATE replaces an existing child storage together with everything
                        // inside it.
                        result = m_COMStorage.CreateStorage(name, grfMode | NativeConstants.STGM.CREATE, 0, 0, out COMChildStorage);
                    }
                    else
                    {
                        if (openMode == OpenMode.CreateAndFailIfExist)
                        {
                            // Without STGM.CREATE this fails when the child storage already
                            // exists.
                            result = m_COMStorage.CreateStorage(name, grfMode | NativeConstants.STGM.READ, 0, 0, out COMChildStorage);
                        }
                    }
                }
            }

            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result, name);
            }

            // The caller owns the child Storage. It holds its own COM reference and must be
            // disposed separately from this one.
            return new Storage(COMChildStorage);
        } // OpenStorage

        /// <summary>
        ///   Commits all changes made in a storage object.
        /// </summary>
        // Commit
        public void Commit()
        {
            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            // A failed commit throws rather than returning a code, so callers learn the changes
            // were not written.
            uint result = m_COMStorage.Commit(NativeConstants.STGC.DEFAULT);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }
        } // Commit

        /// <summary>
        ///   Discards all changes made to the object since it was last committed.
        /// </summary>
        // Revert
        public void Revert()
        {
            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            uint result = m_COMStorage.Revert();
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }
        } // Revert();

        /// <summary>
        ///   Removes the specified element from this storage object.
        /// </summary>
        // Delete
        public Boolean Delete(String name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), Resources.Strings.Name_is_null);
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(name), Resources.Strings.Name_is_empty);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            // Removing a child storage removes all its contents with it. A missing element returns
            // false instead of throwing, while any other failure throws.
            uint result = m_COMStorage.DestroyElement(name);
            if (result == (uint)NativeConstants.HR.STG_E_FILENOTFOUND)
            {
                return false;
            }
            else
            {
                if (result != (uint)NativeConstants.HR.S_OK)
                {
                    Utilities.ThrowExceptionForError(result, name);
                }
            }

            return true;
        } // Delete

        /// <summary>
        ///   Renames the specified element in this storage object.
        /// </summary>
        // Rename
        public void Rename(String oldName, String newName)
        {
            if (oldName == null)
            {
                throw new ArgumentNullException(nameof(oldName), Resources.Strings.Name_is_null);
            }

            if (oldName.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(oldName), Resources.Strings.Name_is_empty);
            }

            if (newName == null)
            {
                throw new ArgumentNullException(nameof(newName), Resources.Strings.Name_is_null);
            }

            if (newName.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(newName), Resources.Strings.Name_is_empty);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            // Any failure throws with the old name in the message, including a new name that is
            // already in use.
            uint result = m_COMStorage.RenameElement(oldName, newName);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                //// Because OLE 2 DocFiles streams are immutable the COM function (StgRenameElementA) to rename
                //// them returns a standard COM result rather than specific error that the code can focus on
                //// (ie. STG_E_RENAMEINPROGRESS, STG_E_STILLOPEN). Because of this we just throw the result code
                //// (with a message localized to the current culture scheme, if one exists) via
                //// Utilities.ThrowExceptionForError(result). Ideally the STG_E... codes would of been thrown as these paints
                //// a better developer experience

                Utilities.ThrowExceptionForError(result, oldName);
            }
        } // Rename

        /// <summary>
        ///   Copies the entire contents of an open storage object including its data to
        ///   <see cref="Storage"></see> object.
        /// </summary>
        // CopyTo
        public void CopyTo(Storage destinationStorage)
        {
            if (destinationStorage == null)
            {
                throw new ArgumentNullException(nameof(destinationStorage), Resources.Strings.Storage_is_null);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            // The exclusion arguments are zero, so every element of this storage, nested storages
            // included, is copied into the destination.
            uint result = m_COMStorage.CopyTo(0, IntPtr.Zero, 0, destinationStorage.m_COMStorage);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }
        }

        /// <summary>
        ///   Sets the creation, access, and modification time of the element.
        /// </summary>
        // SetTimes
        public void SetTimes(String name, DateTime creationTime, DateTime accessTime, DateTime modifyTime)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), Resources.Strings.Name_is_null);
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(name), Resources.Strings.Name_is_empty);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            // ToFileTime converts to UTC, treating an Unspecified kind as local. It throws
            // ArgumentOutOfRangeException for values before the FILETIME epoch.
            long ctime = creationTime.ToFileTime();
            long atime = accessTime.ToFileTime();
            long mtime = modifyTime.ToFileTime();

            // All three times are always written; this method offers no way to leave one of them
            // unchanged.
            uint result = m_COMStorage.SetElementTimes(name, ref ctime, ref atime, ref mtime);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result, name);
            }
        } // SetTime

        /// <summary>
        ///   Gets the size of an item.
        /// </summary>
        public Int64 GetItemSize(String name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), Resources.Strings.Name_is_null);
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(name), Resources.Strings.Name_is_empty);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            // This is a linear scan over every child, and the name match is ordinal and
            // case-sensitive. foreach disposes the enumerator on every exit, including the early
            // return, which releases the COM enumeration.
            foreach (ElementInfo elementInfo in this)
            {
                if (elementInfo.Name.Equals(name))
                {
                    return elementInfo.Size;
                }
            }

            // No element has a negative size, so -1 cannot be mistaken for a real size.
            return -1;
        } // Size

        /// <summary>
        ///   Checks if an element info is storaged byte a stream or a storage.
        /// </summary>
        public Boolean IsExist(String name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), Resources.Strings.Name_is_null);
            }

            if (name.Length == 0)
            {
                throw new ArgumentEmptyException(nameof(name), Resources.Strings.Name_is_empty);
            }

            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            // Matches streams and storages alike, using the same case-sensitive comparison as
            // GetItemSize.
            foreach (ElementInfo elementInfo in this)
            {
                if (elementInfo.Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        } // Exist

        #endregion Public Methods

        #region IEnumerable

        /// <summary>
        ///   Returns an enumerator that iterates through the elements in a storage.
        /// </summary>
        // GetEnumerator
        public IEnumerator GetEnumerator()
        {
            if (m_COMStorage == null)
            {
                throw new ObjectDisposedException("Storage", Resources.Strings.Object_disposed);
            }

            IEnumSTATSTG COMEnum = null;
            // The reserved arguments must be zero.
            uint result = m_COMStorage.EnumElements(0, 0, 0, out COMEnum);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Marshal.ThrowExceptionForHR((int)result);
            }

            // The caller owns the enumerator. foreach disposes it, but code that uses it directly
            // must call Dispose to release the COM enumeration promptly.
            return new Enumerator(COMEnum);
        } // GetEnumerator

        #endregion IEnumerator

        #region IDisposable

        /// <summary>
        ///   Releases the resources used by this instance of the <see cref="Storage"/> class
        /// </summary>
        // Dispose
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        ///   Releases the resources used by this instance of the <see cref="Storage"/> class
        ///   and optionally releases the managed resources
        /// </summary>
        // Dispose
        private void Dispose(bool dispose)
        {
            // The field is cleared after release, so calls after the first do nothing.
            if (m_COMStorage != null)
            {
                if (Marshal.IsComObject(m_COMStorage))
                {
                    Marshal.ReleaseComObject(m_COMStorage);
                }
                else if (dispose)
                {
                    // ole32's managed stand-in (ManagedStructuredStorage.cs) is disposed instead; a finalizer leaves it to its own.
                    ((IDisposable)m_COMStorage).Dispose();
                }
                m_COMStorage = null;
            }

            if (dispose)
            {
                GC.SuppressFinalize(this);
            }
        } // Dispose

        #endregion IDisposable

        #endregion Methods

        //--------------------------------------------------------------------------
        // Nested Types
        //--------------------------------------------------------------------------
        #region Nested Types

        /// <summary>
        ///   Implementation of the <see cref="IEnumerator"/> interface
        ///   that allows the use of <see langword="foreach" /> in C# to enumerate
        ///   the contents of the <see cref="Storage"/> class.
        /// </summary>
        internal class Enumerator : IEnumerator, IDisposable
        {
            /// <summary>
            ///   Stores the IEnumSTATSTG Interface pointer for the COM call
            /// </summary>
            /// <remarks>
            ///   This interface is normally provided by the COM call StgEnumElements
            /// </remarks>
            private IEnumSTATSTG m_COMEnum;

            /// <summary>
            ///   Current element in the enumerator.
            /// </summary>
            private ElementInfo m_CurrentElement;

            /// <summary>
            ///   Preallocated and reused place to hold current element we
            ///   enumerate to help performance
            /// </summary>
            private readonly STATSTG[] m_COMCurrentElement = new STATSTG[1];

            // Constructor
            public Enumerator(IEnumSTATSTG COMEnum)
            {
                // Takes ownership of the COM enumeration and releases it on Dispose.
                m_COMEnum = COMEnum;
            }

            /// <summary>
            ///   Calls <see cref="Dispose"></see> to release resources held by this instance
            ///   prior to garbage collection
            /// </summary>
            // Destructor
            ~Enumerator()
            {
                Dispose(false);
            }

            /// <summary>
            ///   Resets the enumerator back to the start of the enumeration.
            ///   This call is not supported by OLE 2 Compound Files as they
            ///   just return S_OK for no effect
            /// </summary>
            // Reset
            public void Reset()
            {
                if (m_COMEnum == null)
                {
                    throw new ObjectDisposedException("Storage.Enumerator", Resources.Strings.Object_disposed);
                }

                // The result code is ignored.
                m_COMEnum.Reset();

                // OLE 2 Compound File enumeration is a NOP
            }

            /// <summary>
            ///   Current element in the enumeration.
            /// </summary>
            // Current
            public object Current
            {
                get
                {
                    if (m_COMEnum == null)
                    {
                        throw new ObjectDisposedException("Storage.Enumerator", Resources.Strings.Object_disposed);
                    }

                    // Null before the first MoveNext and again after the enumeration ends.
                    return m_CurrentElement;
                }
            } // Current

            /// <summary>
            ///   Advances the enumerator to the next element of the collection.
            /// </summary>
            // MoveNext
            public bool MoveNext()
            {
                if (m_COMEnum == null)
                {
                    throw new ObjectDisposedException("Storage.Enumerator", Resources.Strings.Object_disposed);
                }

                int COMFetched;
                // Fetches one element per call. The array is reused, but STATSTG is a struct, so
                // each ElementInfo gets its own copy and earlier elements are not changed by later
                // calls.
                uint result = m_COMEnum.Next(1, m_COMCurrentElement, out COMFetched);
                if (result == (uint)NativeConstants.HR.S_OK)
                {
                    m_CurrentElement = new ElementInfo(m_COMCurrentElement[0]);
                    return true;
                }
                else
                {
                    // S_FALSE means fewer elements came back than were requested, here none, which
                    // ends the enumeration.
                    if (result == (uint)NativeConstants.HR.S_FALSE)
                    {
                        m_CurrentElement = null;
                        return false;
                    }
                    else
                    {
                        // ThrowExceptionForHR throws only for failure codes. An unexpected success
                        // code falls through and ends the enumeration with false.
                        Marshal.ThrowExceptionForHR((int)result);
                    }
                }

                return false;
            } // MoveNext

            #region IDisposable

            /// <summary>
            ///   Releases the resources used by this instance of the <see cref="Enumerator"/> class
            /// </summary>
            // Dispose
            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            ///   Releases the resources used by this instance of the <see cref="Storage"/> class
            ///   and optionally releases the managed resources
            /// </summary>
            // Dispose
            private void Dispose(bool dispose)
            {
                if (m_COMEnum != null)
                {
                    // ole32's managed stand-in (ManagedStructuredStorage.cs) holds nothing to release.
                    if (Marshal.IsComObject(m_COMEnum))
                    {
                        Marshal.ReleaseComObject(m_COMEnum);
                    }
                    m_COMEnum = null;
                }

                if (dispose)
                {
                    GC.SuppressFinalize(this);
                }
            } // Dispose

            #endregion IDisposable
        }

        //--------------------------------------------------------------------------
        // Nested Types
        //--------------------------------------------------------------------------
        #region Full Nested Types

        /// <summary>
        ///   Specifies access modes that are used when opening a stream or a storage object.
        /// </summary>
        public enum AccessMode
        {
            /// <summary>
            ///   No access mode specified.
            /// </summary>
            None = 0,

            /// <summary>
            ///   Read-only.
            /// </summary>
            Read = 1,

            /// <summary>
            ///   Write-only.
            /// </summary>
            Write = 2,

            /// <summary>
            ///   Read and write.
            /// </summary>
            ReadWrite = Read | Write
        }

        /// <summary>
        ///   Specifies modes that are used when opening a stream or a storage object.
        /// </summary>
        public enum OpenMode
        {
            /// <summary>
            ///   None.
            /// </summary>
            None = 0,

            /// <summary>
            ///   Opens existing stream or storage object.
            /// </summary>
            OpenExisting = 1,

            /// <summary>
            ///   Creates a new stream or storage object if it doesn't exist or opens an existing one.
            /// </summary>
            OpenAndCreateIfNotExist = 2,

            /// <summary>
            ///   Creates a new stream or storage object if it does not exist or fails if it does.
            /// </summary>
            CreateNew = 3,

            /// <summary>
            ///   Creates a new stream or storage object.
            /// </summary>
            CreateAndFailIfExist = 4
        }

        #endregion Full Nested Types
        #endregion Nested Types
    }
}
