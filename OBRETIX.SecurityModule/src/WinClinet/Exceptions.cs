/*
 * Four serializable exception types derived from SecurityManagerException, so callers can catch
 * particular security-manager failures separately: a session that cannot be found, a session that
 * already exists, denied access, and a user deleting itself. Each type has the four standard
 * exception constructors and passes every argument unchanged to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace OBRETIX.SecurityModule.WinClinet
{
    /// <summary>
    /// Thrown type for a session lookup that finds no session; it adds no data of its own beyond
    /// the base exception.
    /// </summary>
    [Serializable]
    public class SecurityManagerSessionNotFoundException : SecurityManagerException
    {
        #region Constrtucturs
        public SecurityManagerSessionNotFoundException()
        {
        }
        public SecurityManagerSessionNotFoundException(String message)
            : base(message)
        {
        }
        public SecurityManagerSessionNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Deserialization constructor; together with the [Serializable] attribute it lets the
        /// exception be rebuilt from serialized data.
        /// </summary>
        public SecurityManagerSessionNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
    /// <summary>
    /// Signals an attempt to create a session that is already present.
    /// </summary>
    [Serializable]
    public class SecurityManagerSessionAlreadyExistException : SecurityManagerException
    {
        #region Constrtucturs
        public SecurityManagerSessionAlreadyExistException()
        {
        }
        public SecurityManagerSessionAlreadyExistException(String message)
            : base(message)
        {
        }
        public SecurityManagerSessionAlreadyExistException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        public SecurityManagerSessionAlreadyExistException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }

    /// <summary>
    /// Signals that the security manager refused the requested operation.
    /// </summary>
    [Serializable]
    public class SecurityManagerAccessDeniedException : SecurityManagerException
    {
        #region Constrtucturs
        public SecurityManagerAccessDeniedException()
        {
        }
        public SecurityManagerAccessDeniedException(String message)
            : base(message)
        {
        }
        public SecurityManagerAccessDeniedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        public SecurityManagerAccessDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }

    /// <summary>
    /// Signals an attempt by a user to delete their own account.
    /// </summary>
    [Serializable]
    public class SecurityManagerUserSelfDeleteException : SecurityManagerException
    {
        #region Constrtucturs
        public SecurityManagerUserSelfDeleteException()
        {
        }
        public SecurityManagerUserSelfDeleteException(String message)
            : base(message)
        {
        }
        public SecurityManagerUserSelfDeleteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Every derived type needs this constructor as well, or deserializing it fails.
        /// </summary>
        public SecurityManagerUserSelfDeleteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }

}
