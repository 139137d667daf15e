using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Предоставляет методы для группировки HistorySources объекта HistoricalManager по HistorySettingsGroups, по Node и/или по Tag.
	/// </summary>
	internal class HistorySourceGrouping
	{
		#region Creator

		/// <summary>
		/// Конструктор. Инициализирует объект HistorySourceGrouping для группировки объекта HistoricalManager.
		/// </summary>
		/// <param name="historySources">Список объектов HistorySources.</param>
		/// <param name="historySettingsGroups">Список объектов HistorySettingsGroups.</param>
		public HistorySourceGrouping(IList<IHistorySource> historySources, IList<IHistorySettingsGroup> historySettingsGroups)
		{
			m_historySources = historySources;
			m_historySettingsGroups = historySettingsGroups;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Список объектов HistorySources.
		/// </summary>
		public IList<IHistorySource> HistorySources
		{
			get { return m_historySources; }
		}

		/// <summary>
		/// Список объектов HistorySettingsGroups.
		/// </summary>
		public IList<IHistorySettingsGroup> HistorySettingsGroups
		{
			get { return m_historySettingsGroups; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Группирует список объектов HistorySources по именам параметров, содержащихся в списке, в котором они находятся.
		/// </summary>
		/// <returns>Сгруппированный список HistorySources.</returns>
		public IDictionary<AttributeLocationInfo, IList<IHistorySource>> GroupHistorySourcesByAttribute(object context)
		{
			// Sources with equal node, tag and attribute in the given context share one list;
			// grouping relies on AttributeLocationInfo equality and hashing.
			Dictionary<AttributeLocationInfo, IList<IHistorySource>> historiesOfAttributes = new Dictionary<AttributeLocationInfo, IList<IHistorySource>>();

			AttributeLocationInfo attributeInfo;

			foreach (IHistorySource hs in m_historySources)
			{
				attributeInfo = new AttributeLocationInfo(hs.Node, hs.Tag, hs.Attribute, context);

				if (!historiesOfAttributes.ContainsKey(attributeInfo))
				{
					historiesOfAttributes.Add(attributeInfo, new List<IHistorySource>());
				}

				historiesOfAttributes[attributeInfo].Add(hs);
			}

			return historiesOfAttributes;
		}

		/// <summary>
		/// Группирует список объектов HistorySources по именам групп настроек, содержащихся в списке, в котором они находятся.
		/// </summary>
		/// <returns>Сгруппированный список HistorySources.</returns>
		public IDictionary<IHistorySettingsGroup, IList<IHistorySource>> GroupHistorySourcesBySettingsGroup()
		{
			Dictionary<IHistorySettingsGroup, IList<IHistorySource>> historiesOfSettingsGroups = new Dictionary<IHistorySettingsGroup, IList<IHistorySource>>();

			List<IHistorySource> historySources;

			// Groups with no sources are left out, and sources whose group id matches no listed
			// group appear in no entry.
			foreach (IHistorySettingsGroup settingsGroup in m_historySettingsGroups)
			{
				historySources = new List<IHistorySource>();

				// Scans all sources per group, so cost is groups times sources.
				foreach (IHistorySource hs in m_historySources)
				{
					if (hs.SettingsGroupId == settingsGroup.Id)
					{
						historySources.Add(hs);
					}
				}

				if (historySources.Count > 0)
				{
					historiesOfSettingsGroups.Add(settingsGroup, historySources);
				}
			}

			return historiesOfSettingsGroups;
		}

		/// <summary>
		/// Группирует список объектов HistorySources по именам тэгов, содержащихся в списке, в котором они находятся.
		/// </summary>
		/// <returns>Сгруппированный список HistorySources.</returns>
		public IDictionary<TagLocationInfo, IList<IHistorySource>> GroupHistorySourcesByTag(object context)
		{
			// Same grouping as by attribute, keyed on node and tag only, so all attributes of one
			// tag fall together.
			Dictionary<TagLocationInfo, IList<IHistorySource>> historiesOfTags = new Dictionary<TagLocationInfo, IList<IHistorySource>>();

			TagLocationInfo tagInfo;

			foreach (IHistorySource hs in m_historySources)
			{
				tagInfo = new TagLocationInfo(hs.Node, hs.Tag, context);

				if (!historiesOfTags.ContainsKey(tagInfo))
				{
					historiesOfTags.Add(tagInfo, new List<IHistorySource>());
				}

				historiesOfTags[tagInfo].Add(hs);
			}

			return historiesOfTags;
		}

		/// <summary>
		/// Возвращает объект типа IHistorySettingsGroup, содержащий информацию о настройках, применяемых для заданного объекта HistorySource.
		/// </summary>
		/// <param name="historySource">Объект HistorySource, для которого ищутся информация о настройках.</param>
		/// <returns>Интерфейс IHistorySettingsGroup, содержащий информацию о настройках.</returns>
		public IHistorySettingsGroup GetSettingsGroupOfHistorySource(IHistorySource historySource)
		{
			// Returns the first group whose id matches, or null if the source's group is not in
			// the list.
			foreach (IHistorySettingsGroup settingsGroup in m_historySettingsGroups)
			{
				if (historySource.SettingsGroupId == settingsGroup.Id)
				{
					return settingsGroup;
				}
			}

			return null;
		}

		/// <summary>
		/// Возвращает список объектов HistorySources, связанных с отображением заданного параметра.
		/// </summary>
		/// <param name="attributeInfo">Информация о местоположении параметра, для которого ищутся связанные с ним объекты.</param>
		/// <returns>Список объектов HistorySources, связанных с отображением переданного параметра.</returns>
		public IList<IHistorySource> GetHistorySourcesOfAttribute(AttributeLocationInfo attributeInfo)
		{
			List<IHistorySource> historySources = new List<IHistorySource>();

			AttributeLocationInfo historySourceInfo;

			foreach (IHistorySource hs in m_historySources)
			{
				// Each source is keyed with the context of the given info, so the comparison is
				// made in the same context.
				historySourceInfo = new AttributeLocationInfo(hs.Node, hs.Tag, hs.Attribute, attributeInfo.Context);
				if (historySourceInfo.Equals(attributeInfo))
				{
					historySources.Add(hs);
				}
			}

			return historySources;
		}

		#endregion

		#region Fields

		private IList<IHistorySource> m_historySources;
		private IList<IHistorySettingsGroup> m_historySettingsGroups;

		#endregion
	}

}
