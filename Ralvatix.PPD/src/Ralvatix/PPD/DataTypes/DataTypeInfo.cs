/*
 * Holds a data type's ID, name and attribute list, and moves them to and from a tagged data
 * stream. Save writes one element with the ID and name as attributes and one child element per
 * attribute through AttributeInfo.Save. Load reads those back and rebuilds the attribute array
 * from the children.
 */
using System;
using System.Collections.Generic;
using Ralvatix.WT.Tools;

namespace Ralvatix.PPD.DataTypes
{
    public class DataTypeInfo
    {
        Guid _vID;
        string _sName;
        /// <summary>
        /// The Guid/name constructor leaves this null, and Save iterates over it, so it has to be
        /// assigned before Save is called.
        /// </summary>
        public AttributeInfo[] Attributes;

        public DataTypeInfo(Guid vID, string sName)
        {
            _vID = vID;
            _sName = sName;
        }
        public DataTypeInfo(IDataLoadTag iLoader)
        {
            Load(iLoader);
        }

        public Guid ID { get { return _vID; } }
        public string Name { get { return _sName; } }

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((WData)NameTag.DataType);
            iSaver.WriteAttribute((WData)NameTag.UniqueID, _vID);
            iSaver.WriteAttribute((WData)WData.sName, _sName);
            foreach (var dAttr in Attributes)
            {
                dAttr.Save(iSaver);
            }
            iSaver.WriteEndElement();
        }
        public void Load(IDataLoadTag iLoader)
        {
            iLoader.GetAttribute((WData)NameTag.UniqueID, out _vID);
            iLoader.GetAttribute((WData)WData.sName, out _sName);

            List<AttributeInfo> pAttr = new List<AttributeInfo>();
            // Every child tag is loaded as an attribute, with no check of the tag's name; an
            // element with no children yields an empty array rather than null.
            foreach (var dTag in iLoader.Tags)
            {
                AttributeInfo dAttr = new AttributeInfo();
                dAttr.Load(dTag);
                pAttr.Add(dAttr);
            }
            Attributes = pAttr.ToArray();
        }
    }
}
