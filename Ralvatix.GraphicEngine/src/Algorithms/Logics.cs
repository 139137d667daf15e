/*
 * Keeps named logic entries for a combinations table, and each Logics instance is bound to one
 * value type (string, color, brush or visibility) that is fixed when it is constructed. The typed
 * Add methods build an entry, append it through AddLogic and return it, but they return null and
 * add nothing when the requested kind does not match the instance's value type. Entries are found
 * by name or position with a linear scan, and Clone rebuilds the list by cloning each entry as the
 * class that matches the value type. Sets holds the Set items that the Add overloads pass to new
 * entries, and both classes write their data through ISerializable.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;

using Ralvatix.Tools.Colors;
using Ralvatix.Tools.Utilities;
using Ralvatix.GraphicEngine.Resources;

namespace Ralvatix.GraphicEngine.Algorithms
{
    /// <summary>
    /// Represents logics.
    /// </summary>
    [ Serializable() ]
    public class Logics : ICloneable, ISerializable
    {
        #region Ctors

        /// <summary>
        /// Starts with an empty list; the value type is written only by the constructors, so it
        /// cannot change afterwards.
        /// </summary>
        public Logics(CombinationsTableValueType valueType)
        {
            _logicsList = new ArrayList();
            _valueType = valueType;
        }

        /// <summary>
        /// Deserialization constructor that reads each field only when
        /// SerializationUtilities.IsValueExists reports it present. Data without _logicsList leaves
        /// the list null, and data without _valueType leaves the enum at its default value.
        /// </summary>
        protected Logics(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

            if (SerializationUtilities.IsValueExists("_logicsList", info))
                _logicsList = (ArrayList)info.GetValue( "_logicsList", typeof(ArrayList) );

            if (SerializationUtilities.IsValueExists("_valueType", info))
                _valueType = (CombinationsTableValueType)info.GetValue( "_valueType", typeof(CombinationsTableValueType) );
  
        }

        /// <summary>
        /// Used by Clone: it walks the source list, casting each element to the entry class that
        /// matches ValueType, and adds the result of that entry's Clone. An element of another
        /// class makes the cast throw InvalidCastException, and a ValueType outside the four cases
        /// leaves the new list empty.
        /// </summary>
        private Logics(ArrayList LL, CombinationsTableValueType ValueType)
        {
            _logicsList = new ArrayList();
            switch (ValueType)
            {
                case CombinationsTableValueType.String:
                    foreach(LogicString LS in LL)
                    {
                        _logicsList.Add(LS.Clone());
                    }
                    break;
                case CombinationsTableValueType.Color:
                    foreach(LogicColor LC in LL)
                    {
                        _logicsList.Add(LC.Clone());
                    }
                    break;
                case CombinationsTableValueType.Brush:
                    foreach(LogicBrush LB in LL)
                    {
                        _logicsList.Add(LB.Clone());
                    }
                    break;
                case CombinationsTableValueType.Visibility:
                    foreach(LogicVisibility LV in LL)
                    {
                        _logicsList.Add(LV.Clone());
                    }
                    break;
            }
            _valueType = ValueType;
        }
        #endregion Ctors

        #region IMPLEMENTS ISerializable

        /// <summary>
        /// Writes the list and the value type under the same keys the deserialization constructor
        /// looks for; if a key is renamed, data written earlier no longer fills that field.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

            info.AddValue("_logicsList", _logicsList);
            info.AddValue("_valueType", _valueType);
        }

        #endregion IMPLEMENTS ISerializable	

        #region IMPLEMENTS ICloneable

        public object Clone()
        {
            return new Logics(_logicsList, _valueType);
        }

        #endregion IMPLEMENTS ICloneable

        #region Operations

        /// <summary>
        /// All the Add overloads follow one pattern: if the requested kind differs from ValueType,
        /// they return null and leave the list unchanged; otherwise they create the entry, append
        /// it at the end and return it so the caller can edit it further. The two-value overloads
        /// give the new entry an empty Sets.
        /// </summary>
        public LogicString AddLogicString()
        {
            if ((_valueType != CombinationsTableValueType.String))
                return null;

            LogicString newLogic = new LogicString();
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicString AddLogicString(string name, string value)
        {
            if ((_valueType != CombinationsTableValueType.String))
                return null;

            LogicString newLogic = new LogicString(name, new Sets(), value);
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicString AddLogicString(string name, Sets sets, string value)
        {
            if ((_valueType != CombinationsTableValueType.String))
                return null;

            LogicString newLogic = new LogicString(name, sets, value);
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicColor AddLogicColor()
        {
            if ((_valueType != CombinationsTableValueType.Color))
                return null;

            LogicColor newLogic = new LogicColor();
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicColor AddLogicColor(string name, Color color)
        {
            if ((_valueType != CombinationsTableValueType.Color))
                return null;

            LogicColor newLogic = new LogicColor(name, new Sets(), color);
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicColor AddLogicColor(string name, Sets sets, Color color)
        {
            if ((_valueType != CombinationsTableValueType.Color))
                return null;

            LogicColor newLogic = new LogicColor(name, sets, color);
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicBrush AddLogicBrush()
        {
            if ((_valueType != CombinationsTableValueType.Brush))
                return null;

            LogicBrush newLogic = new LogicBrush();
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicBrush AddLogicBrush(string name, BrushX brush)
        {
            if ((_valueType != CombinationsTableValueType.Brush))
                return null;

            LogicBrush newLogic = new LogicBrush(name, new Sets(), brush);
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicBrush AddLogicBrush(string name, Sets sets, BrushX brush)
        {
            if ((_valueType != CombinationsTableValueType.Brush))
                return null;

            LogicBrush newLogic = new LogicBrush(name, sets, brush);
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicVisibility AddLogicVisibility()
        {
            if ((_valueType != CombinationsTableValueType.Visibility))
                return null;

            LogicVisibility newLogic = new LogicVisibility();
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicVisibility AddLogicVisibility(string name, VisibilityX visibility)
        {
            if ((_valueType != CombinationsTableValueType.Visibility))
                return null;

            LogicVisibility newLogic = new LogicVisibility(name, new Sets(), visibility);
            AddLogic(newLogic);
            return newLogic;
        }

        public LogicVisibility AddLogicVisibility(string name, Sets sets, VisibilityX visibility)
        {
            if ((_valueType != CombinationsTableValueType.Visibility))
                return null;

            LogicVisibility newLogic = new LogicVisibility(name, sets, visibility);
            AddLogic(newLogic);
            return newLogic;
        }

        /// <summary>
        /// This is the single point where the typed Add methods append, and it does not check
        /// names, so two entries may share a name and name lookups then find the earlier one.
        /// </summary>
        private void AddLogic(Logic logic)
        {
            _logicsList.Add(logic);
        }

        /// <summary>
        /// Removes the first entry that Equals the argument; an entry not in the list is ignored.
        /// </summary>
        public void RemoveLogic(Logic logic)
        {
            _logicsList.Remove(logic);
        }

        /// <summary>
        /// The index must be between 0 and Count - 1, or ArrayList throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveLogic(int index)
        {
            _logicsList.RemoveAt(index);
        }

        /// <summary>
        /// Removes only the first entry with that name; a name that is not found gives -1, which
        /// RemoveAt rejects with ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveLogic(string logicName)
        {
            RemoveLogic(IndexOfLogic(logicName));
        }

        /// <summary>
        /// Returns the position of the first entry whose Name equals logicName under ordinal string
        /// comparison, or -1 if there is none; for entries named A, B, A and the name A, it returns
        /// 0.
        /// </summary>
        public int IndexOfLogic(string logicName)
        {
            int res = 0;
            foreach(Logic l in _logicsList)
            {
                if (l.Name == logicName)
                    return res;
                res++;
            }
            return -1;
        }

        /// <summary>
        /// Uses the same first-match scan as IndexOfLogic but returns the entry itself, or null
        /// when the list is empty or no name matches.
        /// </summary>
        public Logic GetLogicByName(string logicName)
        {
            if ((Count == 0) || (Count < 0))
                return null;
            Logic logic;
            for(int i = 0; i < Count; i++)
            {
                logic = _logicsList[i] as Logic;            
                if (logic.Name == logicName)
                    return logic;
            }
            return null;
        }

        #endregion Operations

        #region Fields

        /// <summary>
        /// Holds entries in insertion order, and the Add methods append only entries of the class
        /// that matches _valueType.
        /// </summary>
        private ArrayList _logicsList;
        private CombinationsTableValueType _valueType;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it alter this object
        /// and are not checked against ValueType.
        /// </summary>
        public ArrayList LogicsList
        {
            get { return _logicsList; }
        }

        public int Count
        {
            get { return _logicsList.Count; }
        }

        public CombinationsTableValueType ValueType
        {
            get { return _valueType; }
        }

        #endregion Properties
    }

    /// <summary>
    /// Collection of sets. Represent combination of arguments names and variables name
    /// for each arguments combination.
    /// </summary>
    [ Serializable() ]
    public class Sets : ICloneable, ISerializable
    {
        #region Ctors

        public Sets()
        {
            _setsList = new ArrayList();
        }

        /// <summary>
        /// Used by Clone: the new list holds the same elements as the source, added without cloning
        /// them, and the foreach cast requires every element to be a Set.
        /// </summary>
        private Sets(ArrayList setsList)
        {
            _setsList = new ArrayList();

            foreach(Set set in setsList)
            {
                _setsList.Add(set);
            }
        }

        /// <summary>
        /// As in Logics, a missing _setsList value leaves the list null.
        /// </summary>
        protected Sets(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

            if (SerializationUtilities.IsValueExists("_setsList", info))
                _setsList = (ArrayList)info.GetValue( "_setsList", typeof(ArrayList) );
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

            info.AddValue("_setsList", _setsList);
        }

        #endregion Ctors

        #region Operations

        /// <summary>
        /// Appends without checks, so duplicates are accepted.
        /// </summary>
        public void AddSet(Set set)
        {
            _setsList.Add(set);
        }

        /// <summary>
        /// An index at or past Count is ignored silently, while a negative index is not checked and
        /// makes the ArrayList indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public void ChangeSet(int index, Set set)
        {
            if (index >= _setsList.Count)
                return;
            _setsList[index] = set;
        }

        /// <summary>
        /// Follows the same bounds rule as ChangeSet: an index that is too large does nothing, and
        /// a negative index throws.
        /// </summary>
        public void RemoveSet(int index)
        {
            if (index >= _setsList.Count)
                return;
            _setsList.RemoveAt(index);
        }

        public object Clone()
        {
            return new Sets(_setsList);
        }

        #endregion Operations

        #region Properties

        /// <summary>
        /// Returns the live list, so edits made through it change this Sets directly.
        /// </summary>
        public ArrayList SetsList
        {
            get { return _setsList; }
        }

        #endregion Properties

        #region Fileds

        private ArrayList _setsList;

        #endregion Fileds
    }

    /// <summary>
    /// A serializable CollectionBase subclass with no members of its own, so it offers only what
    /// CollectionBase provides.
    /// </summary>
    [ Serializable() ]
    public class VariableInfoCollection : System.Collections.CollectionBase
    {
        public VariableInfoCollection()
        {
        }
    }
}
