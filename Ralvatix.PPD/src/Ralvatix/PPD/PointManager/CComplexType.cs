/*
 * Wraps a compound type and its attribute list, and builds data points for it in the registrators'
 * shared storage. MakeComplexTypePoint creates a Struct point and asks CVariantRegistrator for a
 * list with one entry per attribute. It prepares each entry by type, taking string slots from
 * CStringRegistrator, and records which entry is the default. MakeSympleType builds a single point
 * of a given type the same way. The Find methods map an attribute's identifier or name to its
 * index.
 */
using System;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.DataTypes;

namespace Ralvatix.PPD.PointManager
{
    public class CComplexType
    {
        private SCompoundTypeInfo m_vType;
        private SAttributeInfo[] m_vAttrInfo;

        public SAttributeInfo[] Attributes { get { return m_vAttrInfo; } }
        public SCompoundTypeInfo TypeInfo { get { return m_vType; } }

        public CComplexType(SCompoundTypeInfo vType, SAttributeInfo[] vAttrInfo)
        {
            m_vType = vType;
            m_vAttrInfo = vAttrInfo;
        }

        /// <summary>
        /// Shared by all instances; each call to MakeComplexTypePoint takes the next number and
        /// stamps it on every entry it allocates.
        /// </summary>
        private static int g_nAllocCounter = 0;

        /// <summary>
        /// Метод создает необходимые данные в CRegistrators для создания переменного типа.
        /// </summary>
        /// <returns>Ссылка на элемент типа определенного с помощью CComplexType. Должна быть указана в параметре vItem методов "AddPointEx2" и т.п.</returns>
        public SDataPoint MakeComplexTypePoint()
        {

            SDataPoint pt = MakeSympleType(ETypeCode.Struct);
            int nAlloc = g_nAllocCounter++;
            pt.pData.m_vType = m_vType.vID;
            pt.pData.m_nAttrDefault = -1;
            // pt is captured by the lambda, so writes made inside the callback land in the same
            // local that is returned. n is the attribute index and nPos is the entry's position in
            // the list. A flagged attribute sets the default position, and index 0 sets it when
            // not flagged. If index 0 is visited first, a later flagged attribute overrides it,
            // and with several flagged attributes the last one visited wins.
            pt.pData.m_nNextPoint = CVariantRegistrator.Instance.AllocVariantList(m_vAttrInfo.Length, (int n, int nPos, ref SimpleTypeUnion st) =>
            {
                st.m_debugAllocNumber = nAlloc;
                PrepareValue(ref st, m_vAttrInfo[n]);
                if (m_vAttrInfo[n].bIsDefault)
                {
                    pt.pData.m_nAttrDefault = nPos;
                }
                else if (n == 0)
                {
                    pt.pData.m_nAttrDefault = nPos;
                }
            });
            // When the callback never sets a position, for example with an empty attribute array,
            // the default falls back to the start of the allocated list.
            if (pt.pData.m_nAttrDefault == -1)
                pt.pData.m_nAttrDefault = pt.pData.m_nNextPoint;
            return pt;
        }
        /// <summary>
        /// Every point gets the current UTC time for both time stamps, size 1 and zeroed padding
        /// fields. A DateTime point starts at DateTime.MinValue and a String point takes a new
        /// string slot; other types keep default values.
        /// </summary>
        public static SDataPoint MakeSympleType(ETypeCode eType)
        {
            SDataPoint dt;
            dt = new SDataPoint();
            dt.ftTime = dt.ftCTDTime = DateTime.UtcNow;

            dt.nCommand = ECommands.None;
            dt.nQuality = 0;
            dt.nSize = 1;
            dt.pData = new SimpleTypeUnion();
            dt.pData.m_dummy1 = dt.pData.m_dummy2 = dt.pData.m_dummy3 = dt.pData.m_dummy4 = 0;
            dt.pData.m_nType = eType;
            switch (eType)
            {
                case ETypeCode.DateTime:
                    dt.pData.m_asDateTime = DateTime.MinValue;
                    break;
                case ETypeCode.String:
                    CStringRegistrator.Instance.AllocString(ref dt.pData.m_nStrPos, ref dt.pData.m_nPullNumber);
                    break;
            }
            return dt;
        }

        /// <summary>
        /// Ищет позицию аттрибута по его идентификатору
        /// </summary>
        /// <param name="ePropertySets">Идентификатор аттрибута</param>
        /// <returns>Позиция аттрибута</returns>
        public int FindPropertyAttrID(int ePropertySets)
        {
            // Returns the first attribute whose identifier matches, or -1 when none does.
            for (int i = 0; i < m_vAttrInfo.Length; i++)
                if (m_vAttrInfo[i].nId == ePropertySets)
                    return i;
            return -1;
        }

        public int FindAttrID(string sVal)
        {
            // Names are compared with ordinal string equality; the first match wins, and -1 means
            // no match.
            for (int i = 0; i < m_vAttrInfo.Length; i++)
                if (m_vAttrInfo[i].sName == sVal)
                    return i;
            return -1;
        }

        private void PrepareValue(ref SimpleTypeUnion vPt, SAttributeInfo vAttrInfo)
        {
            vPt.m_dummy1 = vPt.m_dummy2 = 0;
            // Each entry starts with its next-point link set to -1.
            vPt.m_nNextPoint = -1;
            vPt.m_nType = vAttrInfo.nType;
            switch (vAttrInfo.nType)
            {
                case ETypeCode.DateTime:
                    vPt.m_asDateTime = DateTime.MinValue;
                    break;
                case ETypeCode.String:
                    CStringRegistrator.Instance.AllocString(ref vPt.m_nStrPos, ref vPt.m_nPullNumber);
                    break;
            }
        }
    }
}
