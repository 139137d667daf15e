/*
 * Describes one attribute of a compound data type (ID, name, size, type code, owning type GUID,
 * offset, default flag) and converts it to two forms: an XML element via ToXML, and a tagged
 * save/load pair via IDataSaver and IDataLoadTag. The saved form omits DataTypeGuid. Load takes
 * that value from its caller, and SCompoundTypeInfo.Load passes the owning type's vID.
 */
using System;
using System.Xml;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.DataTypes
{
    [Serializable]
    public struct SAttributeInfo
    {
        public int nId;
        public string sName;
        public int nSize;
        public ETypeCode nType;
        public Guid DataTypeGuid;
        public int nOffset;
        public bool bIsDefault;

        /// <summary>
        /// if you change the type to ToXML or you add new variable in decl part you must change signature too.
        /// </summary>
        /// <param name="xwriter"></param>
        public void ToXML(XmlWriter xwriter)
        {
            // XML names differ from the field names in places: nId is written as nID and
            // DataTypeGuid as vID. The type code is written as its ToString text.
            xwriter.WriteStartElement("SAttributeInfo");
            xwriter.WriteAttributeString("nID", nId.ToString());
            xwriter.WriteAttributeString("sName", sName);
            xwriter.WriteAttributeString("nSize", nSize.ToString());
            xwriter.WriteAttributeString("nType", nType.ToString());
            xwriter.WriteAttributeString("vID", DataTypeGuid.ToString());
            xwriter.WriteAttributeString("nOffset", nOffset.ToString());
            xwriter.WriteAttributeString("bIsDefault", bIsDefault.ToString());
            xwriter.WriteEndElement();
        }

        #region Save/Load data

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((int)ETags.DataType_AttributeInfo);
            {
                iSaver.WriteAttribute((int)EProperties.ID, nId);
                iSaver.WriteAttribute((int)EProperties.Name, sName);
                iSaver.WriteAttribute((int)EProperties.Size, nSize);
                // Narrowed to short before widening to int, so the stored value matches the Int16
                // that Load reads back.
                iSaver.WriteAttribute((int)EProperties.Type, (int)(short)nType);
                iSaver.WriteAttribute((int)EProperties.Offset, nOffset);
                
                // A false flag is represented by the property being absent. Only a true flag is
                // written.
                if (bIsDefault)
                    iSaver.WriteAttribute((int)EProperties.IsDefault, bIsDefault);
            }
            iSaver.WriteEndElement();
        }

        public void Load(IDataLoadTag iLoader, Guid vID)
        {
            iLoader.GetAttribute((int)EProperties.ID, out nId);
            iLoader.GetAttribute((int)EProperties.Name, out sName);
            iLoader.GetAttribute((int)EProperties.Size, out nSize);
            Int16 temp;
            // Read as Int16 to match the narrowing in Save, then cast to the enum without a range
            // check.
            iLoader.GetAttribute((int)EProperties.Type, out temp);
            nType = (ETypeCode) temp;
            // Save does not store this value, so the GUID passed in by the owner is used instead.
            DataTypeGuid = vID;
            iLoader.GetAttribute((int)EProperties.Offset, out nOffset);
            iLoader.GetAttribute((int)EProperties.IsDefault, out bIsDefault);
        }

        #endregion
    }
}
