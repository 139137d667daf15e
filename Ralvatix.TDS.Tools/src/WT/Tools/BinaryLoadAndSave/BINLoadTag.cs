/*
 * Reads one tag of a binary tag tree directly out of a shared FastMemoryStream, decoding its
 * header, attributes, value and children on demand. Each tag record starts with a stamp and six
 * int32 fields, which give the tag's name and the offsets of its namespace block, first child,
 * first attribute, value and next sibling; an offset of 0 means absent. Children and attributes
 * are singly linked lists of such offsets, walked lazily and cached the first time they are
 * needed. Every value record is a marker byte followed by its payload, and each typed reader seeks
 * to the record first, so calls can come in any order. GetInnerData and GetTypedInnerData copy the
 * tag and its whole subtree into a fresh BINDataSaver, either as strings only or with types kept.
 */
using System;
using Ralvatix.WT.Tools.BinaryLoadAndSave;
using System.IO;
using System.Collections.Generic;

namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
  class BINLoadTag : IDataLoadTag
  {
    #region Members

    /// <summary>
    /// Integer name id of the tag, compared against WTTagNamespace-independent ids in GetTags.
    /// </summary>
    readonly int             _nName;
    /// <summary>
    /// Offset of the first attribute record, or 0 when the tag has no attributes.
    /// </summary>
    readonly int             _nAttributes;
    /// <summary>
    /// Offset of the first child tag record, or 0 when the tag has no children.
    /// </summary>
    readonly int             _nTags;
    /// <summary>
    /// Offset of the tag's own value record, or 0 when it has none.
    /// </summary>
    readonly int             _nValues;
    /// <summary>
    /// Offset of the following sibling tag, used by the parent's Tags loop, or 0 for the last
    /// sibling.
    /// </summary>
    readonly int             _nNextTag;
    /// <summary>
    /// Offset of the namespace block holding two string-record offsets (assembly and type name), or
    /// 0 to use the inherited namespace.
    /// </summary>
    readonly int             _nNamespace;
    readonly WTTagNamespace  _tagNamespace;
    /// <summary>
    /// Stream shared with the parent and all child tags; every read sets Position first because
    /// other tags move it too.
    /// </summary>
    readonly FastMemoryStream _pStream;

    /// <summary>
    /// Lazily filled list of child tags, built on the first Tags access and reused after that.
    /// </summary>
    System.Collections.ObjectModel.Collection<IDataLoadTag>     _pChilds;
    /// <summary>
    /// Lazily built map from attribute name to the offset of that attribute's value record.
    /// </summary>
    Dictionary<int, int>   _pAttributes;

    #endregion

    #region ILoadedTag Members

    /// <summary>
    /// Every GetAttribute overload works the same way: ContainsAttributes builds the attribute
    /// index if needed, and a missing name becomes the -1 sentinel, so ReadValue returns false with
    /// the type's default value instead of throwing.
    /// </summary>
    public bool GetAttribute(int nAttrName, out string sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out bool sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out DateTime sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out decimal sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out double sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out float sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out int sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out long sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out Guid sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out byte[] sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName) ? _pAttributes[nAttrName] : -1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out byte sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out short sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out TimeSpan sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName)?_pAttributes[nAttrName]:-1, out sValue);
    }


    /// <summary>
    /// Returns false with a null value and the Unknown type when the tag has no value record.
    /// </summary>
    public bool GetTypedValue(out Object oValue, out BinValue.BinValueTypes oType)
    {
      return ReadTypedValue(_nValues != 0?_nValues:-1,out oValue, out oType);
    }

    /// <summary>
    /// Every GetValue overload maps a zero value offset to -1, so a tag without a value yields
    /// false and the type's default; a value stored under a different marker also yields false.
    /// </summary>
    public bool GetValue(out string sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out bool sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out DateTime sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out decimal sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out double sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out float sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out int sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out long sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out Guid sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out byte[] sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out byte sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out short sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    public bool GetValue(out TimeSpan sValue)
    {
      return ReadValue(_nValues != 0 ? _nValues : -1, out sValue);
    }

    #endregion

    #region Read Value

    /// <summary>
    /// Seeks to the record and reads its marker to choose the matching typed reader, which seeks
    /// back to nOffset and re-checks its own numeric marker; only when that reader succeeds are the
    /// boxed value and the type reported.
    /// </summary>
    bool ReadTypedValue(long nOffset, out Object oValue, out BinValue.BinValueTypes oType)
    {
      oValue = null;
      oType = BinValue.BinValueTypes.Unknown;
      if (nOffset == -1) return false;
      _pStream.Position = nOffset;
      // ReadByte returns an int, so it is narrowed to a byte before the cast to the enum.
      var tType = (BinValue.BinValueTypes)(byte)_pStream.ReadByte();
      switch (tType)
      {
        case BinValue.BinValueTypes.String:
          string sTemp;
          if (!ReadValue(nOffset, out sTemp)) return false;
          oValue = sTemp;
          break;
        case BinValue.BinValueTypes.Boolean:
          bool bTemp;
          if (!ReadValue(nOffset, out bTemp)) return false;
          oValue = bTemp;
          break;
        case BinValue.BinValueTypes.DateTime:
          DateTime dtTemp;
          if (!ReadValue(nOffset, out dtTemp)) return false;
          oValue = dtTemp;
          break;
        case BinValue.BinValueTypes.Decimal:
          decimal decTemp;
          if (!ReadValue(nOffset, out decTemp)) return false;
          oValue = decTemp;
          break;
        case BinValue.BinValueTypes.Double:
          double dblTemp;
          if (!ReadValue(nOffset, out dblTemp)) return false;
          oValue = dblTemp;
          break;
        case BinValue.BinValueTypes.Float:
          float fTemp;
          if (!ReadValue(nOffset, out fTemp)) return false;
          oValue = fTemp;
          break;
        case BinValue.BinValueTypes.Int32:
          int iTemp;
          if (!ReadValue(nOffset, out iTemp)) return false;
          oValue = iTemp;
          break;
        case BinValue.BinValueTypes.Int64:
          long lTemp;
          if (!ReadValue(nOffset, out lTemp)) return false;
          oValue = lTemp;
          break;
        case BinValue.BinValueTypes.Guid:
          Guid gTemp;
          if (!ReadValue(nOffset, out gTemp)) return false;
          oValue = gTemp;
          break;
        case BinValue.BinValueTypes.ByteArray:
          byte[] baTemp;
          if (!ReadValue(nOffset, out baTemp)) return false;
          oValue = baTemp;
          break;
        case BinValue.BinValueTypes.Byte:
          byte bByTemp;
          if (!ReadValue(nOffset, out bByTemp)) return false;
          oValue = bByTemp;
          break;
        case BinValue.BinValueTypes.Int16:
          short bI16Temp;
          if (!ReadValue(nOffset, out bI16Temp)) return false;
          oValue = bI16Temp;
          break;
        case BinValue.BinValueTypes.TimeSpan:
          TimeSpan pTempSpan;
          if (!ReadValue(nOffset, out pTempSpan)) return false;
          oValue = pTempSpan;
          break;
        // Markers with no case here give false and leave oType as Unknown.
        default:
          return false;
      }
      // oType is assigned only after a successful read, so callers see Unknown on every failure
      // path.
      oType = tType;
      return true;
    }

    /// <summary>
    /// Each typed ReadValue below follows the same pattern: -1 means absent, and a marker byte that
    /// differs from the one expected for the type gives false and a default value without reading
    /// the payload. For strings the marker is 1.
    /// </summary>
    bool ReadValue(long nOffset, out string sValue)
    {
      if(nOffset == -1)
      {
        sValue = String.Empty;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 1) // System string
      {
        sValue = String.Empty;
        return false;
      }
      // The payload format is whatever FastMemoryStream.ReadString expects; this method only
      // checks the marker.
      sValue = _pStream.ReadString();
      return true;
    }

    bool ReadValue(long nOffset, out bool sValue)
    {
      if(nOffset == -1)
      {
        sValue = false;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 2) // System boolean
      {
        sValue = false;
        return false;
      }
      sValue = _pStream.ReadBoolean();
      return true;
    }

    bool ReadValue(long nOffset, out DateTime sValue)
    {
      if(nOffset == -1)
      {
        sValue = DateTime.MinValue;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 3) // System DateTime
      {
        sValue = DateTime.MinValue;
        return false;
      }
      // Marker 3; the payload is decoded by FastMemoryStream.ReadDateTime, and a failed check
      // yields DateTime.MinValue.
      sValue = _pStream.ReadDateTime();
      return true;
    }

    bool ReadValue(long nOffset, out decimal sValue)
    {
      if(nOffset == -1)
      {
        sValue = 0M;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 4) // System decimal
      {
        sValue = 0M;
        return false;
      }
      // Marker 4 selects a decimal payload.
      sValue = _pStream.ReadDecimal();
      return true;
    }

    bool ReadValue(long nOffset, out double sValue)
    {
      if(nOffset == -1)
      {
        sValue = 0;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 5) // System double
      {
        sValue = 0;
        return false;
      }
      // Marker 5 is double and marker 6 below is float, so a float record cannot be read through
      // the double overload.
      sValue = _pStream.ReadDouble();
      return true;
    }

    bool ReadValue(long nOffset, out float sValue)
    {
      if(nOffset == -1)
      {
        sValue = 0f;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 6) // System float
      {
        sValue = 0f;
        return false;
      }
      sValue = _pStream.ReadSingle();
      return true;
    }

    bool ReadValue(long nOffset, out int sValue)
    {
      if(nOffset == -1)
      {
        sValue = 0;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 7) // System int
      {
        sValue = 0;
        return false;
      }
      // Marker 7 is a 32-bit integer and marker 8 below is a 64-bit one; there is no widening
      // between them.
      sValue = _pStream.ReadInt32();
      return true;
    }

    bool ReadValue(long nOffset, out long sValue)
    {
      if(nOffset == -1)
      {
        sValue = 0L;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 8) // System long
      {
        sValue = 0L;
        return false;
      }
      sValue = _pStream.ReadInt64();
      return true;
    }

    bool ReadValue(long nOffset, out Guid sValue)
    {
      if(nOffset == -1)
      {
        sValue = Guid.Empty;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 9) // System guid
      {
        sValue = Guid.Empty;
        return false;
      }
      // Marker 9; a mismatch yields Guid.Empty.
      sValue = _pStream.ReadGuid();
      return true;
    }

    bool ReadValue(long nOffset, out byte[] sValue)
    {
      if(nOffset == -1)
      {
        sValue = null;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 10) // System byte[]
      {
        sValue = null;
        return false;
      }
      // Marker 10; on failure the out value is null rather than an empty array.
      sValue = _pStream.ReadByteArray();
      return true;
    }
    
    /// <summary>
    /// Accepts the same marker 10 as the byte[] overload, reads an int32 length itself, and copies
    /// that many bytes into a new FastMemoryStream in 8192-byte chunks, e.g. a length of 20000
    /// copies 8192, 8192, then 3616.
    /// </summary>
    bool ReadValue(long nOffset, out Stream sValue)
    {
      if(nOffset == -1)
      {
        sValue = null;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 10) // System byte[]
      {
        sValue = null;
        return false;
      }
      var pSize = _pStream.ReadInt32();
      // The returned stream is new and owned by the caller.
      sValue = new FastMemoryStream();
      var pBytes = new byte[8192];
      while (pSize > 0)
      {
        var nCurrent = pSize < 8192 ? pSize : 8192;
        _pStream.Read(pBytes,0,nCurrent);
        sValue.Write(pBytes,0, nCurrent);
        pSize -= nCurrent;
      }
      // Rewound so the caller can read the copied bytes from the start.
      sValue.Position = 0;
      return true;
    }
    

    /// <summary>
    /// Reads the marker-10 record as a stream and runs it through BinaryFormatter.Deserialize; the
    /// temporary stream is disposed after deserializing. Takes an int offset, which is what the
    /// dictionary lookup or -1 in the Object GetAttribute overload supplies.
    /// </summary>
    bool ReadValue(int nOffset, out object oValue)
    {
      oValue = null;
      Stream pSream;
      if (!ReadValue(nOffset, out pSream)) return false;
      var pSearializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      oValue = pSearializer.Deserialize(pSream);
      pSream.Dispose();
      return true;
    }

    bool ReadValue(long nOffset, out byte sValue)
    {
      if(nOffset == -1)
      {
        sValue = 0;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 11) // System byte
      {
        sValue = 0;
        return false;
      }
      // Marker 11; the payload is a single byte read straight from the stream.
      sValue = (byte)_pStream.ReadByte();
      return true;
    }

    bool ReadValue(long nOffset, out short sValue)
    {
      if(nOffset == -1)
      {
        sValue = 0;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if(sb != 12)// System short
      {
        sValue = 0;
        return false;
      }
      // Marker 12 selects a 16-bit integer.
      sValue = _pStream.ReadInt16();
      return true;
    }

    private bool ReadValue(long nOffset, out TimeSpan sValue)
    {
      if (nOffset == -1)
      {
        sValue = TimeSpan.Zero;
        return false;
      }
      _pStream.Position = nOffset;
      var sb = (byte)_pStream.ReadByte();
      if (sb != 13) // System TimeSpan
      {
        sValue = TimeSpan.Zero;
        return false;
      }
      // Marker 13 selects a TimeSpan; a missing or mismatched record yields TimeSpan.Zero.
      sValue = _pStream.ReadTimeSpan();
      return true;
    }


    #endregion

    #region Constructor

    /// <summary>
    /// Reads the header from the stream's current position, so callers must set Position to the
    /// start of a tag record before constructing.
    /// </summary>
    public BINLoadTag(FastMemoryStream pStream, WTTagNamespace tagNamespace)
    {
      _pStream = pStream;
      var nStamp = pStream.ReadInt32();

      // The first int32 must equal this fixed stamp; anything else throws ArgumentException before
      // any other field is read.
      if (nStamp!=127947848) throw new ArgumentException("Не верный или разрушенный поток данных");

      // The six header fields are read in this fixed order; they are offsets except _nName.
      _nName            = pStream.ReadInt32();
      _nNamespace       = pStream.ReadInt32();
      _nTags            = pStream.ReadInt32();
      _nAttributes      = pStream.ReadInt32();
      _nValues          = pStream.ReadInt32();
      _nNextTag         = pStream.ReadInt32();

      if (_nNamespace!=0)
      {
        // The namespace block holds two int32 offsets: a string record with an assembly file name
        // and a string record with a type name.
        _pStream.Position = _nNamespace;
        var fSpace = _pStream.ReadInt32();
        var pSpaceTypeOffset = _pStream.ReadInt32();
        _pStream.Position = fSpace;
        string fTemp;
        // The return values are not checked; on failure the strings stay empty and the lookup
        // below throws into the catch.
        ReadValue(fSpace, out fTemp);
        string fTemp2;
        ReadValue(pSpaceTypeOffset, out fTemp2);

        try
        {
          // The extension is stripped before loading by assembly name; the namespace object comes
          // from the type's static field named Instance.
          var pAssembly = System.Reflection.Assembly.Load(Path.GetFileNameWithoutExtension(fTemp));
          var pType = pAssembly.GetType(fTemp2);
          _tagNamespace = (WTTagNamespace)pType.InvokeMember("Instance", System.Reflection.BindingFlags.GetField, null, null, null);
        }
        catch 
        { 
        }
      }
      else
      {
        // Without a namespace block the tag inherits the namespace passed in by its parent, or
        // DefaultNamespace.Instance at the root when null was passed.
        _tagNamespace = tagNamespace ?? DefaultNamespace.Instance;
      }
    }
    #endregion

    #region ILoadedTag Members

    public WTTagNamespace Namespace
    {
      get { return _tagNamespace; }
    }

    public int Name
    {
      get { return _nName; }
    }

    /// <summary>
    /// On first access walks the child list: it seeks to each child offset, constructs a BINLoadTag
    /// there (which reads that child's header), then follows the child's next-sibling offset until
    /// it reaches 0.
    /// </summary>
    public IEnumerable<IDataLoadTag> Tags
    {
      get
      {
        if (_pChilds==null)
        {
          _pChilds = new System.Collections.ObjectModel.Collection<IDataLoadTag>();
          var nNextTag = _nTags;
          while (nNextTag != 0)
          {
            _pStream.Position = nNextTag;
            // Children are handed this tag's resolved namespace, so a child without its own
            // namespace block inherits it.
            var pTag = new BINLoadTag(_pStream, _tagNamespace);
            nNextTag = pTag._nNextTag;
            _pChilds.Add(pTag);
          }
        }
        return _pChilds;
      }
    }

    /// <summary>
    /// Returns a new list of direct children whose Name equals nTypes, in stored order; e.g.
    /// GetTags(5) keeps only children named 5. Grandchildren are not searched.
    /// </summary>
    public IEnumerable<IDataLoadTag> GetTags(int nTypes)
    {
      var uTypeTax = new System.Collections.ObjectModel.Collection<IDataLoadTag>();

      foreach (var loadTag in Tags)
      {
        if (loadTag.Name==nTypes)
          uTypeTax.Add(loadTag);
      }

      return uTypeTax;
    }    

    /// <summary>
    /// Builds the attribute index once by walking the attribute list: each record is a name int32
    /// and a next-attribute offset int32, and ShortPosition, read just after those two integers, is
    /// stored as that attribute's value offset.
    /// </summary>
    void InitAtributes()
    {
      if (_pAttributes==null)
      {
        _pAttributes = new Dictionary<int, int>();

        var nNextAttr = _nAttributes;
        while (nNextAttr != 0)
        {
          _pStream.Position = nNextAttr;
          var nAttrName = _pStream.ReadInt32();
          nNextAttr = _pStream.ReadInt32();
          // Dictionary.Add throws ArgumentException if the same attribute name appears twice in
          // the list.
          _pAttributes.Add(nAttrName, _pStream.ShortPosition);
        }
      }      
    }

    /// <summary>
    /// Forces the index to be built before exposing its keys.
    /// </summary>
    public IEnumerable<int> Attributes
    {
      get
      {
        InitAtributes();
        return _pAttributes.Keys;
      }
    }

    /// <summary>
    /// Also the entry point that builds the attribute index for every GetAttribute overload.
    /// </summary>
    public bool ContainsAttributes(int nAttrName)
    {
      InitAtributes();
      return _pAttributes.ContainsKey(nAttrName);
    }

    public bool GetAttribute(int nAttrName, out Stream sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName) ? _pAttributes[nAttrName] : -1, out sValue);
    }

    public bool GetAttribute(int nAttrName, out Object sValue)
    {
      return ReadValue(ContainsAttributes(nAttrName) ? _pAttributes[nAttrName] : -1, out sValue);
    }

    /// <summary>
    /// Typed counterpart used when copying attributes with their types intact.
    /// </summary>
    bool GetTypedAttribute(int nAttrName, out Object oValue, out BinValue.BinValueTypes oType)
    {
      return ReadTypedValue(ContainsAttributes(nAttrName) ? _pAttributes[nAttrName] : -1, out oValue, out oType);
    }

    #endregion

    #region IRawLoadGetter Members

    /// <summary>
    /// Copies this tag and its subtree into a new data set written by BINDataSaver, keeping only
    /// string-marked data: GetAttribute(out string) and GetValue(out string) fail for any other
    /// marker, so non-string attributes and values are skipped.
    /// </summary>
    public ISavedData GetInnerData()
    {
      ISavedData pNewData;
      using (var pDataSaver = new BINDataSaver(out pNewData))
      {
        // A namespace is written only when this tag's namespace name differs from the default one.
        var pTag = Namespace.Name!=DefaultNamespace.Instance.Name? new WTSTag(pDataSaver, Name, Namespace) : new WTSTag(pDataSaver, Name);

        InitAtributes();
        string pTemp;
        foreach (var attribute in Attributes)
        {
          if (GetAttribute(attribute, out pTemp))
          {
            pDataSaver.WriteAttribute(attribute, pTemp);
          }
        }

        // WriteTag skips entries that are not BINLoadTag, because the as cast gives null.
        foreach (var loadTag in Tags)
        {
          WriteTag(pDataSaver, loadTag as BINLoadTag, _tagNamespace);
        }

        // The return value is ignored; a missing or non-string value leaves pTemp empty and is
        // filtered out by the null-or-empty test.
        GetValue(out pTemp);

        if (!String.IsNullOrEmpty(pTemp))
          pDataSaver.WriteValue(pTemp);

        // The WTSTag is disposed inside the using block, so it is disposed before the saver.
        pTag.Dispose();
      }
      return pNewData;
    }

    /// <summary>
    /// Same copy as GetInnerData, but attributes, child values and the tag's own value keep their
    /// BinValueTypes, so all thirteen marker types survive the copy.
    /// </summary>
    public ISavedData GetTypedInnerData()
    {
      ISavedData pNewData;
      using (var pDataSaver = new BINDataSaver(out pNewData))
      {
        var pTag = Namespace.Name != DefaultNamespace.Instance.Name  ? new WTSTag(pDataSaver, Name, Namespace) : new WTSTag(pDataSaver, Name);

        InitAtributes();
        Object pTemp;
        BinValue.BinValueTypes pTypeTemp;
        foreach (var attribute in Attributes)
        {
          if (GetTypedAttribute(attribute, out pTemp, out pTypeTemp))
          {
            pDataSaver.WriteTypedAttribute(attribute, pTemp, pTypeTemp);
          }
        }

        // The explicit cast relies on Tags only ever containing BINLoadTag instances, which is how
        // the list is built.
        foreach (BINLoadTag loadTag in Tags)
        {
          WriteTypedTag(pDataSaver, loadTag, _tagNamespace);
        }

        GetTypedValue(out pTemp, out pTypeTemp);

        // GetTypedValue leaves pTemp null on any failure, so a missing value is not written.
        if (pTemp != null)
          pDataSaver.WriteTypedValue(pTemp, pTypeTemp);

        pTag.Dispose();
      }
      return pNewData;
    }

    /// <summary>
    /// Formats the tag's value as text whatever its marker: booleans become "1" or "0", byte arrays
    /// become uppercase hex without dashes (bytes 0x0A,0xFF give "0AFF"), DateTime and TimeSpan
    /// become their tick counts, and numbers use the invariant culture (1.5 stays "1.5"). An
    /// unknown marker or no value gives an empty string.
    /// </summary>
    public  string GetValue()
    {
      var sValue = String.Empty;
      if (_nValues != 0)
      {
        _pStream.Position = _nValues;
        var bType = (byte)_pStream.ReadByte();
        switch (bType)
        {
          case 1:
            sValue = _pStream.ReadString();
            break;

          case 2:
            sValue = (_pStream.ReadBoolean()) ? "1" : "0";
            break;

          case 11:
            // ReadByte returns an int here, so the invariant-culture string is of the int.
            var bb = _pStream.ReadByte();
            sValue = bb.ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 10:
            sValue = BitConverter.ToString(_pStream.ReadByteArray()).Replace("-", String.Empty);
            break;

          case 3:
            sValue = _pStream.ReadDateTime().Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 4:
            sValue = _pStream.ReadDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 5:
            sValue = _pStream.ReadDouble().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 6:
            sValue = _pStream.ReadSingle().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 9:
            sValue = _pStream.ReadGuid().ToString();
            break;

          case 7:
            sValue = _pStream.ReadInt32().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 8:
            sValue = _pStream.ReadInt64().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 12:
            sValue = _pStream.ReadInt16().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 13:
            sValue = _pStream.ReadTimeSpan().Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;
        }
      }
      return sValue;
    }

    /// <summary>
    /// Uses the same text formatting as GetValue() but for the named attribute's value record; a
    /// missing attribute gives an empty string.
    /// </summary>
    public  string GetAttributeValue(int attributeName)
    {
      var sValue = String.Empty;
      if (ContainsAttributes(attributeName))
      {

        _pStream.Position = _pAttributes[attributeName];
        var bType = (byte)_pStream.ReadByte();
        switch (bType)
        {
          case 1:
            sValue = _pStream.ReadString();
            break;

          case 2:
            sValue = (_pStream.ReadBoolean()) ? "1" : "0";
            break;

          case 11:
            var bb = _pStream.ReadByte();
            sValue = bb.ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 10:
            sValue = BitConverter.ToString(_pStream.ReadByteArray()).Replace("-", String.Empty);
            break;

          case 3:
            sValue = _pStream.ReadDateTime().Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 4:
            sValue = _pStream.ReadDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 5:
            sValue = _pStream.ReadDouble().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 6:
            sValue = _pStream.ReadSingle().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 9:
            sValue = _pStream.ReadGuid().ToString();
            break;

          case 7:
            sValue = _pStream.ReadInt32().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 8:
            sValue = _pStream.ReadInt64().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 12:
            sValue = _pStream.ReadInt16().ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;

          case 13:
            sValue = _pStream.ReadTimeSpan().Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;
        }
      }
      return sValue;
    }

    /// <summary>
    /// Recursively writes a child tag, its string attributes, its children and its string value
    /// into dataSaver; a null saver or a null tag is skipped. The namespace is written only when
    /// the child's namespace name differs from tagNamespace.
    /// </summary>
    void WriteTag(BINDataSaver dataSaver, BINLoadTag savedTag, WTTagNamespace tagNamespace)
    {
      if (dataSaver != null && savedTag != null)
      {
        var pTag = savedTag.Namespace.Name != tagNamespace.Name  ? new WTSTag(dataSaver, savedTag.Name, savedTag.Namespace) : new WTSTag(dataSaver, savedTag.Name);

        savedTag.InitAtributes();
        string pTemp;
        foreach (var attribute in savedTag.Attributes)
        {
          if (savedTag.GetAttribute(attribute, out pTemp))
          {
            dataSaver.WriteAttribute(attribute, pTemp);
          }
        }

        foreach (var loadTag in savedTag.Tags)
        {
          // Each grandchild is compared against its own namespace, so with this argument the
          // condition above is false for it.
          WriteTag(dataSaver, loadTag as BINLoadTag, loadTag.Namespace);
        }

        // Unlike GetInnerData, the value is written whenever the string read succeeds, including
        // an empty string.
        if (savedTag.GetValue(out pTemp))
          dataSaver.WriteValue(pTemp);

        pTag.Dispose();
      }
    }

    /// <summary>
    /// Typed counterpart of WriteTag: copies attributes, children and the value with their
    /// BinValueTypes, recursing once per tree level.
    /// </summary>
    void WriteTypedTag(BINDataSaver dataSaver, BINLoadTag savedTag, WTTagNamespace tagNamespace)
    {
      if (dataSaver != null && savedTag != null)
      {
        var pTag = savedTag.Namespace.Name != tagNamespace.Name ? new WTSTag(dataSaver, savedTag.Name, savedTag.Namespace) : new WTSTag(dataSaver, savedTag.Name);

        savedTag.InitAtributes();

        Object pTemp;
        BinValue.BinValueTypes pTypeTemp;
        foreach (var attribute in savedTag.Attributes)
        {
          if (savedTag.GetTypedAttribute(attribute, out pTemp, out pTypeTemp))
          {
            dataSaver.WriteTypedAttribute(attribute, pTemp, pTypeTemp);
          }
        }
                      
        foreach (BINLoadTag loadTag in savedTag.Tags)
        {
          WriteTypedTag(dataSaver, loadTag, loadTag.Namespace);
        }

        // Only successful typed reads are written, so untyped or unknown markers are dropped.
        if (savedTag.GetTypedValue(out pTemp, out pTypeTemp))
          dataSaver.WriteTypedValue(pTemp, pTypeTemp);

        pTag.Dispose();
      }
    }

    #endregion
  }
}
