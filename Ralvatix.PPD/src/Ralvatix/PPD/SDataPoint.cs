/*
 * Holds one data point as an explicit-layout struct: two timestamps, a command code, a
 * link-quality number, a size and a SimpleTypeUnion value, with typed read and write access to
 * that value. Every typed accessor branches on the value's own type code. Codes numerically above
 * Struct go through the union's As* properties, and lower codes use the raw m_as* fields. Struct
 * values live as a chain of records in the shared CVariantRegistrator singleton, reached by
 * position or attribute name from m_nNextPoint, or through m_nAttrDefault. Strings and struct
 * chains hold registrator slots, so Clone gives the copy fresh slots and Kill returns them.
 * Save/Load (XML) and GetData/SetData (bytes) each depend on a shared field order.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

using Ralvatix.WT.Tools.BinaryLoadAndSave;

using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD
{
    /// <summary>
    ///  Класс одной точки
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SDataPoint
    {
        /// <summary>
        ///  время CTD прибора
        /// </summary>
        [FieldOffset(0)]public DateTime ftCTDTime;
        /// <summary>
        ///  время передачи точки в медленную БД
        /// </summary>
        [FieldOffset(8)]public DateTime ftTime;
        /// <summary>
        ///  текущая команда CTD прибора
        /// </summary>
        [FieldOffset(16)]public ECommands nCommand;
        /// <summary>
        ///  текущее качество канала связи
        /// </summary>
        [FieldOffset(20)]public int nQuality;
        /// <summary>
        ///  размер одного Value
        /// </summary>
        [FieldOffset(24)]internal int nSize;
        /// <summary>
        ///  сами значения
        /// </summary>
        [FieldOffset(32)]internal SimpleTypeUnion pData;

        #region Метода доступа к данным

        // byte(Byte)
        public void SetValue(byte value)
        {
            // Three-way split used by every typed accessor in this struct, based only on the
            // point's own type code, never on the incoming value's type. A code greater than
            // Struct writes through the union's AsByte property. Struct writes into the
            // registrator record indexed by m_nAttrDefault, and any lower code writes the raw
            // m_asByte field. The comparison relies on the numeric order of the ETypeCode values.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsByte = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsByte = value;});
                else
                    pData.m_asByte = value;
        }

        // short(Int16)
        public void SetValue(short value)
        {
            // For a Struct point, the value goes to CVariantRegistrator.SetValue as a callback
            // that receives the stored record by ref, so the callback can change that record in
            // place. pData itself is not modified on that path.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt16 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsInt16 = value;});
                else
                    pData.m_asInt16 = value;
        }

        // int(Int32)
        public void SetValue(int value)
        {
            // Example: on a point whose code is below Struct, SetValue(17) stores 17 in m_asInt32.
            // On a Struct point the same call writes 17 into the record at index m_nAttrDefault
            // and leaves pData as it was.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt32 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsInt32 = value;});
                else
                    pData.m_asInt32 = value;
        }

        // long(Int64)
        public void SetValue(long value)
        {
            // No conversion or range check happens here; the branch alone decides which union
            // member or record receives the 64-bit value.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt64 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsInt64 = value;});
                else
                    pData.m_asInt64 = value;
        }

        // float(Single)
        public void SetValue(float value)
        {
            // Nothing compares the point's type code with float, so a float set on a point of
            // another scalar type still takes that point's branch.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsSingle = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsSingle = value;});
                else
                    pData.m_asSingle = value;
        }

        // double(Double)
        public void SetValue(double value)
        {
            // Doubles follow the same routing; for a Struct point the record written is the one
            // whose index m_nAttrDefault holds.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDouble = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsDouble = value;});
                else
                    pData.m_asDouble = value;
        }

        // bool(Boolean)
        public void SetValue(bool value)
        {
            // None of these setters changes the type code, so the point keeps its kind after the
            // write.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsBoolean = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsBoolean = value;});
                else
                    pData.m_asBoolean = value;
        }

        // decimal(Decimal)
        public void SetValue(decimal value)
        {
            // For points below Struct the decimal is stored in the raw m_asDecimal field of the
            // union.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDecimal = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsDecimal = value;});
                else
                    pData.m_asDecimal = value;
        }

        // DateTime(DateTime)
        public void SetValue(DateTime value)
        {
            // The DateTime is passed on as given, Kind included; this overload only routes it to
            // AsDateTime, the registry record or m_asDateTime.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDateTime = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsDateTime = value;});
                else
                    pData.m_asDateTime = value;
        }

        // String(String)
        public void SetValue(string value)
        {
            // Unlike the other overloads there is no third branch. A string given to a point whose
            // code is below Struct is dropped without error.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsString = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nAttrDefault, delegate(ref SimpleTypeUnion st){ st.AsString = value;});
        }

        // по позиции

        // byte(Byte)
        public void SetValue(byte value, int nPos)
        {
            // Positional form: for a Struct point the record is located from the chain head
            // m_nNextPoint plus nPos instead of m_nAttrDefault. For every other point nPos is
            // ignored, so SetValue(b, 5) behaves exactly like SetValue(b).
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsByte = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsByte = value;});
                else
                    pData.m_asByte = value;
        }

        // short(Int16)
        public void SetValue(short value, int nPos)
        {
            // nPos is passed to the registrator without any check here.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt16 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsInt16 = value;});
                else
                    pData.m_asInt16 = value;
        }

        // int(Int32)
        public void SetValue(int value, int nPos)
        {
            // Example: on a Struct point whose chain head is record 4, SetValue(10, 2) asks the
            // registrator to write 10 at position 2 relative to head 4.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt32 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsInt32 = value;});
                else
                    pData.m_asInt32 = value;
        }

        // long(Int64)
        public void SetValue(long value, int nPos)
        {
            // The indexer setter reaches these positional overloads through
            // SetValue(SimpleTypeUnion, int), so writes made through point[i] follow this routing.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt64 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsInt64 = value;});
                else
                    pData.m_asInt64 = value;
        }

        // float(Single)
        public void SetValue(float value, int nPos)
        {
            // On a scalar point the position is irrelevant and the float lands in pData exactly as
            // in the overload without nPos.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsSingle = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsSingle = value;});
                else
                    pData.m_asSingle = value;
        }

        // double(Double)
        public void SetValue(double value, int nPos)
        {
            // Only the Struct branch uses nPos; the other two branches are the same as in
            // SetValue(double).
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDouble = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsDouble = value;});
                else
                    pData.m_asDouble = value;
        }

        // bool(Boolean)
        public void SetValue(bool value, int nPos)
        {
            // The head index is read from pData on each call, so the write targets whatever chain
            // this copy of the struct currently refers to.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsBoolean = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsBoolean = value;});
                else
                    pData.m_asBoolean = value;
        }

        // decimal(Decimal)
        public void SetValue(decimal value, int nPos)
        {
            // The callback captures the decimal argument and assigns it to the located record's
            // AsDecimal.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDecimal = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsDecimal = value;});
                else
                    pData.m_asDecimal = value;
        }

        // DateTime(DateTime)
        public void SetValue(DateTime value, int nPos)
        {
            // Same routing for DateTime; positions other than the one given are not touched.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDateTime = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsDateTime = value;});
                else
                    pData.m_asDateTime = value;
        }

        // String(String)
        public void SetValue(string value, int nPos)
        {
            // As in the non-positional string setter, points below Struct ignore the string,
            // whatever nPos is.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsString = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nPos, delegate(ref SimpleTypeUnion st){ st.AsString = value;});
        }

        // по имени аттрибута

        // byte(Byte)
        public void SetValue(byte value, PointManager.CComplexType cCt, string sAttr)
        {
            // By-name form: only a Struct point uses cCt and sAttr. Scalar points ignore both,
            // even if cCt is null.
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsByte = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // The attribute name is resolved to an ID through the complex type first. That
                    // ID then serves as the position in the chain starting at m_nNextPoint.
                    int nAttr = cCt.FindAttrID(sAttr);
                    // FindAttrID reports an unknown name as -1. The throw comes before any write,
                    // so a bad name leaves the point unchanged.
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsByte = value;});
                }
                else
                    pData.m_asByte = value;
        }

        // short(Int16)
        public void SetValue(short value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt16 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // On a Struct point a null cCt fails here with NullReferenceException, because
                    // the lookup is an instance call.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    // The resolved ID is used exactly like nPos in the positional overloads.
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsInt16 = value;});
                }
                else
                    pData.m_asInt16 = value;
        }

        // int(Int32)
        public void SetValue(int value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt32 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // Example: if FindAttrID returns 3 for sAttr, the int is written to position 3
                    // of the chain whose head is m_nNextPoint.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsInt32 = value;});
                }
                else
                    pData.m_asInt32 = value;
        }

        // long(Int64)
        public void SetValue(long value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsInt64 = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // The name is looked up on every call; the ID is not cached in the point.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsInt64 = value;});
                }
                else
                    pData.m_asInt64 = value;
        }

        // float(Single)
        public void SetValue(float value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsSingle = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // The complex type passed in must describe this point's chain, because its ID
                    // is applied to m_nNextPoint without any check against m_vType.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsSingle = value;});
                }
                else
                    pData.m_asSingle = value;
        }

        // double(Double)
        public void SetValue(double value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDouble = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // Lookup failure and the write are the only two outcomes for a Struct point;
                    // there is no fallback to m_nAttrDefault.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsDouble = value;});
                }
                else
                    pData.m_asDouble = value;
        }

        // bool(Boolean)
        public void SetValue(bool value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsBoolean = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // The bool write happens only after a successful lookup.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsBoolean = value;});
                }
                else
                    pData.m_asBoolean = value;
        }

        // decimal(Decimal)
        public void SetValue(decimal value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDecimal = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // Same lookup-then-write sequence for decimal values.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsDecimal = value;});
                }
                else
                    pData.m_asDecimal = value;
        }

        // DateTime(DateTime)
        public void SetValue(DateTime value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsDateTime = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // The DateTime reaches the record unchanged once the attribute ID is known.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsDateTime = value;});
                }
                else
                    pData.m_asDateTime = value;
        }

        // String(String)
        public void SetValue(string value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                pData.AsString = value;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // A string on a Struct point follows the same name lookup; on lower codes it
                    // is ignored like the other string setters.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    PointManager.CVariantRegistrator.Instance.SetValue(pData.m_nNextPoint, nAttr, delegate(ref SimpleTypeUnion st){ st.AsString = value;});
                }
        }

        // byte(Byte)
        public void GetValue(ref byte value)
        {
            // Reads mirror the writes: a code above Struct reads AsByte, Struct reads the record
            // at m_nAttrDefault, and lower codes read m_asByte. The parameter is ref, so callers
            // must initialise it before calling even though every path overwrites it.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsByte;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsByte;
                else
                    value = pData.m_asByte;
        }

        // short(Int16)
        public void GetValue(ref short value)
        {
            // The registrator's GetValue returns a SimpleTypeUnion, and only its AsInt16 member is
            // handed back.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt16;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsInt16;
                else
                    value = pData.m_asInt16;
        }

        // int(Int32)
        public void GetValue(ref int value)
        {
            // Example: a Struct point whose m_nAttrDefault record holds 42 returns 42; a scalar
            // point returns m_asInt32.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt32;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsInt32;
                else
                    value = pData.m_asInt32;
        }

        // long(Int64)
        public void GetValue(ref long value)
        {
            // No check is made that the point's type matches long; the branch decides which member
            // is read.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt64;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsInt64;
                else
                    value = pData.m_asInt64;
        }

        // float(Single)
        public void GetValue(ref float value)
        {
            // Same three-way read for float values.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsSingle;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsSingle;
                else
                    value = pData.m_asSingle;
        }

        // double(Double)
        public void GetValue(ref double value)
        {
            // Same three-way read for double values.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDouble;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsDouble;
                else
                    value = pData.m_asDouble;
        }

        // bool(Boolean)
        public void GetValue(ref bool value)
        {
            // The bool comes from the record at m_nAttrDefault when the point is a Struct.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsBoolean;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsBoolean;
                else
                    value = pData.m_asBoolean;
        }

        // decimal(Decimal)
        public void GetValue(ref decimal value)
        {
            // For scalar points below Struct the raw m_asDecimal field is returned.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDecimal;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsDecimal;
                else
                    value = pData.m_asDecimal;
        }

        // DateTime(DateTime)
        public void GetValue(ref DateTime value)
        {
            // The DateTime is returned as stored, with the Kind it was given.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDateTime;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsDateTime;
                else
                    value = pData.m_asDateTime;
        }

        // String(String)
        public void GetValue(ref string value)
        {
            // Points below Struct yield string.Empty rather than null, in line with the string
            // setters that ignore such points.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsString;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nAttrDefault).AsString;
                else
                    value = string.Empty;
        }

        // по позиции

        // byte(Byte)
        public void GetValue(ref byte value, int nPos)
        {
            // Positional read: for a Struct point the record comes from the chain head
            // m_nNextPoint plus nPos. Any other point ignores nPos.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsByte;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsByte;
                else
                    value = pData.m_asByte;
        }

        // short(Int16)
        public void GetValue(ref short value, int nPos)
        {
            // nPos is passed to the registrator without a check here.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt16;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsInt16;
                else
                    value = pData.m_asInt16;
        }

        // int(Int32)
        public void GetValue(ref int value, int nPos)
        {
            // Example: point.GetValue(ref n, 0) on a Struct point reads position 0 relative to
            // m_nNextPoint; on an Int32 point it just returns m_asInt32.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt32;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsInt32;
                else
                    value = pData.m_asInt32;
        }

        // long(Int64)
        public void GetValue(ref long value, int nPos)
        {
            // Same positional read for long values.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt64;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsInt64;
                else
                    value = pData.m_asInt64;
        }

        // float(Single)
        public void GetValue(ref float value, int nPos)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsSingle;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsSingle;
                else
                    value = pData.m_asSingle;
        }

        // double(Double)
        public void GetValue(ref double value, int nPos)
        {
            // Same positional read for double values.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDouble;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsDouble;
                else
                    value = pData.m_asDouble;
        }

        // bool(Boolean)
        public void GetValue(ref bool value, int nPos)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsBoolean;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsBoolean;
                else
                    value = pData.m_asBoolean;
        }

        // decimal(Decimal)
        public void GetValue(ref decimal value, int nPos)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDecimal;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsDecimal;
                else
                    value = pData.m_asDecimal;
        }

        // DateTime(DateTime)
        public void GetValue(ref DateTime value, int nPos)
        {
            // Same positional read for DateTime values.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDateTime;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsDateTime;
                else
                    value = pData.m_asDateTime;
        }

        // String(String)
        public void GetValue(ref string value, int nPos)
        {
            // Scalar points below Struct return string.Empty no matter which position is asked
            // for.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsString;
            else
                if (pData.m_nType == ETypeCode.Struct)
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nPos).AsString;
                else
                    value = string.Empty;
        }

        // по имени аттрибута

        // byte(Byte)
        public void GetValue(ref byte value, PointManager.CComplexType cCt, string sAttr)
        {
            // By-name read: cCt and sAttr are used only when the point is a Struct.
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsByte;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // The attribute ID from the complex type becomes the chain position.
                    int nAttr = cCt.FindAttrID(sAttr);
                    // An unknown name throws before value is assigned, so the caller's variable
                    // keeps its previous content.
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsByte;
                }
                else
                    value = pData.m_asByte;
        }

        // short(Int16)
        public void GetValue(ref short value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt16;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // A null cCt on a Struct point fails here as an instance call on null.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsInt16;
                }
                else
                    value = pData.m_asInt16;
        }

        // int(Int32)
        public void GetValue(ref int value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt32;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    // Example: with FindAttrID giving 1, the int at position 1 of this point's
                    // chain is returned.
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsInt32;
                }
                else
                    value = pData.m_asInt32;
        }

        // long(Int64)
        public void GetValue(ref long value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsInt64;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsInt64;
                }
                else
                    value = pData.m_asInt64;
        }

        // float(Single)
        public void GetValue(ref float value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsSingle;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsSingle;
                }
                else
                    value = pData.m_asSingle;
        }

        // double(Double)
        public void GetValue(ref double value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDouble;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    // The lookup happens on every call; repeated reads of the same name pay for
                    // FindAttrID each time.
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsDouble;
                }
                else
                    value = pData.m_asDouble;
        }

        // bool(Boolean)
        public void GetValue(ref bool value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsBoolean;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsBoolean;
                }
                else
                    value = pData.m_asBoolean;
        }

        // decimal(Decimal)
        public void GetValue(ref decimal value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDecimal;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsDecimal;
                }
                else
                    value = pData.m_asDecimal;
        }

        // DateTime(DateTime)
        public void GetValue(ref DateTime value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsDateTime;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    // The DateTime at the resolved position is returned unchanged.
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsDateTime;
                }
                else
                    value = pData.m_asDateTime;
        }

        // String(String)
        public void GetValue(ref string value, PointManager.CComplexType cCt, string sAttr)
        {
            if (pData.m_nType > ETypeCode.Struct)
                value = pData.AsString;
            else
                if (pData.m_nType == ETypeCode.Struct)
                {
                    int nAttr = cCt.FindAttrID(sAttr);
                    if (nAttr == -1)
                        throw new TDS.Tools.Exceptions.NotFoundException(sAttr);
                    // A found attribute returns the record's AsString; scalar points below Struct
                    // fall through to string.Empty.
                    value = PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, nAttr).AsString;
                }
                else
                    value = string.Empty;
        }
        #endregion

        #region Методятся только для реплик
        /// <summary>
        ///  установка простого значения (для реплик)
        /// </summary>
        /// <param name="sPt"></param>
        public void SetValue(SimpleTypeUnion sPt)
        {
            // Dispatches on the incoming union's own TypeCode to choose the typed overload, which
            // then routes by this point's type code. For instance an Int32 union holding 42 calls
            // SetValue(int) with 42. Codes other than the ten listed match no case, and the call
            // does nothing.
            switch (sPt.TypeCode)
            {
                case ETypeCode.Byte:
                    {
                        SetValue(sPt.AsByte);
                    }
                    break;
                case ETypeCode.Int16:
                    {
                        SetValue(sPt.AsInt16);
                    }
                    break;
                case ETypeCode.Int32:
                    {
                        SetValue(sPt.AsInt32);
                    }
                    break;
                case ETypeCode.Int64:
                    {
                        SetValue(sPt.AsInt64);
                    }
                    break;
                case ETypeCode.Single:
                    {
                        SetValue(sPt.AsSingle);
                    }
                    break;
                case ETypeCode.Double:
                    {
                        SetValue(sPt.AsDouble);
                    }
                    break;
                case ETypeCode.Boolean:
                    {
                        SetValue(sPt.AsBoolean);
                    }
                    break;
                case ETypeCode.Decimal:
                    {
                        SetValue(sPt.AsDecimal);
                    }
                    break;
                case ETypeCode.DateTime:
                    {
                        SetValue(sPt.AsDateTime);
                    }
                    break;
                // A String union goes to SetValue(string), which ignores it on points whose code
                // is below Struct.
                case ETypeCode.String:
                    {
                        SetValue(sPt.AsString);
                    }
                    break;
            }
        }

        /// <summary>
        ///  установка простого значения (для реплик)
        /// </summary>
        /// <param name="sPt"></param>
        /// <param name="nPos"></param>
        public void SetValue(SimpleTypeUnion sPt, int nPos)
        {
            // Same dispatch with a chain position; nPos only matters when this point is a Struct.
            // The indexer setter calls this overload.
            switch (sPt.TypeCode)
            {
                case ETypeCode.Byte:
                    {
                        SetValue(sPt.AsByte, nPos);
                    }
                    break;
                case ETypeCode.Int16:
                    {
                        SetValue(sPt.AsInt16, nPos);
                    }
                    break;
                case ETypeCode.Int32:
                    {
                        SetValue(sPt.AsInt32, nPos);
                    }
                    break;
                case ETypeCode.Int64:
                    {
                        SetValue(sPt.AsInt64, nPos);
                    }
                    break;
                case ETypeCode.Single:
                    {
                        SetValue(sPt.AsSingle, nPos);
                    }
                    break;
                case ETypeCode.Double:
                    {
                        SetValue(sPt.AsDouble, nPos);
                    }
                    break;
                case ETypeCode.Boolean:
                    {
                        SetValue(sPt.AsBoolean, nPos);
                    }
                    break;
                case ETypeCode.Decimal:
                    {
                        SetValue(sPt.AsDecimal, nPos);
                    }
                    break;
                case ETypeCode.DateTime:
                    {
                        SetValue(sPt.AsDateTime, nPos);
                    }
                    break;
                case ETypeCode.String:
                    {
                        SetValue(sPt.AsString, nPos);
                    }
                    break;
            }
        }

        /// <summary>
        ///  установка простого значения (для реплик)
        /// </summary>
        /// <param name="sPt"></param>
        /// <param name="cCt"></param>
        /// <param name="sAttr"></param>
        public void SetValue(SimpleTypeUnion sPt, PointManager.CComplexType cCt, string sAttr)
        {
            // Same dispatch by attribute name. On a Struct point an unknown sAttr throws
            // NotFoundException from the typed overload.
            switch (sPt.TypeCode)
            {
                case ETypeCode.Byte:
                    {
                        SetValue(sPt.AsByte, cCt, sAttr);
                    }
                    break;
                case ETypeCode.Int16:
                    {
                        SetValue(sPt.AsInt16, cCt, sAttr);
                    }
                    break;
                case ETypeCode.Int32:
                    {
                        SetValue(sPt.AsInt32, cCt, sAttr);
                    }
                    break;
                case ETypeCode.Int64:
                    {
                        SetValue(sPt.AsInt64, cCt, sAttr);
                    }
                    break;
                case ETypeCode.Single:
                    {
                        SetValue(sPt.AsSingle, cCt, sAttr);
                    }
                    break;
                case ETypeCode.Double:
                    {
                        SetValue(sPt.AsDouble, cCt, sAttr);
                    }
                    break;
                case ETypeCode.Boolean:
                    {
                        SetValue(sPt.AsBoolean, cCt, sAttr);
                    }
                    break;
                case ETypeCode.Decimal:
                    {
                        SetValue(sPt.AsDecimal, cCt, sAttr);
                    }
                    break;
                case ETypeCode.DateTime:
                    {
                        SetValue(sPt.AsDateTime, cCt, sAttr);
                    }
                    break;
                case ETypeCode.String:
                    {
                        SetValue(sPt.AsString, cCt, sAttr);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        ///  клонирование точки
        /// </summary>
        /// <returns></returns>
        public SDataPoint Clone()
        {
            // MemberwiseClone on a struct boxes it and returns a shallow copy, which is unboxed
            // here. Every field, including registrator indexes inside pData, is copied as is, so
            // scalar points need nothing more.
            SDataPoint sPtResult = (SDataPoint)MemberwiseClone();
            // Only strings and struct chains refer to registrator slots, and those would otherwise
            // be shared with the original, so these two cases get new slots below.
            if (pData.TypeCode == ETypeCode.String)
            {
                // A string value is rebuilt through MakeSympleType so that it gets a fresh string
                // slot. The other fields stay as copied, and the text is then carried over.
                sPtResult.pData = PointManager.CComplexType.MakeSympleType(ETypeCode.String).pData;
                sPtResult.pData.AsString = pData.AsString;
            }
            else
                if (pData.TypeCode == ETypeCode.Struct)
                {
                    // nNext walks the original chain, and nPtNext holds the copy's current record.
                    // The callback below captures both and updates them for the next loop turn.
                    int nNext = pData.m_nNextPoint;
                    //------- разместить первую
                    if (pData.m_nNextPoint != -1)
                    {
                        // размещаем следующую
                        int nPtNext;
                        // The copy's head still holds the original's index from MemberwiseClone.
                        // Here it is overwritten with the index AllocVariant writes back, giving
                        // the copy its own first record.
                        PointManager.CVariantRegistrator.Instance.AllocVariant(ref sPtResult.pData.m_nNextPoint);
                        nPtNext = sPtResult.pData.m_nNextPoint;
                        // Worked trace: original chain 5 → 9 → end (-1), new records 12 and 13.
                        // Turn one copies record 5 into 12, allocates 13 because 5 has a
                        // successor, and links 12 → 13. Turn two copies 9 into 13, finds no
                        // successor, links 13 → -1, and sets nNext to -1, ending the loop.
                        do
                        {
                            // nPtNext is evaluated as the target argument before the callback
                            // runs. The callback can therefore reassign nPtNext to the next new
                            // record without redirecting the current write.
                            PointManager.CVariantRegistrator.Instance.SetValue(nPtNext, delegate(ref SimpleTypeUnion st)
                                {
                                    // The whole original record is copied first, including its
                                    // successor link and string slot; both are replaced below.
                                    st = PointManager.CVariantRegistrator.Instance.GetValue(nNext);
                                    // A successor record is allocated only when the original has
                                    // one; otherwise -1 ends the copied chain.
                                    if (st.m_nNextPoint != -1)
                                        PointManager.CVariantRegistrator.Instance.AllocVariant(ref nPtNext);
                                    else
                                        nPtNext = -1;
                                    // A string element would still point at the original's string
                                    // slot. The text is saved, a new slot is allocated into
                                    // m_nStrPos and m_nPullNumber, and the text is written back
                                    // into it.
                                    if (st.TypeCode == ETypeCode.String)
                                    {
                                        string sValue = st.AsString;
                                        PointManager.CStringRegistrator.Instance.AllocString(ref st.m_nStrPos, ref st.m_nPullNumber);
                                        st.AsString = sValue;
                                    }
                                    // The original successor must be read from st here, before the
                                    // next line overwrites m_nNextPoint with the copy's link.
                                    nNext = st.m_nNextPoint;
                                    st.m_nNextPoint = nPtNext;
                                });
                        } while (nNext != -1);
                    }
                }
            // For a Struct point, m_vType and the other head fields stay as MemberwiseClone copied
            // them. A chain head of -1 means nothing was allocated.
            return sPtResult;
        }

        /// <summary>
        ///  размер значения
        /// </summary>
        public int Size
        {
            get
            {
                // Within this struct nSize is only copied, saved and loaded; nothing here derives
                // it from the value.
                return nSize;
            }
        }
        /// <summary>
        ///  значение точки
        /// </summary>
        public SimpleTypeUnion Value
        {
            // Returns pData as stored whatever nSize is. For a Struct point that is the head
            // record holding m_nNextPoint and m_vType, not an element.
            get
            {
                if (nSize == 1)
                    return pData;

                return pData;
            }
        }
        /// <summary>
        ///  доступ по индексу
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public SimpleTypeUnion this[int index]
        {
            get
            {
                // For a Struct point the index is a chain position read from the registrator. For
                // any other point it is ignored and the whole union is returned, so p[0] and p[3]
                // are equal.
                if (pData.m_nType == ETypeCode.Struct)
                    return PointManager.CVariantRegistrator.Instance.GetValue(pData.m_nNextPoint, index);
                else
                    return pData;
            }
            set
            {
                // The setter dispatches on the incoming union's TypeCode via the positional
                // replica overload. A union whose code is not one of the ten handled types leaves
                // the point unchanged.
                SetValue(value, index);
            }
        }

        /// <summary>
        ///  очищение всех ссылок и т.п.
        /// </summary>
        public void Kill()
        {
            // особая очистка для комплексных типов
            if (pData.m_nType == ETypeCode.Struct)
            {
                // Walks the chain from its head, returning every record to CVariantRegistrator.
                int nPoint = pData.m_nNextPoint;
                while (nPoint != -1)
                {
                    // The successor index is read before ReleaseVariant, so the walk does not
                    // depend on a record's contents after it has been released.
                    int nNext = PointManager.CVariantRegistrator.Instance.GetValue(nPoint).m_nNextPoint;
                    PointManager.CVariantRegistrator.Instance.ReleaseVariant(nPoint);
                    nPoint = nNext;
                }
            }
            else // осбая очисктка для строк
                if (pData.m_nType == ETypeCode.String)
                {
                    // A string point returns its slot, identified by the pair m_nStrPos and
                    // m_nPullNumber.
                    PointManager.CStringRegistrator.Instance.ReleaseString(pData.m_nStrPos, pData.m_nPullNumber);
                }

            // Marking the type Empty makes a second Kill on this instance release nothing.
            // SDataPoint is a value type, so only this copy is marked; other copies of the same
            // point still carry the released indexes.
            pData.m_nType = ETypeCode.Empty;
        }

        /// <summary>
        ///  тип значений
        /// </summary>
        public ETypeCode SimpleType()
        {
            // Returns the raw type code, Empty included after Kill.
            return pData.m_nType;
        }
        /// <summary>
        ///  комплексный тип значений
        /// </summary>
        public Guid ComplexType()
        {
            // m_vType is returned only for Struct points; every other code gives Guid.Empty, which
            // separates scalar points from complex ones.
            if (pData.m_nType == ETypeCode.Struct)
                return pData.m_vType;
            return Guid.Empty;
        }

        #region Сохранение-Загрузка (формат XML)

        /// <summary>
        /// Writes one Point element: its attributes carry the header fields and its content comes
        /// from pData.Save. Load reads the same attribute names back, so renaming one means
        /// changing both.
        /// </summary>
        public void Save(XmlWriter xwriter)
        {
            xwriter.WriteStartElement("Point");

            // A DateTime is stored as its Ticks count in text, which drops DateTime.Kind. Load
            // rebuilds it with new DateTime(ticks), so the Kind comes back Unspecified.
            xwriter.WriteAttributeString("ftTime", ftTime.Ticks.ToString());
            xwriter.WriteAttributeString("ftCTDTime", ftCTDTime.Ticks.ToString());
            // The command is written as its integer value, so Load can cast it back even for
            // numbers that have no name in ECommands.
            xwriter.WriteAttributeString("nCommand", ((int)nCommand).ToString());
            xwriter.WriteAttributeString("nQuality", nQuality.ToString());
            xwriter.WriteAttributeString("nSize", nSize.ToString());

            // The value is written after the attributes, as child content of Point.
            pData.Save(xwriter);

            xwriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the attributes Save wrote. A missing attribute makes the indexer return null and
        /// the .Value access throw. Non-numeric text makes Convert throw, possibly after earlier
        /// fields have already been assigned.
        /// </summary>
        public void Load(XmlNode oNode)
        {
            ftTime = new DateTime(Convert.ToInt64(oNode.Attributes["ftTime"].Value));
            ftCTDTime = new DateTime(Convert.ToInt64(oNode.Attributes["ftCTDTime"].Value));
            nCommand = (ECommands)Convert.ToInt32(oNode.Attributes["nCommand"].Value);
            nQuality = Convert.ToInt32(oNode.Attributes["nQuality"].Value);
            nSize = Convert.ToInt32(oNode.Attributes["nSize"].Value);

            // Only the first child named Value goes to pData.Load. Later Value children are
            // ignored, and with none pData keeps its previous content.
            foreach (XmlNode xmlChild in oNode)
            {
                if (xmlChild.Name == "Value")
                {
                    pData.Load(xmlChild);
                    break;
                }
            }
        }

        #endregion

        #region Binary сериализация (быстрый сервис)
        /// <summary>
        /// Serialises the header in the fixed order ftTime, ftCTDTime, command as Int32, quality,
        /// size, and then the value via pData.WriteValue. SetData reads in exactly this order, so
        /// the two must change together. This order differs from the memory layout, where ftCTDTime
        /// comes first.
        /// </summary>
        public byte[] GetData()
        {
            FastMemoryStream oStream = new FastMemoryStream();
            oStream.Write(this.ftTime);
            oStream.Write(this.ftCTDTime);
            oStream.Write((int)this.nCommand);
            oStream.Write(this.nQuality);
            oStream.Write(this.nSize);
            // The value goes last, so the header can be read without knowing how long the value
            // encoding is.
            pData.WriteValue(oStream);
            return oStream.ToArray();
        }

        public void SetData(byte[] data)
        {
            FastMemoryStream oStream = new FastMemoryStream(data);
            // An empty array leaves the point unchanged; otherwise every header field is
            // overwritten in GetData's order.
            if (oStream.Length > 0)
            {
                this.ftTime = oStream.ReadDateTime();
                this.ftCTDTime = oStream.ReadDateTime();
                this.nCommand = (ECommands)oStream.ReadInt32();
                this.nQuality = oStream.ReadInt32();
                this.nSize = oStream.ReadInt32();
                // The rest of the stream is handed to pData.ReadValue, matching WriteValue in
                // GetData.
                pData.ReadValue(oStream);
            }
        }
        #endregion
    };
}
