/*
 * Adapts a COM IStream to System.IO.Stream, and Storage.OpenStream hands it out wrapped in a
 * BufferedStream. Each member forwards to the matching IStream call (Stat, Seek, Read, Write,
 * SetSize, Commit) and turns any HRESULT other than S_OK into an exception through
 * Utilities.ThrowExceptionForError. The stream keeps no position of its own: Position and Seek ask
 * the COM stream directly. Dispose releases the underlying object and sets the field to null. From
 * then on, every member that checks the field throws ObjectDisposedException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Ralvatix.Tools.CompoundFile
{
    /// <summary>
    ///   Provides a managed <see cref="Stream"></see> interface around
    ///   a COM <see cref="Stream"></see> interface.
    /// </summary>
    internal class StreamOnCOMStream : Stream
    {
        //--------------------------------------------------------------------------
        // Members
        //--------------------------------------------------------------------------
        #region Members

        #region Fields

        private IStream m_COMStream;
        /// <summary>
        /// Set once in the constructor from the stream's open mode, so CanWrite never calls Stat
        /// again.
        /// </summary>
        private bool m_isReadOnly;

        #endregion Fields

        #endregion Members

        #region Constructor

        /// <summary>
        ///   Constructs a new <see cref="StreamOnCOMStream"></see> object given a COM
        ///   <see cref="IStream"></see> reference.
        /// </summary>
        public StreamOnCOMStream(IStream COMStream)
        {
            m_COMStream = COMStream;
            // This Stat call runs inside the constructor, so a stream whose Stat fails cannot be
            // constructed at all.
            m_isReadOnly = !IsCOMStreamCanWrite();
        }

        /// <summary>
        ///   Calls <see cref="Dispose"></see> to release resources held by this instance
        ///   prior to garbage collection
        /// </summary>
        // Destructor
        ~StreamOnCOMStream()
        {
            // A finalizer passes false, so Dispose only releases a real COM object and leaves a
            // managed IStream implementation to its own finalization.
            Dispose(false);
        }

        #endregion Constructor

        #region Public Methods

        #region Stream

        public override bool CanRead
        {
            get
            {
                if (m_COMStream == null)
                {
                    throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
                }

                STATSTG statstg = new STATSTG();
                // STATFLAG.NONAME asks Stat to leave out the element name, because only grfMode is
                // needed here.
                uint result = m_COMStream.Stat(ref statstg, NativeConstants.STATFLAG.NONAME);

                if (result != (uint)NativeConstants.HR.S_OK)
                {
                    Utilities.ThrowExceptionForError(result);
                }

                // A stream opened write-only cannot be read.
                return (statstg.grfMode & (int)NativeConstants.STGM.WRITE) == 0;
            }
        }

        public override bool CanSeek
        {
            get
            {
                if (m_COMStream == null)
                {
                    throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
                }

                // Seeking is always forwarded to IStream.Seek, so it is reported as available
                // until the stream is disposed.
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
                if (m_COMStream == null)
                {
                    throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
                }

                return !m_isReadOnly;
            }
        }

        public override long Length
        {
            get
            {
                if (m_COMStream == null)
                {
                    throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
                }

                STATSTG statstg;

                statstg = new STATSTG();
                uint result = m_COMStream.Stat(ref statstg, NativeConstants.STATFLAG.NONAME);

                if (result != (uint)NativeConstants.HR.S_OK)
                {
                    Utilities.ThrowExceptionForError(result);
                }

                // cbSize is the size Stat reports for the COM stream. Data still held in a
                // wrapping BufferedStream is not counted until that wrapper flushes.
                return (statstg.cbSize);
            }
        }

        public override long Position
        {
            get
            {
                if (m_COMStream == null)
                {
                    throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
                }

                long pos_temp = 0;

                // Seeking by 0 from CUR leaves the position unchanged and returns it in pos_temp,
                // so this reads the position without moving it.
                uint result = m_COMStream.Seek(0, NativeConstants.STREAM_SEEK.CUR, ref pos_temp);
                if (result != (uint)NativeConstants.HR.S_OK)
                {
                    Utilities.ThrowExceptionForError(result);
                }

                return (pos_temp);
            }
            set
            {
                if (m_COMStream == null)
                {
                    throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
                }

                long pos_temp = 0;
                // The new position that Seek writes back is not used; the setter only checks the
                // HRESULT.
                uint result = m_COMStream.Seek(value, NativeConstants.STREAM_SEEK.SET, ref pos_temp);
                if (result != (uint)NativeConstants.HR.S_OK)
                {
                    Utilities.ThrowExceptionForError(result);
                }
            }
        }

        public override void Flush()
        {
            if (m_COMStream == null)
            {
                throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
            }

            // Flush commits the COM stream with STGC.DEFAULT. The enclosing storage still needs
            // its own Commit, which CompoundStorage.Close performs.
            uint result = m_COMStream.Commit(NativeConstants.STGC.DEFAULT);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            if (m_COMStream == null)
            {
                throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
            }

            // SET is the default, so SeekOrigin.Begin needs no branch of its own.
            NativeConstants.STREAM_SEEK fSeekOrigin = NativeConstants.STREAM_SEEK.SET;
            if (origin == SeekOrigin.Current)
            {
                fSeekOrigin = NativeConstants.STREAM_SEEK.CUR;
            }
            else
            {
                if (origin == SeekOrigin.End)
                {
                    fSeekOrigin = NativeConstants.STREAM_SEEK.END;
                }
            }

            long new_pos = 0;
            uint result = m_COMStream.Seek(offset, fSeekOrigin, ref new_pos);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }

            // Returns the absolute position that IStream.Seek reports. For example, Seek(-4,
            // SeekOrigin.End) on a 10-byte stream returns 6.
            return (new_pos);
        }

        public override void SetLength(long value)
        {
            if (m_COMStream == null)
            {
                throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
            }

            // SetSize can make the stream shorter or longer.
            uint result = m_COMStream.SetSize(value);
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer), Resources.Strings.Buffer_is_null);
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), Resources.Strings.Number_is_negative);
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), Resources.Strings.Number_is_negative);
            }

            // Written as a subtraction so that offset + count cannot overflow int. For example, a
            // buffer of length 10 with offset 8 allows a count of at most 2.
            if (buffer.Length - offset < count)
            {
                throw new ArgumentException(Resources.Strings.Invalid_amount, nameof(count));
            }

            if (m_COMStream == null)
            {
                throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
            }

            int bytes_read = 0;
            uint result;
            // The IStream.Read signature here takes only the array and a count, with no start
            // index. With a non-zero offset, the data is read into a temporary array of count
            // bytes, and only the bytes_read bytes actually returned are copied to buffer starting
            // at offset.
            if (offset != 0)
            {
                byte[] new_buffer = new byte[count];

                result = m_COMStream.Read(new_buffer, count, ref bytes_read);
                Array.Copy(new_buffer, 0, buffer, offset, bytes_read);
            }
            else
            {
                result = m_COMStream.Read(buffer, count, ref bytes_read);
            }

            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }

            // Can be less than count, and is 0 at the end of the stream.
            return (bytes_read);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer), Resources.Strings.Buffer_is_null);
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), Resources.Strings.Number_is_negative);
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), Resources.Strings.Number_is_negative);
            }

            if (buffer.Length - offset < count)
            {
                throw new ArgumentException(Resources.Strings.Invalid_amount, nameof(count));
            }

            if (m_COMStream == null)
            {
                throw new ObjectDisposedException("Stream", Resources.Strings.Object_disposed);
            }

            int bytes_written = 0;
            uint result;
            // With a non-zero offset, the bytes to write are copied into a temporary array that
            // starts at index 0. len is buffer.Length - offset clamped to count; the earlier check
            // already guarantees count fits. For example, with length 10, offset 4 and count 3,
            // len is 6 and is clamped to 3.
            if (offset != 0)
            {
                int len = buffer.Length - offset;
                if (len > count)
                {
                    len = count;
                }

                byte[] new_buffer = new byte[len];
                Array.Copy(buffer, offset, new_buffer, 0, len);

                result = m_COMStream.Write(new_buffer, len, ref bytes_written);
            }
            else
            {
                result = m_COMStream.Write(buffer, count, ref bytes_written);
            }

            // bytes_written is not returned or compared with the requested length; only the
            // HRESULT is checked.
            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }
        }

        public override void Close()
        {
            // Close is overridden to go straight to Dispose(true), which also suppresses the
            // finalizer.
            Dispose(true);
        }

        protected override void Dispose(bool dispose)
        {
            // The base class runs first; after that, this method releases the COM stream itself.
            base.Dispose(dispose);
            if (m_COMStream != null)
            {
                // A runtime-callable wrapper is released with ReleaseComObject. Any other IStream
                // implementation is disposed only on the explicit path, not from the finalizer.
                if (Marshal.IsComObject(m_COMStream))
                {
                    Marshal.ReleaseComObject(m_COMStream);
                }
                else if (dispose)
                {
                    // ole32's managed stand-in (ManagedStructuredStorage.cs) is disposed instead; a finalizer leaves it to its own.
                    ((IDisposable)m_COMStream).Dispose();
                }
                // Setting the field to null makes later calls to members that check it throw
                // ObjectDisposedException, and makes a repeated Dispose do nothing.
                m_COMStream = null;
            }

            if (dispose)
            {
                GC.SuppressFinalize(this);
            }
        }

        private bool IsCOMStreamCanWrite()
        {
            STATSTG statstg;

            statstg = new STATSTG();
            uint result = m_COMStream.Stat(ref statstg, NativeConstants.STATFLAG.NONAME);

            if (result != (uint)NativeConstants.HR.S_OK)
            {
                Utilities.ThrowExceptionForError(result);
            }

            // The stream counts as writable if either the READWRITE or the WRITE bit is set in the
            // mode reported by Stat.
            return ((statstg.grfMode & (int)NativeConstants.STGM.READWRITE) != 0) || ((statstg.grfMode & (int)NativeConstants.STGM.WRITE) != 0);
        }
        #endregion Stream

        #endregion Methods


    }
}
