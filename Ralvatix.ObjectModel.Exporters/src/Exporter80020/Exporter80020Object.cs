/*
 * Design-time 80020 exporter: a tagged object that owns an Exporter80020Model plus a sender INN, a
 * sender name, a daylight-saving byte and a code page. Each editable setter follows the same
 * sequence: reject when read-only, validate, apply the change and PropertyChanged inside an undo
 * transaction, then mark the object dirty. All but ExporterModel also return early when the value
 * is unchanged. The model's Owner is pointed back at this object after construction, after
 * deserialization and after cloning. Whenever the project item changes, tag descriptor types are
 * refreshed and the ExporterSetup tag is created if it is missing, with undo switched off so these
 * steps are not recorded.
 */
#region Using

using System;
using System.ComponentModel;
using System.Text;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.Exporters.VerificationService;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;


using TypeCode=Ralvatix.Tools.AttributeValue.TypeCode;

#endregion

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    #region Exporter 80020 object class definition

    [Serializable]
    [ValidParent(typeof(TaggedObjectPrimaryTree))]
    [ValidParent(typeof(TaggedObjectPrimaryTreeNode))]
    [LDisplayName("ExportersDescription")]
    public sealed class Exporter80020Object : Exporter
    {
        #region Constructors

        /// <summary>
        /// Only Create calls this constructor. The code page starts at Encoding.Default's, while
        /// the setup tag attribute defaults to 1251.
        /// </summary>
        private Exporter80020Object()
        {
            _exporterModel = new Exporter80020Model {Owner = this};
            _codePage = Encoding.Default.CodePage;
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them: base state, version, model,
        /// INN, sender name, daylight-saving byte, code page.
        /// </summary>
        private Exporter80020Object(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            var version = deserializer.ReadInt32();

            // A version 1 stream holds a plain consumer collection in place of the model; here it
            // is wrapped into a fresh model.
            if (version == 1)
            {
                // В предыдущей версии "хранилищем" кросстаблицы выступала коллекция потребителей
                var list = new System.Collections.Generic.List<Consumer>();
                CustomSerializerHelper.ReadCollection(deserializer, list);
                _exporterModel = new Exporter80020Model();
                list.ForEach(c => _exporterModel.Consumers.Add(c));
            }
            else if (version == Version)
            {
                _exporterModel = deserializer.ReadObject<Exporter80020Model>();
            }
            else
            {
                // Any version other than 1 or 2 is handed to CheckVersion.
                Constraints.CheckVersion(version, Version);                
            }

            // Set after the branches, so the model gets this object as owner whichever branch
            // built it.
            _exporterModel.Owner = this;
            _senderInn = deserializer.ReadString();
            _senderName = deserializer.ReadString();
            _dayLightSavingTime = deserializer.ReadByte();
            _codePage = deserializer.ReadInt32();
        }

        #endregion

        #region Create

        internal static Exporter80020Object Create()
        {
            var acs = new Exporter80020Object();
            // AfterCreate runs only on this path, not when an object is loaded from a stream.
            acs.AfterCreate();
            return acs;
        }

        #endregion

        #region Version

        /// <summary>
        /// Serialize always writes this value; the loading constructor also accepts 1.
        /// </summary>
        private const int Version = 2;

        #endregion

        #region Static load function provided by ICustomDeserializer

        public static object Load(ICustomDeserializer deserializer)
        {
            return new Exporter80020Object(deserializer);
        }

        #endregion

        #region Write method required by ICustomSerializable

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // The constructor reads fields by position, so changing this order breaks loading.
            serializer.Write(Version);
            serializer.Write(_exporterModel);
            serializer.Write(_senderInn);
            serializer.Write(_senderName);
            serializer.Write(_dayLightSavingTime);
            serializer.Write(_codePage);
        }

        #endregion

        #region Методы переопределения

        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            // With no project item there is nothing to update the tag types against, so nothing is
            // done.
            if (ProjectItem == null) return;

            // Undo is disabled so the descriptor type updates and the setup tag creation do not
            // become steps the user can undo; the finally block turns it back on even if an update
            // throws.
            UndoPolicy.DisableUndo();

            try
            {
                foreach (TagDescriptor descriptor in TagDescriptors)
                {
                    Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(descriptor, ProjectItem);
                }
                // This runs on every project item change but returns early when the tag exists, so
                // it never adds a second ExporterSetup tag.
                EnsureExporterSetupTagCreated();
            }
            finally
            {
                UndoPolicy.EnableUndo();
            }
        }

        #endregion

        #region Свойства

        public override bool IsDirty
        {
            // The object counts as dirty if either it or its model has unsaved changes.
            get { return base.IsDirty || _exporterModel.IsDirty; }
            set
            {
                base.IsDirty = value;
                // Clearing the flag clears both; setting it true marks only the base object, since
                // the getter already reports the model's state.
                if (!value)
                    _exporterModel.IsDirty = false;
            }
        }

        #endregion

        #region Команды работы

        public override object Clone()
        {
            Exporter80020Object clone = (Exporter80020Object) base.Clone();
            // Клонируем модель
            clone._exporterModel = (Exporter80020Model) _exporterModel.Clone();
            clone._exporterModel.Owner = clone;
            clone.IsDirty = false;
            return clone;
        }

        public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
        {
            return new Exporter80020Runtime(node);
        }

        #endregion

        #region Методы создания настроечного тэга и его типа

        private void EnsureExporterSetupTagCreated()
        {
            // Presence is checked by the literal name ExporterSetup.
            if (TagDescriptors["ExporterSetup"] != null) return;
            UndoPolicy.DisableUndo();

            try
            {
                var tag = CreateExporterSetupTag();
                TagDescriptors.Add(tag);
            }
            finally
            {
                UndoPolicy.EnableUndo();
            }
        }

        private TagDescriptor CreateExporterSetupTag()
        {
            // The tag type is first made to exist in the project item's library, and the
            // descriptor is then created with that type. ProjectItem is non-null here because
            // OnProjectItemChanged checks it before calling.
            return
                Exporter80020SetupTagDescriptor.Create(
                    Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem,
                                                                 Exporter80020SetupTagDescriptor.CreateTagType()));
        }

        #endregion

        #region Exporter80020Model

        private Exporter80020Model _exporterModel;

        /// <summary>
        /// Экспортируемые данные.
        /// </summary>
        [Browsable(false)]
        public Exporter80020Model ExporterModel
        {
            get { return _exporterModel; }
            // Unlike the other setters there is no equality check, so assigning the current model
            // still records an undo step and marks the object dirty. The transaction may be null,
            // and then the change is made without committing one.
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckNotNull(value, "ExporterModel");
                using (var trans = PropertyCommand<Exporter80020Model>.CreateTransaction(
                    UndoPolicy, Strings.Exporter80020_ModelChanged, this, "ExporterModel", _exporterModel))
                {
                    _exporterModel = value;
                    OnPropertyChanged("ExporterModel");
                    if (trans != null)
                        trans.Commit();
                }
                // IsDirty is set outside the transaction block, after the commit.
                IsDirty = true;
            }
        }

        #endregion

        #region Properties

        private string _senderInn;

        [LCategory("Exporter80020_Setup")]
        [LDisplayName("Property_Exporter80020_SenderINN")]
        [LDescription("Property_Exporter80020_SenderINN_Description")]
        [SortIndex(0)]
        public string SenderInn
        {
            get { return _senderInn; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // Checks run in this order: read-only, non-empty, then INN verification. A failed
                // verification throws ArgumentException; its message includes the exporter's Name,
                // and its parameter name is the property's display name.
                Constraints.CheckNotNullOrEmpty(value, Strings.Property_Exporter80020_SenderINN);
                if (!ExporterVerificationHelper.VerifyInn(value))
                {
                    throw new ArgumentException(
                        string.Format(Strings.Exporter_SenderINNNotValid, Name),
                        Strings.Property_Exporter80020_SenderINN);
                }
                // The equality check comes after validation, so an invalid value throws even when
                // it equals the current one. Returning here skips the undo step and the dirty
                // flag.
                if (_senderInn == value)
                    return;
                using (var trans = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                                                                             string.Format(
                                                                                 Strings.PropertyChanged,
                                                                                 Strings.
                                                                                     Property_Exporter80020_SenderINN),
                                                                             this, "SenderInn", _senderInn))
                {
                    _senderInn = value;
                    OnPropertyChanged("SenderInn");
                    if (trans != null)
                        trans.Commit();
                }
                IsDirty = true;
            }
        }

        private string _senderName;

        [LCategory("Exporter80020_Setup")]
        [LDisplayName("Property_Exporter80020_SenderName")]
        [LDescription("Property_Exporter80020_SenderName_Description")]
        [SortIndex(1)]
        public string SenderName
        {
            get { return _senderName; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckNotNullOrEmpty(value, Strings.Property_Exporter80020_SenderName);
                // The length is checked against the bounds 1 and 250; the null check above has to
                // come first because value.Length would throw on null.
                Constraints.CheckBounds(value.Length, 1, 250, Strings.Property_Exporter80020_SenderName);
                if (_senderName == value)
                    return;
                using (var trans = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                                                                             string.Format(
                                                                                 Strings.PropertyChanged,
                                                                                 Strings.
                                                                                     Property_Exporter80020_SenderName),
                                                                             this, "SenderName", _senderName))
                {
                    _senderName = value;
                    OnPropertyChanged("SenderName");
                    if (trans != null)
                        trans.Commit();
                }
                IsDirty = true;
            }
        }

        private byte _dayLightSavingTime;

        [LCategory("Exporter80020_Setup")]
        [LDisplayName("Property_Exporter80020_DayLightSavingTime")]
        [LDescription("Property_Exporter80020_DayLightSavingTime_Description")]
        [SortIndex(2)]
        public byte DayLightSavingTime
        {
            get { return _dayLightSavingTime; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // There is no range check, so any byte value is accepted.
                if (_dayLightSavingTime == value)
                    return;
                using (var trans = PropertyCommand<byte>.CreateTransaction(UndoPolicy,
                                                                           string.Format(
                                                                               Strings.PropertyChanged,
                                                                               Strings.
                                                                                   Property_Exporter80020_DayLightSavingTime),
                                                                           this, "DayLightSavingTime",
                                                                           _dayLightSavingTime))
                {
                    _dayLightSavingTime = value;
                    OnPropertyChanged("DayLightSavingTime");
                    if (trans != null)
                        trans.Commit();
                }
                IsDirty = true;
            }
        }

        private int _codePage;

        [LCategory("Exporter80020_Setup")]
        [LDisplayName("Property_Exporter80020_CodePage")]
        [LDescription("Property_Exporter80020_CodePage_Description")]
        [SortIndex(3)]
        [TypeConverter(typeof (Ralvatix.Tools.TypeConverters.EncodingCodePageConverter))]
        public int CodePage
        {
            get { return _codePage; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_codePage == value)
                    return;
                using (var trans = PropertyCommand<int>.CreateTransaction(UndoPolicy,
                                                                          string.Format(
                                                                              Strings.PropertyChanged,
                                                                              Strings.
                                                                                  Property_Exporter80020_CodePage),
                                                                          this, "CodePage",
                                                                          _codePage))
                {
                    _codePage = value;
                    OnPropertyChanged("CodePage");
                    if (trans != null)
                        trans.Commit();
                }
                IsDirty = true;
            }
        }

        /// <summary>
        /// Hides the base Subject from the property grid while passing reads and writes straight
        /// through to it.
        /// </summary>
        [Browsable(false)]
        public string Subject
        {
            get { return base.Subject; }
            set { base.Subject = value; }
        }

        #endregion
    }

    #endregion
}
