namespace Ralvatix.Clients.OPCHDAClient
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Tag value object.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "There is no way to know is it strings are case sensitive")]
    public struct OPCHDATagItem : IEquatable<OPCHDATagItem>
    {
        #region Members

        /// <summary>
        /// Тег.
        /// Tag.
        /// </summary>
        public string Id;

        /// <summary>
        /// Полный идентификатор тега.
        /// Tag full id.
        /// </summary>
        public string FullId;

        /// <summary>
        /// Тип тэга
        /// Tag data type.
        /// </summary>
        public int RequestedDataType;

        #endregion Members

        #region Properties


        /// <summary>
        /// Gets the tag full name.
        /// </summary>
        /// <value>
        /// The tag full name.
        /// </value>
        [Browsable(false)]
        public string TagFullName
        {
            get
            {
                return FullId;
            }
        }

        /// <summary>
        /// Gets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        [Browsable(false)]
        public string TagId
        {
            get
            {
                return Id;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns>
        /// True if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Only a boxed OPCHDATagItem can be equal. Any other type, or null, gives false.
            return (obj is OPCHDATagItem) && Equals((OPCHDATagItem) obj);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(OPCHDATagItem left, OPCHDATagItem right)
        {
            // Both string checks are ordinal and case-sensitive. Two items are equal only when Id,
            // FullId and RequestedDataType all match.
            return ((left.Id == right.Id) && (string.Equals(left.Id, right.Id)) &&
                    (left.FullId == right.FullId) && (left.RequestedDataType == right.RequestedDataType));
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(OPCHDATagItem left, OPCHDATagItem right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // A null Id or a null FullId hashes as 0. Equal items always hash
            // the same because every compared field is included.
            return (Id != null ? Id.GetHashCode() : 0) ^
                   (FullId != null ? FullId.GetHashCode() : 0) ^ RequestedDataType.GetHashCode();
        }

        #endregion
        #region IEquatable<OPCHDATagItem> Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// True if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        public bool Equals(OPCHDATagItem other)
        {
            // Delegates to the operator, so both equality paths always agree.
            return this == other;
        }



        #endregion
    }
}
