/*
 * Holds one control protocol entry as a mutable value type: a port number, an object description
 * and two permission flags. It can write itself to a tagged data store and read itself back. Save
 * writes a ProtocolInformation element with four attributes, and Load reads the same four
 * attributes back into the fields, so the attribute names used by both methods must stay in step.
 */
using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.ControlService.Interfaces
{
    /// <summary>
    /// Информация о протоколе управления
    /// </summary>
    public struct SProtocolInfo
    {
        private Int32 _nIPPort;
        private string _nObjectInfo;
        private bool _isUserUse;
        private bool _isSystemUse;

        /// <summary>
        /// конструктор 
        /// </summary>
        public SProtocolInfo(Int32 nPort, String sName, Boolean bIsUserDeny, Boolean bIsSysDeny)
        {
            _nIPPort = nPort;
            _nObjectInfo = sName;
            // The flag values pass through unchanged: the constructor's deny arguments, the Use
            // properties and the Deny attributes all carry the same bool.
            _isUserUse = bIsUserDeny;
            _isSystemUse = bIsSysDeny;
        }

        /// <summary>
        /// Информация об объекте
        /// </summary>
        public string ObjectInfo
        {
            get { return _nObjectInfo; }
            set { _nObjectInfo = value; }
        }

        /// <summary>
        /// IP порт
        /// </summary>
        public Int32 IPPort
        {
            get { return _nIPPort; }
            set { _nIPPort = value; }
        }

        #region Properties

        /// <summary>
        /// Можно ли пользоваться
        /// </summary>
        public bool IsUserUse
        {
            get { return _isUserUse; }
            set { _isUserUse = value; }
        }

        /// <summary>
        /// Разрешено ли системой
        /// </summary>
        public Boolean IsSystemUse
        {
            get { return _isSystemUse; }
            set { _isSystemUse = value; }
        }
        #endregion

        public void Save(IDataSaver iSaver)
        {
            // Each call opens a ProtocolInformation element that WriteEndElement closes, so one
            // entry is one self-contained element.
            iSaver.WriteStartElement(DataTag.ProtocolInformation);
            iSaver.WriteAttribute(DataAttribute.IP_Addres, _nIPPort);
            iSaver.WriteAttribute(DataAttribute.Name, _nObjectInfo);
            iSaver.WriteAttribute(DataAttribute.UserDeny, _isUserUse);
            iSaver.WriteAttribute(DataAttribute.SystemDeny, _isSystemUse);
            iSaver.WriteEndElement();
        }

        /// <summary>
        /// Reads only attributes and opens no element, so the loader must already be positioned on
        /// the element that Save wrote. Because this is a struct, the out arguments fill the fields
        /// of the instance Load is called on, and calling it on a copy leaves the original
        /// unchanged.
        /// </summary>
        public void Load(IDataLoadTag iLoader)
        {
            iLoader.GetAttribute(DataAttribute.IP_Addres, out _nIPPort);
            iLoader.GetAttribute(DataAttribute.Name, out _nObjectInfo);
            iLoader.GetAttribute(DataAttribute.UserDeny, out _isUserUse);
            iLoader.GetAttribute(DataAttribute.SystemDeny, out _isSystemUse);
        }
    }
}
