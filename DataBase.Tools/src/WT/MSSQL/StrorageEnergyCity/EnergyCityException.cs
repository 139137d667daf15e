namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    using System;
    using System.Runtime.Serialization;

    using DataBase.Tools.Resources;

    using Ralvatix.Tools.Utilities;

    using Resources;




    /// <summary>
    /// Exceptions that are thrown by the EnergyCity storage
    /// are of the following type.
    /// </summary>
    [Serializable]
    internal class EnergyCityException : Exception
    {
        #region fields

        /// <summary>
        /// Any exception may have an internally defined error code.
        /// This field would hold that defined error code.
        /// </summary>
        private readonly EnergyCityError m_error;

        #endregion fields

        #region .ctors

        /// <summary>
        /// Overloaded constructor.
        /// </summary>
        /// <param name="error">
        /// We may have some internally defined error codes
        /// that would map to some standard exception. Use this parameter
        /// if you would like to set one such code.
        /// </param>
        public EnergyCityException(EnergyCityError error)
            : base( String.Format(Resources.Strings.StorageEnergyCityExceptionMsg, Resources.Strings.StorageVersionEnergyCity, error) )
        {
            // The message is formatted from the storage version and the error code, so it is fixed
            // when the exception is constructed.
            m_error = error;
        }

        public EnergyCityException()
            : this(EnergyCityError.None)
        {
        }
        /// <summary>
        /// Overloaded constructor.
        /// </summary>
        /// <param name="error">
        /// This may be a system generated exception that 
        /// got propagated to our application.
        /// </param>
        public EnergyCityException(EnergyCityError error, Exception innerException)
            : base(String.Format(Resources.Strings.StorageEnergyCityExceptionMsg, Resources.Strings.StorageVersionEnergyCity, error), innerException)
        {
            m_error = error;
        }

        /// <summary>
        /// This constructor is needed for serialization
        /// when exception propagates from a remoting server to the client. 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private EnergyCityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData, or deserialization fails.
            m_error = (EnergyCityError)info.GetValue("EnergyCityErrorCode", typeof(EnergyCityError));
        }
        #endregion .ctors

        #region properties
        public EnergyCityError Error
        {
            get
            {
                return m_error;
            }
        }
        #endregion properties

        #region methods


        #region ISerializable Members
        /// <summary>
        /// Adds the error code to the serialized data so it survives a remoting boundary.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EnergyCityErrorCode", m_error);
        }
        #endregion
        #endregion
    }
}
