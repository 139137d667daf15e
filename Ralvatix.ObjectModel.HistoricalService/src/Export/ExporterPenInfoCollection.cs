using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Export.Design;
using System;

namespace Ralvatix.ObjectModel.HistoricalService.Export {
  /// <summary>
  /// Коллекция информации о перьях.
  /// </summary>
  [Serializable]
  [Editor(typeof(ExporterPenInfoCollectionEditor), typeof(UITypeEditor))]
  [TypeConverter(typeof(ExporterPenInfoCollectionConverter))]
  public class ExporterPenInfoCollection : List<ExporterPenInfo>, ICustomSerializable, IList {
    private const Int32 Version = 1;

    private readonly ExporterBase m_owner;

    /// <summary>
    /// Создание и инициализация экземпляра.
    /// </summary>
    /// <param name="owner">Владелец коллекции. Должен быть не пустым.</param>
    public ExporterPenInfoCollection(ExporterBase owner)
      : base() {
      Constraints.CheckNotNull(owner, "owner");
      m_owner = owner;
    }

    /// <summary>
    /// Создание и инициализация экземпляра.
    /// </summary>
    /// <param name="owner">Владелец коллекции. Должен быть не пустым.</param>
    /// <param name="capacity">Минимальная вместительность коллекции.</param>
    public ExporterPenInfoCollection(ExporterBase owner, Int32 capacity)
      : base(capacity) {
      Constraints.CheckNotNull(owner, "owner");
      m_owner = owner;
    }

    protected ExporterPenInfoCollection(ICustomDeserializer deserializer, ExporterBase owner)
      : base(new List<ExporterPenInfo>()) {

      // The version must match before anything else is read, and the pen count comes next, in the
      // order Serialize writes them.
      Constraints.CheckVersion(deserializer.ReadInt32(), Version);

      m_owner = owner;

      Int32 count = deserializer.ReadInt32();
      for(Int32 i = 0; i < count; i++) {
        ((IList)this).Add(ExporterPenInfo.Load(deserializer, this));
      }
    }

    /// <summary>
    /// Возвращает владельца. Запрещено устанавливать значение.
    /// Владелец нужен для получения шаблона названия, который может понадобиться
    /// при добавлении нового пера.
    /// </summary>
    public ExporterBase Owner {
      get {
        return m_owner;
      }
    }

    /// <summary>
    /// Загружает объект из <see cref="ICustomDeserializer"/>.
    /// </summary>
    public static Object Load(ICustomDeserializer deserializer, ExporterBase owner) {
      return new ExporterPenInfoCollection(deserializer, owner);
    }

    /// <summary>
    /// Сохраняет экземпляр в <see cref="ICustomSerializer"/>.
    /// </summary>
    public void Serialize(ICustomSerializer serializer) {
      serializer.Write(Version);

      // Список сущностей.
      serializer.Write(Count);
      foreach(ExporterPenInfo value in this) {
        value.Serialize(serializer);
      }
    }

    /// <summary>
    /// Не поддерживается. Используйте <see cref="Load(ICustomDeserializer, ExporterBase)"/>.
    /// </summary>
    public void Deserialize(ICustomDeserializer deserializer) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// A pen whose name is already in the collection is given a generated unique name instead of
    /// throwing, as the Name setter would. The setter also checks uniqueness against this same
    /// collection, so the generated name has to be unique.
    /// </summary>
    int IList.Add(Object value) {
      ExporterPenInfo epi = (ExporterPenInfo)value;

      List<string> list = new List<string>();

      Boolean isNameUnique = true;
      foreach(ExporterPenInfo tmp in this) {
        list.Add(tmp.Name);
        if(tmp.Name == epi.Name) {
          isNameUnique = false;
        }
      }

      if(!isNameUnique) {
        epi.Name = ArrayUtilities.CreateUniqueName(list, Resources.Strings.ExporterPenInfo);
      }

      Add(epi);

      // The new item is always appended at the end, so its index is Count - 1.
      return Count - 1;
    }


  }
}
