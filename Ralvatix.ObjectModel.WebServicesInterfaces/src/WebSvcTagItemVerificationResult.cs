/*
 * Value type holding one verification message and whether it counts as an error, with value
 * equality over both fields.
 */
using System;

namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    //*****************************************************************************
    /// <summary>
    /// Проверка проекта.
    /// </summary>
    public struct WebSvcTagItemVerificationResult : IEquatable<WebSvcTagItemVerificationResult>
    {
        //***************************************************************************
        #region Constructors and properties
        public WebSvcTagItemVerificationResult(string description, bool isError)
            : this()
        {
            ErrorDescription = description;
            IsError = isError;
        }

        public string ErrorDescription { get; set; }

        public bool IsError { get; set; }
        #endregion
        //***************************************************************************
        #region Object overrides
        public override int GetHashCode()
        {
            // With a description, its hash is XORed with the flag's hash; with none, the flag's
            // hash alone is used, so (null, true) and (null, false) differ only by the boolean
            // hash.
            return ErrorDescription != null ? ErrorDescription.GetHashCode() ^ IsError.GetHashCode() : IsError.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Rejects null and anything that is not a boxed WebSvcTagItemVerificationResult before
            // unboxing into the typed Equals.
            return (obj != null) && (obj is WebSvcTagItemVerificationResult) && (Equals((WebSvcTagItemVerificationResult)obj));
        }

        public static bool operator ==(WebSvcTagItemVerificationResult left, WebSvcTagItemVerificationResult right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(WebSvcTagItemVerificationResult left, WebSvcTagItemVerificationResult right)
        {
            // Defined through == so both operators agree.
            return !(left == right);
        }
        #endregion
        //---------------------------------------------------------------------------
        #region IEquatable<WebSvcTagItemVerificationResult> Members

        public bool Equals(WebSvcTagItemVerificationResult other)
        {
            // Description compares ordinally with two nulls equal, plus the flag; e.g. ("x", true)
            // and ("x", false) are not equal.
            return (string.Equals(ErrorDescription, other.ErrorDescription)) && (IsError == other.IsError);
        }
        #endregion
    }
}
