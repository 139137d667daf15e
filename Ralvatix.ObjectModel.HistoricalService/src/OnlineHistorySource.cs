using System;
using System.Diagnostics;
using System.Text;
using System.Globalization;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Resources = Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.Trees;


namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Инкапсулирует оперативное хранилище <see cref="IAttributeValueTrend"/>,
	/// которое управляет хранением и чтением оперативных исторических данных.
	/// </summary>
	sealed class OnlineHistorySource : IAttributeChangedCallback, IHistorySyncReader, IDisposable
	{
		#region Fields

		readonly ITaggedObjectTreeNode m_taggedObjectNode;
		readonly Guid m_treeNodeId;
		readonly string m_tag;
		readonly string m_attribute;
		readonly int m_capacity;
		/// <summary>
		/// Volatile because callbacks, readers and Dispose can run on different threads; each
		/// method copies it to a local once, and null means disposed.
		/// </summary>
		volatile IAttributeValueTrend m_trend;
		/// <summary>
		/// Guards replacing and clearing m_trend.
		/// </summary>
		readonly object m_sync = new object();
		#endregion


		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="OnlineHistorySource"/>.
		/// </summary>
		/// <param name="taggedObjectNode">
		/// Помеченный узел объектного дерева, содержащий атрибут.
		/// </param>
		/// <param name="treeNodeId">
		/// Идентификатор узла древовидной структуры, содержащий тот атрибут, который
		/// историзируется в рамках <paramref name="taggedObjectNode"/>.
		/// </param>
		/// <param name="tag">
		/// Тег <see cref="AttributeDescriptor"/> атрибута.
		/// </param>
		/// <param name="attribute">
		/// Атрибут тега.
		/// </param>
		/// <param name="capacity">
		/// Емкость ретроспективного источника.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="taggedObjectNode"/> не задан.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="tag"/> или <paramref name="attribute"/> не задан.
		/// </exception>
		public OnlineHistorySource(ITaggedObjectTreeNode taggedObjectNode, Guid treeNodeId, string tag, string attribute, int capacity)
		{
			if(taggedObjectNode == null)
				throw new ArgumentNullException("taggedObjectNode");
			if(string.IsNullOrEmpty(tag))
				throw new ArgumentException(Resources.Strings.ArgumentNullOrEmpty, "tag");
			if(string.IsNullOrEmpty(attribute))
				throw new ArgumentException(Resources.Strings.ArgumentNullOrEmpty, "attribute");

			m_taggedObjectNode = taggedObjectNode;
			m_treeNodeId = treeNodeId;
			m_tag = tag;
			m_attribute = attribute;
			m_capacity = capacity;
			// If the type lookup below fails, the trend is created with the default type code and
			// the failure is only traced.
			AttributeValue.TypeCode valueType = default(AttributeValue.TypeCode);

			try
			{
				valueType = taggedObjectNode.StoredObject.TagDescriptors[m_tag].AttributeDescriptors[
					m_attribute].ValueType;
			}
			catch(Exception ex)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0,
					"Не удалось определить тип атрибута тега в конструкторе HistorySourceRuntime.", ex);
			}
			GetTrendId();
			// The id looks like "<node name>_<tag>_<attribute>", with the node Guid converted by
			// GuidToName.
			m_trend = AttributeValueTrendFactory.CreateOnlineTrend(GetTrendId(), capacity, valueType);

			// Subscribes last, so no change callback can arrive before m_trend exists.
			Advise();
		}


		string GetTrendId()
		{
			StringBuilder value = new StringBuilder(StringUtilities.GuidToName(m_treeNodeId));
			value.Append("_");
			value.Append(m_tag);
			value.Append("_");
			value.Append(m_attribute);
			return value.ToString();
		}

		#endregion


		#region Properties

		/// <summary>
		/// Получает помеченный узел объектного дерева,
		/// содержащий атрибут.
		/// </summary>
		public ITaggedObjectTreeNode TaggedObjectNode
		{
			get { return m_taggedObjectNode; }
		}


		/// <summary>
		/// Получает идентификатор узла древовидной структуры,
		/// содержащий тот атрибут, который историзируется в рамках
		/// <see cref="TaggedObjectNode"/>.
		/// </summary>
		public Guid TreeNodeId
		{
			get { return m_treeNodeId; }
		}


		/// <summary>
		/// Получает тег <see cref="AttributeDescriptor"/> атрибута,
		/// значения которого считываются.
		/// </summary>
		/// <seealso cref="AttributeDescriptor"/>
		/// <seealso cref="TagDescriptor"/>
		public string Tag
		{
			get { return m_tag; }
		}


		/// <summary>
		/// Получает имя атрибута, значения которого считываются.
		/// </summary>
		/// <seealso cref="AttributeDescriptor"/>
		public string Attribute
		{
			get { return m_attribute; }
		}

		#endregion


		#region IAttributeChangedCallback Members

		/// <summary>
		/// Обрабатывает изменение тега.
		/// </summary>
		/// <param name="sender">Вызывающий объект.</param>
		/// <param name="tag">Тег.</param>
		/// <param name="attribute">Атрибут тега.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="sender"/> не задан.
		/// </exception>
		public void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
		{
			if(sender == null) throw new ArgumentNullException("sender");
			AttributeValue value = sender.GetValue(tag, attribute);

			// The type is checked before appending, so a value of a new type is never written into
			// a trend built for the old one.
			CheckAttributeTypeChanged(value.ValueType);
			Append(value);
		}

		#endregion


		#region IHistorySyncReader Members

		/// <summary>
		/// Признак высвобождённости данного экземпляра класса.
		/// </summary>
		public bool IsDisposed
		{
			get { return m_trend == null; }
		}


		/// <summary>
		/// Считывает значения атрибутов за указанный период времени
		/// без их какой-либо обработки.
		/// </summary>
		/// <param name="startTime">
		/// Время начала промежутка времени, за который считываются
		/// хранящиеся в памяти значения атрибутов.
		/// </param>
		/// <param name="endTime">
		/// Время окончания промежутка времени, за который считываются
		/// хранящиеся в памяти значения атрибутов.
		/// </param>
		/// <param name="isReturnBounds">
		/// Признак того, что точки данных по обе стороны от обрабатываемого
		/// интервала необходимо включать в возвращаемые данные</param>.
		/// <param name="attributes">
		/// Возвращаемый API-сервером список экземпляров класса
		/// <see cref="AttributeValue"/>, инкапсулирующих запрошенные данные.
		/// При обработке запроса произошла ошибка.
		/// </param>
		/// <seealso cref="AttributeValue"/>
		public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
		{
			ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
		}


		/// <summary>
		/// Считывает значения атрибутов без их какой-либо обработки.
		/// </summary>
		/// <param name="startTime">
		/// Время начала промежутка, за который считываются значения атрибутов.
		/// </param>
		/// <param name="endTime">
		/// Время окончания промежутка, за который считываются значения атрибутов.
		/// </param>
		/// <param name="count">
		/// Максимальное количество значения атрибутов, возвращаемое экземпляром класса.
		/// </param>
		/// <param name="includeBounds">
		/// Определяет, включает ли экземпляр класса точки данных по обе стороны
		/// от обрабатываемого интервала в возвращаемые данные.
		/// </param>
		/// <param name="attributes">
		/// Возвращаемый API-сервером список экземпляров класса
		/// <see cref="AttributeValue"/>, инкапсулирующих запрошенные данные.
		/// В случае произошедшей ошибки API-сервера
		/// вернется пустой список.
		/// </param>
		/// <seealso cref="AttributeValue"/>
		public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds, out AttributeValue[] attributes)
		{
			// Callers always get an array: empty when disposed or when the read fails, and the
			// failure is only logged.
			attributes = new AttributeValue[0];
			IAttributeValueTrend trend = m_trend;
			if(trend != null)
			{
				try
				{
					attributes = trend.Read(startTime, endTime, count, includeBounds);
				}
				catch(Exception x)
				{
					string attributePath =
						string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}",
							(m_taggedObjectNode as ObjectTreeNode)?.FullName, m_tag, m_attribute);
					string argumentMessage =
						string.Format(CultureInfo.CurrentCulture,
							Resources.Strings.OnlineHistorySourceReadError, attributePath);

					HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0,
						x.Message, argumentMessage);
				}
			}
		}

		#endregion


		#region IDisposable Members

		/// <summary>
		/// Высвобождает ресурсы, занимаемые текущим
		/// экземпляром <see cref="OnlineHistorySource"/>.
		/// </summary>
		public void Dispose()
		{
			// Unsubscribes first so no callback appends during disposal; m_trend is cleared before
			// Dispose so concurrent readers see null and skip.
			Unadvise();
			IAttributeValueTrend trend;
			lock(m_sync)
			{
				trend = m_trend;
				m_trend = null;
			}
			if(trend != null) trend.Dispose();
		}

		#endregion


		#region Helpers

		void Append(AttributeValue value)
		{
			IHistorySyncWriter trend = m_trend;
			// Null after Dispose; late callbacks are ignored.
			if(trend == null) return;

			try
			{
				trend.Append(value);
			}
			catch(Exception x)
			{
				string attributePath =
					string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}",
						(m_taggedObjectNode as ObjectTreeNode)?.FullName, m_tag, m_attribute);
				string argumentMessage =
					string.Format(CultureInfo.CurrentCulture, Resources.Strings.OnlineHistorySourceWriteError, attributePath);

				// Write errors are logged, not thrown, so one bad value does not break the
				// data-access callback.
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, x.Message, argumentMessage);
			}
		}


		void Advise()
		{
			// Все исторические данные объездят
			// через хранилище проекта по событиям.
			m_taggedObjectNode.DataAccess.Advise(m_tag, m_attribute, this);
		}


		void Unadvise()
		{
			// Все исторические данные объездят
			// через хранилище проекта по событиям.
			m_taggedObjectNode.DataAccess.Unadvise(m_tag, m_attribute, this);
		}


		void CheckAttributeTypeChanged(AttributeValue.TypeCode newAttributeType)
		{
			lock(m_sync)
			{
			IAttributeValueTrend trend = m_trend;
			if(trend == null) return;

			// Rebuilds only when the old trend already knew its type. The old data is dropped
			// together with the old trend.
			if(trend.IsAttributeTypeKnown && trend.AttributeType != newAttributeType)
			{
				// Тип данных поменялся, пересоздадим хранилище.
				string id = GetTrendId();
				trend.Dispose();
				// An empty or invalid value type gets a null trend; any other new type gets a
				// fresh online trend of the same id and capacity.
				m_trend = newAttributeType == AttributeValue.TypeCode.Undefined
					? AttributeValueTrendFactory.CreateNullTrend(newAttributeType) : AttributeValueTrendFactory.CreateOnlineTrend(id, m_capacity,
					newAttributeType);
			}
			}
		}

		#endregion
	}
}
