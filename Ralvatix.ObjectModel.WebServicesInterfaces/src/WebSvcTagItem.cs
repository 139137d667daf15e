/*
 * Value type pairing a Guid with a name and compared by both: Id must match and Name must match
 * ordinally, with two null names equal.
 */
using System;

namespace Ralvatix.ObjectModel.WebServicesInterfaces
{

    //*****************************************************************************
    /// <summary>
    /// Данные пункта ссылки.
    /// </summary>
    public struct WebSvcTagItem : IEquatable<WebSvcTagItem>
    {
        //***************************************************************************
        #region Constructors and properties
        public WebSvcTagItem(Guid id, string name)
            : this()
        {
            // : this() zero-initializes the struct first so its auto-property setters can be
            // called in the constructor.
            Id = id;
            Name = name;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }
        #endregion
        //***************************************************************************
        #region Object overrides
        //---------------------------------------------------------------------------
        public override int GetHashCode()
        {
            // XOR of the Id hash and the Name hash, 0 for a null name, using the same two fields
            // as Equals.
            return Id.GetHashCode() ^ (Name != null ? Name.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            // Rejects null and anything that is not a boxed WebSvcTagItem before unboxing into the
            // typed Equals.
            return (obj != null) && (obj is WebSvcTagItem) && (Equals((WebSvcTagItem)obj));
        }

        public static bool operator ==(WebSvcTagItem left, WebSvcTagItem right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(WebSvcTagItem left, WebSvcTagItem right)
        {
            return !left.Equals(right);
        }
        #endregion
        //---------------------------------------------------------------------------
        #region IEquatable<WebSvcTagItem> Members

        public bool Equals(WebSvcTagItem other)
        {
            return (Id == other.Id) && (string.Equals(Name, other.Name));
        }
        #endregion
    }
}
