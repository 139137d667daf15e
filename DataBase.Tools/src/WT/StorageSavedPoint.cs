/*
 * Holds one stored point: its ID, tag number, code, timestamps, quality, value and attribute list.
 * Setting Type also sets the matching COM variant type, so a direct VarEnumType change lasts only
 * until Type is next set. The attributes decide whether the point counts as a trend.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DataBase.Tools.Data;
using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT
{
    public class StorageSavedPoint : DBObject<long>
    {
        /// <summary>
        /// Stays 0 until a non-negative TagID is set, because the setter ignores negative values;
        /// setting -1 keeps the previous id.
        /// </summary>
        private int m_tagId;
        /// <summary>
        /// Null until a non-empty Code is assigned; afterwards it can be replaced but never
        /// cleared.
        /// </summary>
        private string m_code;
        /// <summary>
        /// Created in the constructor; the reference is fixed, so callers change attributes in
        /// place.
        /// </summary>
        public readonly List<StorageSavedAttribute> Attributes;
        public int TagID
        {
            get
            {
                return m_tagId;
            }
            set
            {
                if (value >= 0)
                {
                    m_tagId = value;
                }
            }
        }
        public DateTime TimeStamp { get; set; }
        public DateTime TimeStampWT { get; set; }
        public double Quality { get; set; }
        public string Code
        {
            get
            {
                return m_code;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    m_code = value;
                }
            }
        }
        /// <summary>
        /// False for an empty Attributes list, true once any attribute has Trend set.
        /// </summary>
        public bool IsTrend
        {
            get
            {
                return Attributes.Any(t => t.Trend);
            }
        }
        private VarEnum m_varEnumType;
        private KeeperValueType m_type;
        private object m_value;
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                if (value != m_value)
                {
                    m_value = value;
                }
            }
        }
        public KeeperValueType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
                // Keeps VarEnumType in step with Type, for example Float gives VT_R4; a value
                // outside these cases leaves VarEnumType unchanged.
                switch (value)
                {
                    case KeeperValueType.DateTime:
                        m_varEnumType = VarEnum.VT_DATE;
                        break;
                    case KeeperValueType.Float:
                        m_varEnumType = VarEnum.VT_R4; 
                        break;
                    case KeeperValueType.Int:
                        m_varEnumType = VarEnum.VT_I4;
                        break;
                    case KeeperValueType.String:
                        m_varEnumType = VarEnum.VT_BSTR;
                        break;
                    case KeeperValueType.NotSupported:
                        m_varEnumType = VarEnum.VT_VOID;
                        break;
                }
            }
        }
        public VarEnum VarEnumType
        {
            get
            {
                return m_varEnumType;
            }
            // Overrides the mapping from Type until Type is set again.
            set
            {
                m_varEnumType = value;
            }
        }

        public StorageSavedPoint(long pointID)
        {
            ID = pointID;
            Attributes = new List<StorageSavedAttribute>();
        }

        /// <summary>
        /// A point built this way has ID 0.
        /// </summary>
        public StorageSavedPoint():this(0L)
        {
        }
    }
}
