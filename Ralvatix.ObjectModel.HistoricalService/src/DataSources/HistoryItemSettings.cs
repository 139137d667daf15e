using System;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Binding;
using System.Xml.Serialization;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Настройки архивного запроса для одного тега
	/// </summary>
	[Serializable]
	public class HistoryItemSettings : ICustomSerializable
	{
		#region HistoryItemSettings члены

		/// <summary>
		/// Создать настройки запроса архива для одного тега.
		/// </summary>
		/// <param name="locator">Параметры тега</param>
		/// <param name="pointInIntervalIfMany">Значения точки запроса, если в одном шаге находится несколько точек архива</param>
		/// <param name="pointInIntervalIfNone">Значение точки запроса, если в текущий шаг не попало ни одной точки архива</param>
		/// <param name="historyGroup">Имя исторической группы</param>
		public HistoryItemSettings(AttributeDescriptorLocator locator, PointInIntervalIfMany pointInIntervalIfMany, 
			PointInIntervalIfNone pointInIntervalIfNone, string historyGroup)
		{
			// Only the locator is required; the history group name may be null.
			Constraints.CheckNotNull(locator, "locator");
			Locator = locator;
			PointInIntervalIfMany = pointInIntervalIfMany;
			PointInIntervalIfNone = pointInIntervalIfNone;
			HistoryGroup = historyGroup;
		}

		/// <summary>
		/// Создать настройки запроса архива для одного тега.
		/// </summary>
		/// <param name="deserializer">Десериализатор</param>
		private HistoryItemSettings(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");
			Deserialize(deserializer);
		}
		/// <summary>
		/// Возвращает или задает посредник к описателю атрибута тега.
		/// </summary>
		public AttributeDescriptorLocator Locator { get; private set; }

		/// <summary>
		/// Возвращает или задает значение точки запроса, 
		/// если в одном шаге находится несколько точек архива
		/// </summary>
		public PointInIntervalIfMany PointInIntervalIfMany { get; private set; }

		/// <summary>
		/// Возвращает или задает значение точки запроса, если в текущий шаг не попало ни одной точки архива
		/// </summary>
		public PointInIntervalIfNone PointInIntervalIfNone { get; private set; }

		/// <summary>
		/// Возвращает или задает имя исторической группы.
		/// </summary>
		public string HistoryGroup { get; private set; }

		#endregion

		#region ICustomSerializable Members

		/// <summary>
		/// Сериализация объекта.
		/// </summary>
		/// <param name="serializer">Указатель на сериализатор</param>
        public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");
			// The version is written first so Deserialize can reject streams in another format
			// before reading fields.
			serializer.Write(Version);
			serializer.Write(Locator);
			// Enums are stored as int, so reordering or renumbering their members changes the
			// meaning of saved projects.
			serializer.Write((int)PointInIntervalIfMany);
			serializer.Write((int)PointInIntervalIfNone);
			serializer.Write(HistoryGroup);
		}

		/// <summary>
		/// Десериализация объекта.
		/// </summary>
		/// <param name="deserializer">Указатель на десериализатор</param>
        public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");
			// The stream must have been written with the same Version; otherwise reading stops
			// before any field is set.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			// Field order must match Serialize exactly.
			Locator = deserializer.ReadRegisteregObject<AttributeDescriptorLocator>();
			PointInIntervalIfMany = (PointInIntervalIfMany)deserializer.ReadInt32();
			PointInIntervalIfNone = (PointInIntervalIfNone)deserializer.ReadInt32();
			HistoryGroup = deserializer.ReadString();
		}

		/// <summary>
		/// Загрузка объекта из потока.
		/// </summary>
		/// <param name="deserializer">Десериализатор</param>
		/// <returns>Созданный из потока объект</returns>
        public static object Load(ICustomDeserializer deserializer)
		{
			return new HistoryItemSettings(deserializer);
		}
		#endregion
		/// <summary>
		/// Change this together with Serialize and Deserialize when the stream layout changes.
		/// </summary>
		private const int Version = 1;
	}
}
