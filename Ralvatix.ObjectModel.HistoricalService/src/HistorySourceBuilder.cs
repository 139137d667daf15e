using System;
#if MONO
#endif
using System.Globalization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Resources = Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;


namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Предоставляет средства для построения
	/// и правки <see cref="HistorySource"/>.
	/// </summary>
	public class HistorySourceBuilder
	{
		#region Fields

		readonly HistorySource m_historySource;
		bool m_dirty;

		#endregion


		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="HistorySourceBuilder"/>.
		/// </summary>
		/// <param name="node">
		/// Локатор узла древовидной структуры,
		/// содержащей технологическую информацию.
		/// </param>
		/// <param name="tag">
		/// Имя тега, значения атрибута которого
		/// фиксирует история.
		/// </param>
		/// <param name="attribute">
		/// Имя атрибута тега, значения которого
		/// фиксирует история.
		/// </param>
		/// <param name="settingsGroupId">
		/// Идентификатор группы настроек ретроспективного источника.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// ИЛИ <paramref name="node"/>, ИЛИ <paramref name="tag"/>,
		/// ИЛИ <paramref name="attribute"/> не задан.
		/// </exception>
		public HistorySourceBuilder(ObjectTreeNodeLocator node, string tag, string attribute, Guid settingsGroupId)
		{
			if(node == null)
				throw new ArgumentNullException("node");
			if(string.IsNullOrEmpty(tag))
				throw new ArgumentNullException("tag");
			if(string.IsNullOrEmpty(attribute))
				throw new ArgumentNullException("attribute");

			m_historySource = new HistorySource(node, tag, attribute, settingsGroupId);
			m_dirty = true;
		}


		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="HistorySourceBuilder"/>
		/// по заданному ретроспективному источнику (<see cref="IHistorySource"/>).
		/// </summary>
		/// <param name="historySource">
		/// Источник данных для ретроспективного представления.
		/// </param>
		public HistorySourceBuilder(IHistorySource historySource)
		{
			m_historySource = new HistorySource(historySource);
		}

		#endregion


		#region Properties

		/// <summary>
		/// Получает идентификатор ретроспективного источника.
		/// </summary>
		public Guid Id { get { return m_historySource.Id; } }


		/// <summary>
		/// Устанавливает локатор атрибута,
		/// значения которого фиксирует история.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> не задан.
		/// </exception>
		public AttributeDescriptorLocator AttributeLocator
		{
			set
			{
				if(value == null)
					throw new ArgumentNullException("value");

				if(value.ObjectLocator.Equals(m_historySource.Node)
				&& value.TagDescriptorName.Equals(m_historySource.Tag)
				&& value.AttributeDescriptorName.Equals(m_historySource.Attribute)) return;

				m_historySource.Node = value.ObjectLocator;
				m_historySource.Tag = value.TagDescriptorName;
				m_historySource.Attribute = value.AttributeDescriptorName;
				m_dirty = true;
			}
		}


		/// <summary>
		/// Получает потребителя ретроспективной информации.
		/// </summary>
		public ObjectTreeNodeLocator Node
		{
			get { return m_historySource.Node; }
		}


		/// <summary>
		/// Получает имя тега, значения атрибута которого
		/// фиксирует история.
		/// </summary>
		public string Tag { get { return m_historySource.Tag; } }


		/// <summary>
		/// Получает имя атрибута тега, значения которого
		/// фиксирует история.
		/// </summary>
		public string Attribute { get { return m_historySource.Attribute; } }


		/// <summary>
		/// Получает или устанавливает идентификатор группы настроек ретроспективного источника.
		/// </summary>
		public Guid SettingsGroupId
		{
			get { return m_historySource.SettingsGroupId; }
			set
			{
				if(value == m_historySource.SettingsGroupId) return;
				m_historySource.SettingsGroupId = value;
				m_dirty = true;
			}
		}


		/// <summary>
		/// Получает путь к атрибуту, который историзируется.
		/// </summary>
		public string AttributeHintPath
		{
			get
			{
				return string.Format(CultureInfo.CurrentCulture,
					"{0}.{1}.{2}", m_historySource.Node.SavedHintPath, m_historySource.Tag, m_historySource.Attribute);
			}
		}


		/// <summary>
		/// Получает признак того, что редактирование было.
		/// </summary>
		public bool IsDirty { get { return m_dirty; } }

		#endregion


		#region Public methods

		/// <summary>
		/// Формирует источник данных для ретроспективного представления.
		/// </summary>
		public IHistorySource CreateHistorySource()
		{
			return m_historySource;
		}


		/// <summary>
		/// Определяет равенство текущего экземпляра <see cref="HistorySourceBuilder"/>
		/// другому.
		/// </summary>
		/// <param name="obj">
		/// Сравниваемый объект.
		/// </param>
		/// <returns>
		/// <b>true</b>, если сравниваемый объект явлеяется экземпляром
		/// класса <see cref="HistorySourceBuilder"/> и имеет тот же
		/// идентификатор, что и текущий экземпляр. Иначе - <b>false</b>.
		/// </returns>
		public override bool Equals(object obj)
		{
			HistorySourceBuilder other = obj as HistorySourceBuilder;
			if(other != null)
			{
				if(m_historySource.Id.Equals(other.Id))
					return true;
			}
			return false;
		}


		/// <summary>
		/// Формирует хеш-код текущего экземпляра
		/// класса <see cref="HistorySourceBuilder"/>.
		/// </summary>
		/// <returns>
		/// Хеш-код текущего экземпляра.
		/// </returns>
		public override int GetHashCode()
		{
			return m_historySource.Id.GetHashCode();
		}

		#endregion
	}
}
