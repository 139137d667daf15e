/*
 * Represents a named group of pen bindings that belongs to an AnalyticChart through Owner. It uses
 * custom serialization: GetObjectData writes the id, the name and a plain list of bindings. The
 * deserializing constructor rebuilds the collection from that list, and OnDeserialization then
 * points every binding's Owner back at this group. Changes to Name and Id pass through UndoHelper
 * and then NotifyPropertyChanged, which marks the group dirty. The read-only state comes entirely
 * from the owning chart, and dirtiness combines the local flag with the collection's.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Because ISerializable is implemented, the formatter uses GetObjectData and the (info,
    /// context) constructor rather than copying fields, so only Id, Name and the bindings are
    /// persisted.
    /// </summary>
    [Serializable]
    public sealed class BindingGroup: ICloneable, INamed, INotifyPropertyChanged, ISerializable, IDeserializationCallback, IDirtyState, IReadOnlyState
    {
        #region Параметры

        /// <summary>
        /// Not written by GetObjectData. A newly built group starts dirty and a deserialized one
        /// starts clean.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// A new Guid is made on construction and again on Clone, so a copy never shares its
        /// source's id.
        /// </summary>
        private Guid _id;

        private string _name;

        private BindingForPenCollection _bindings;

        #endregion

        #region Это интересно

        /// <summary>
        /// Not persisted, so it is null after deserialization until assigned; while it is null,
        /// IsReadOnly is false.
        /// </summary>
        [Browsable(false)]
        public AnalyticChart Owner { get; set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Requires a non-null, non-empty name. The new collection is owned by this group and
        /// starts empty.
        /// </summary>
        public BindingGroup(string name)
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");

            _id = Guid.NewGuid();
            _name = name;

            _bindings = new BindingForPenCollection(this, new List<BindingForPen>());
            
            _isDirty = true;
        }

        /// <summary>
        /// Создает объект из сериализованных данных.
        /// </summary>
        /// <param name="info">Данные для сериализации</param>
        /// <param name="context">Контекст сериализации</param>
        public BindingGroup(SerializationInfo info, StreamingContext context)
        {
            _id = info.GetValue<Guid>("Id");
            _name = info.GetString("Name");

            // Data that has no "BindingForPens" entry produces an empty collection instead of
            // failing.
            _bindings = new BindingForPenCollection(this, info.IsValueExists("BindingForPens") ? info.GetValue<List<BindingForPen>>("BindingForPens") : new List<BindingForPen>() );

            _isDirty = false;
        }
        #endregion

        #region Сериализация/десериализация

        /// <summary>
        /// The bindings are copied into a List&lt;BindingForPen&gt;, which is the type the
        /// deserializing constructor reads back under the same key.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("BindingForPens", new List<BindingForPen>(BindingForPens));
        }

        /// <summary>
        /// Runs after the whole object graph has been deserialized, so the list is populated; each
        /// binding is given this group as its Owner.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            var pb = new List<BindingForPen>(BindingForPens);
            pb.ForEach(penBind => { penBind.Owner = this; });
        }

        #endregion

        #region Interfaces implementation 
        #region CloningHelper

        /// <summary>
        /// Produces a dirty copy with a new id and no event subscribers. Owner and Name are copied
        /// unchanged, and every binding is cloned into a fresh collection owned by the copy, so the
        /// two groups share no bindings.
        /// </summary>
        public object Clone()
        {
            var clone = (BindingGroup)MemberwiseClone();

            clone._id = Guid.NewGuid();
            clone.PropertyChanged = null;
            clone.IsReadOnlyChanged = null;
            clone.IsDirty = true;
            clone._bindings = new BindingForPenCollection(clone, new List<BindingForPen>());

            foreach (BindingForPen penBinfer in _bindings)
            {
                clone._bindings.Add((BindingForPen)penBinfer.Clone());
            }

            return clone;
        }

        #endregion
        #region IReadOnlyStateImplementation

        #region Общедоступные события

        /// <summary>
        /// Имя свойства - IsReadOnly.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged = null;

        #endregion

        /// <summary>
        /// Признак "только для чтения".
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            get
            {
                // Read-only only while it is attached to a chart that is itself read-only.
                return Owner != null && Owner.IsReadOnly;
            }
        }

        /// <summary>
        /// Every property gets the same answer, whatever its name.
        /// </summary>
        public bool GetPropertyReadOnlyState(string propertyName)
        {
            return IsReadOnly;
        }


        #endregion

        #endregion

        #region Безымянное

        [LCategory("Category_Basic"), LDisplayName("BindingGroupName"), LDescription("BindingGroupName"), Ralvatix.Tools.PropertyGridCustomize.SortIndex(1), UniqueMember]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }

                // The field is assigned by the lambda handed to UndoHelper together with the old
                // and new values, not directly here. Unlike the constructor, this path does not
                // check for an empty name.
                UndoHelper.SetUndoProperty<string>("Name", Strings.BindingGroupName, this, _name, value, newValue => _name = newValue);

                NotifyPropertyChanged("Name");
            }
        }


        [Browsable(false)]
        public string FullName
        {
            get { return _name; }
        }

        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            // Setting true changes only the local flag; setting false also clears the collection's
            // flag.
            get { return _isDirty || _bindings.IsDirty; }
            set
            { 
                _isDirty = value;

                if (!_isDirty)
                {
                    _bindings.IsDirty = false;
                }
            }
        }

        [Browsable(false)]
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public Guid Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }

                // Same undo path as Name; the undo text is built from a format string and the
                // localized label for Id.
                UndoHelper.SetUndoProperty<Guid>("Id", String.Format(Strings.UndoCommand_Chart_Property, Strings.Id), this, _id, value, newValue => _id = newValue);

                NotifyPropertyChanged("Id");
            }
        }
        [Browsable(false)]
        public BindingForPenCollection BindingForPens
        {
            get
            {
                return _bindings;
            }
        }

        /// <summary>
        /// IsDirty is set first, and setting it to false already clears the collection's flag; the
        /// collection then applies the value to its own contents.
        /// </summary>
        internal void SetDirtyRecursive(bool dirty)
        {
            IsDirty = dirty;
            _bindings.SetDirtyRecursive(dirty);
        }

        #endregion

        #region Methods

        private void NotifyPropertyChanged(string propertyName)
        {
            // Marks the group dirty before notifying, so the flag is set even if no one is
            // subscribed.
            IsDirty = true;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
