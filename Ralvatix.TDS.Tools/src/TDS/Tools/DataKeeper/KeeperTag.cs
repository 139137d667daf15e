/*
 * Holds one tag's identity (input name, name, code, ID, data type GUID, quality) together with an
 * ordered list of KeeperTagAttribute objects whose names AddAttribute keeps unique. The setters
 * drop empty strings, Guid.Empty and negative IDs. The constructors and Clone assign through those
 * setters, so such values leave the fields at their defaults. The save and trend flags of the tag
 * and its attributes combine into IsFullSave and IsTrend, and the filtered enumerators hand out
 * the matching attributes lazily. Clone builds a new tag holding clones of the attributes, and
 * enumerating the tag itself walks all attributes in insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.TDS.Tools.DataKeeper
{
    public class KeeperTag : IEnumerable, ICloneable
    {
        /// <summary>
        /// Like _name and _code, stays empty until a non-empty value is assigned, because the
        /// setter skips null and empty strings.
        /// </summary>
        private string _inputName = string.Empty;
        private string _name = string.Empty;
        private string _code = string.Empty;
        private int _ID;
        private double _quality;
        /// <summary>
        /// Tags save by default. IsFullSave also needs at least one saving attribute before it
        /// reports true.
        /// </summary>
        private bool _isSave = true;
        private Guid _dataTypeGuid = Guid.Empty;
        /// <summary>
        /// Readonly list kept in insertion order. AddAttribute rejects a second attribute whose
        /// name already exists.
        /// </summary>
        private readonly List<KeeperTagAttribute> _attributes = new List<KeeperTagAttribute>();

        /// <summary>
        /// Plain values with no checks. Clone does not copy them, so a cloned tag starts with both
        /// at 0.
        /// </summary>
        private long _idLastPoint;
        private long _idLastPointODB;

        public int ID
        {
            get { return _ID; }
            set
            {
                // Negative values are ignored, so setting ID = -5 leaves the previous ID in place
                // (0 on a new tag).
                if (value >= 0 && value <= int.MaxValue && value != _ID)
                {
                    _ID = value;
                }
            }
        }
        #region Properties

        public string InputName
        {
            get { return _inputName; }
            set
            {
                // Null or empty input leaves the current value in place rather than clearing it.
                if (!String.IsNullOrEmpty(value) && value != _inputName)
                {
                    _inputName = value;
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (!String.IsNullOrEmpty(value) && value != _name)
                {
                    _name = value;
                }
            }
        }

        public string Code
        {
            get { return _code; }
            set
            {
                if (!String.IsNullOrEmpty(value) && value != _code)
                {
                    _code = value;
                }
            }
        }

        public double Quality
        {
            get { return _quality; }
            set
            {
                if (value != _quality)
                {
                    _quality = value;
                }
            }
        }

        /// <summary>
        /// True only if the tag itself saves and at least one attribute saves. A saving tag with no
        /// attributes gives false.
        /// </summary>
        public bool IsFullSave
        {
            get
            {
                if (!_isSave)
                {
                    return false;
                }
                for (int i = 0; i < _attributes.Count; ++i)
                {
                    if (_attributes[i].IsSave)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsSave
        {
            get { return _isSave; }
            set
            {
                if (value != _isSave)
                {
                    _isSave = value;
                }
            }
        }

        /// <summary>
        /// Ignores the tag's own IsSave flag. It is true exactly when TrendAttributeEnumerator
        /// would yield at least one attribute.
        /// </summary>
        public bool IsTrend
        {
            get
            {
                for (int i = 0; i < _attributes.Count; i++)
                {
                    if (_attributes[i].IsTrend && _attributes[i].IsSave)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Guid DataTypeGUID
        {
            get { return _dataTypeGuid; }
            set
            {
                // Guid.Empty cannot be assigned, so once a GUID is set it can be changed but never
                // reset to empty.
                if (value != Guid.Empty && value != _dataTypeGuid)
                {
                    _dataTypeGuid = value;
                }
            }
        }

        public int AttributesCount
        {
            get { return _attributes.Count; }
        }

        /// <summary>
        /// Both accessors check the index against the current count and throw
        /// IndexOutOfRangeException with a formatted message, rather than the
        /// ArgumentOutOfRangeException that List itself would raise.
        /// </summary>
        public KeeperTagAttribute this[int index]
        {
            get
            {
                if (index >= 0 && index < _attributes.Count)
                {
                    return _attributes[index];
                }
                throw new IndexOutOfRangeException(String.Format(Strings.IndexOutOfRangeError, "tag attributes"));
            }
            set
            {
                if (index >= 0 && index < _attributes.Count)
                {
                    // Replaces the entry in place without the duplicate-name check that
                    // AddAttribute performs.
                    _attributes[index] = value;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(Strings.IndexOutOfRangeError, "tag attributes"));
                }
            }
        }

        #endregion

        #region Constructors

        public KeeperTag()
        {
        }

        /// <summary>
        /// Every shorter constructor chains to the eight-argument one with save enabled, quality 0,
        /// ID 0 and no data type unless given.
        /// </summary>
        public KeeperTag(string inputName)
            : this(inputName, String.Empty, String.Empty, true, 0, 0, Guid.Empty, null)
        {

        }

        public KeeperTag(string inputName, string name)
            : this(inputName, name, String.Empty, true, 0, 0, Guid.Empty, null)
        {

        }

        public KeeperTag(string inputName, string name, string code, bool isSave)
            : this(inputName, name, code, isSave, 0, 0, Guid.Empty, null)
        {
        }

        public KeeperTag(string inputName, string name, string code, Guid dataTypeGuid, List<KeeperTagAttribute> attributes)
            : this(inputName, name, code, true, 0, 0, dataTypeGuid, attributes)
        {
        }
        
        public KeeperTag(string inputName, string name, string code, bool isSave, double quality, int id, Guid dataTypeGuid, List<KeeperTagAttribute> attributeList)
        {
            // Assigned through the property setters, so empty strings, Guid.Empty and a negative
            // ID are silently ignored.
            this.InputName = inputName;
            this.Name = name;
            this.Code = code;
            this.IsSave = isSave;
            this.Quality = quality;
            this.ID = id;
            this.DataTypeGUID = dataTypeGuid;
            // A null list leaves the tag without attributes.
            if (attributeList != null)
            {
                bool isAdd;
                foreach (KeeperTagAttribute attribute in attributeList)
                {
                    // Name is already set above, so the error message can name the tag. The first
                    // duplicate attribute name aborts construction, and attributes added before it
                    // have already been added.
                    AddAttribute(attribute,out isAdd);
                    if(!isAdd)
                        throw new Exception(string.Format(Strings.AddAttributeError,attribute.Name,Name));
                }
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Linear scan using exact, case-sensitive string equality. An empty list gives false.
        /// </summary>
        public void IsExistAttributeWithStatedName(string attrName, out bool isExist)
        {
            isExist = false;
            foreach (KeeperTagAttribute attribute in _attributes)
            {
                if (attribute.Name == attrName)
                {
                    isExist = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Add new attribute to attribute list.
        /// </summary>
        /// <param name="attribute">Attribute to add</param>
        /// <param name="isAdd">Result of adding operation</param>
        public void AddAttribute(KeeperTagAttribute attribute, out bool isAdd)
        {
            // attribute must be non-null because its Name is read. On a duplicate name the list is
            // unchanged and isAdd stays false.
            isAdd = false;
            bool isResultExist;
            IsExistAttributeWithStatedName(attribute.Name,out isResultExist);
            if(isResultExist)
                return;
            _attributes.Add(attribute);
            isAdd = true;
        }

        /// <summary>
        /// Remove specified attribute from attribute list
        /// </summary>
        /// <param name="attribute">Attribute to remove</param>
        /// <param name="isRemove">Result of removing operation</param>
        public void RemoveAttribute(KeeperTagAttribute attribute, out bool isRemove)
        {
            isRemove = false;
            bool isResultExist;
            IsExistAttributeWithStatedName(attribute.Name,out isResultExist);
            // Returns with isRemove still false when no attribute has that name.
            if(!isResultExist)
                return;
            _attributes.Remove(attribute);
            isRemove = true;
        }

        /// <summary>
        /// Remove specified attribute by specified name from attribute list
        /// </summary>
        /// <param name="attrName">The name of the attribute</param>
        /// <param name="isRemove">Result of removing operation</param>
        public void RemoveAttributeByName(string attrName, out bool isRemove)
        {
            isRemove = false;
            KeeperTagAttribute attribute;
            // Finds the first attribute with the given name through GetAttributeByName and removes
            // it.
            GetAttributeByName(attrName, out attribute);
            if (attribute == null)
            {
                return;
            }
            _attributes.Remove(attribute);
            isRemove = true;
        }

        /// <summary>
        /// Remove all attributes from attribute list
        /// </summary>
        public void RemoveAllAttributes()
        {
            _attributes.Clear();
        }

        /// <summary>
        /// Get attribute by its name
        /// </summary>
        public void GetAttributeByName(string attrName, out KeeperTagAttribute attribute)
        {
            attribute = null;
            // Returns the first match, or null when none matches. Equals is called on each stored
            // name, so every stored attribute needs a non-null Name.
            for (int i = 0; i < _attributes.Count; i++)
            {
                if (_attributes[i].Name.Equals(attrName))
                {
                    attribute = _attributes[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Enumerator for using "foreach" operator and then we
        /// can iterate all attributes of the tag using "foreach" operator
        /// </summary>
        public IEnumerable AttributesEnumerator 
        {
            // Lazy iterator over the List. It throws InvalidOperationException if attributes are
            // added or removed during enumeration.
            get
            {
                foreach (KeeperTagAttribute attribute in _attributes)
                {
                    yield return attribute;
                }
            }
        }

        /// <summary>
        /// Return attibutes of the tag (trend)
        /// </summary>
        public IEnumerable TrendAttributeEnumerator 
        {
            get
            {
                // Yields attributes that are both trend and save, in list order. It reads the list
                // by index on each step, so changes made during iteration are seen rather than
                // rejected.
                for (int i = 0; i < _attributes.Count; i++)
                {
                    if (_attributes[i].IsTrend && _attributes[i].IsSave)
                    {
                        yield return _attributes[i];
                    }
                }
            }
        }

        /// <summary>
        /// Return not trend attibutes of the tag 
        /// </summary>
        public IEnumerable NoTrendAttributeEnumerator 
        {
            get
            {
                for (int i = 0; i < _attributes.Count; i++)
                {
                    if (!_attributes[i].IsTrend && _attributes[i].IsSave)
                    {
                        yield return _attributes[i];
                    }
                }
            }
        }

        /// <summary>
        /// Yields every saving attribute regardless of its trend flag, which makes it the union of
        /// TrendAttributeEnumerator and NoTrendAttributeEnumerator.
        /// </summary>
        public IEnumerable SaveAttributeEnumerator 
        {
            get
            {
                for (int i = 0; i < _attributes.Count; i++)
                {
                    if (_attributes[i].IsSave)
                    {
                        yield return _attributes[i];
                    }
                }
            }
        }

        #endregion

        #region Properties

        public long IDLastPoint
        {
            get { return _idLastPoint; }
            set
            {
                _idLastPoint = value;
            }
        }

        public long IDLastPointODB
        {
            get { return _idLastPointODB; }
            set
            {
                _idLastPointODB = value;
            }
        }
        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // Lets foreach over a KeeperTag visit all attributes in insertion order.
            return AttributesEnumerator.GetEnumerator();
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Copies through the setters. The source values already passed the same checks, so
            // they arrive unchanged. IDLastPoint and IDLastPointODB are left at 0.
            var newTag = new KeeperTag
                             {
                                 InputName = InputName,
                                 Name = Name,
                                 Code = Code,
                                 IsSave = IsSave,
                                 Quality = Quality,
                                 ID = ID,
                                 DataTypeGUID = DataTypeGUID
                             };

            // Adds each attribute's Clone() result, cast back to KeeperTagAttribute, rather than
            // the instance itself. A name clash while adding throws with the tag's name in the
            // message.
            if (_attributes != null)
            {
                bool isAdd;
                foreach (KeeperTagAttribute attribute in _attributes)
                {
                    newTag.AddAttribute((KeeperTagAttribute) attribute.Clone(), out isAdd);
                    if (!isAdd)
                        throw new Exception(string.Format(Strings.AddAttributeError, attribute.Name, Name));
                }
            }
            return newTag;
        }
        #endregion

    }
}
