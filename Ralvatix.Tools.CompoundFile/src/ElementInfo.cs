using System;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices.ComTypes;
using Ralvatix.Tools.CompoundFile.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.CompoundFile
{
    /// <summary>
    ///   Contains information about an element in a structured storage object, such as
    ///   its access mode, size, and when it was last modified.
    /// </summary>
    public class ElementInfo
    {
        #region Fields

        /// <summary>
        ///   Information about the element in COM form.
        /// </summary>
        private STATSTG m_COMInformation;

        #endregion

        /// <summary>
        ///   Initializes a new instance of the <see cref="ElementInfo"></see> class with an COM structure.
        /// </summary>
        //--------------------------------------------------------------------------
        // Init
        //--------------------------------------------------------------------------
        #region Init
        internal ElementInfo(STATSTG COMInformation)
        {
            // STATSTG is a struct, so this is a copy. The properties report the element as it was
            // when enumerated and never update.
            m_COMInformation = COMInformation;
        }
        #endregion Init

        #region Properties
        /// <summary>
        ///   Gets the name of an item.
        /// </summary>
        // Name
        public String Name
        {
            get
            {
                // The name is filled in by element enumeration. A STATSTG fetched with
                // STATFLAG.NONAME would leave it null.
                return m_COMInformation.pwcsName;
            }
        } // Name

        /// <summary>
        ///   Gets the code of the type of element.
        /// </summary>
        // ElementType
        public ElementTypeCode ElementType
        {
            get
            {
                // The native type codes are 1 for a storage and 2 for a stream, while
                // ElementTypeCode uses 0 and 1. The values must therefore be mapped, not cast. Any
                // other native type, such as a lock-bytes or property element, throws.
                if (m_COMInformation.type == (int)NativeConstants.STGTY.STORAGE)
                {
                    return ElementTypeCode.Storage;
                }

                if (m_COMInformation.type == (int)NativeConstants.STGTY.STREAM)
                {
                    return ElementTypeCode.Stream;
                }

                throw new InvalidFileFormatException(
                    string.Format(CultureInfo.InvariantCulture, Strings.Storage_invalid_element_type, m_COMInformation.pwcsName));
            }
        } // ElementType

        /// <summary>
        ///   Gets the size of an item.
        /// </summary>
        // Size
        public Int64 Size
        {
            get
            {
                // The size in bytes comes from the snapshot taken at enumeration, not from the
                // live element.
                return m_COMInformation.cbSize;
            }
        } // Size

        /// <summary>
        ///   Gets the last modification time of an item.
        /// </summary>
        // ModifyTime
        public DateTime ModifyTime
        {   
            get
            {
                return DateTimeUtilities.FileTimeToDateTime(m_COMInformation.mtime);
            }
        } // ModificationTime
        
        /// <summary>
        ///   Gets the last access time of an item.
        /// </summary>
        // AccessTime
        public DateTime AccessTime
        {
            get
            {
                return DateTimeUtilities.FileTimeToDateTime(m_COMInformation.atime);
            }
        } // AccessTime();

        /// <summary>
        ///   Gets the creation time of an item.
        /// </summary>
        // CreateTime
        public DateTime CreateTime
        {
            get
            {
                return DateTimeUtilities.FileTimeToDateTime(m_COMInformation.ctime);
            }
        } // CreationTime

        /// <summary>
        ///   Gets the class ID (CLSID) associated with a storage element by the container application (usually OLE).
        /// </summary>
        // Id
        public Guid Id
        {
            get
            {
                // Storages can carry a class ID set through Storage.Id. For streams this field is
                // not used.
                return m_COMInformation.clsid;
            }
        } // Id

        #endregion

        //--------------------------------------------------------------------------
        // Nested Types
        //--------------------------------------------------------------------------
        #region Nested Types

        /// <summary>
        ///   The possible types of elements or items that can be in an <see cref="Storage"></see> object.
        /// </summary>
        public enum ElementTypeCode
        {
            /// <summary>
            ///   Storage type.
            /// </summary>
            Storage = 0,

            /// <summary>
            ///   Stream type.
            /// </summary>
            Stream = 1
        }

        #endregion Nested Types
    }
}
