using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Мастер создания декоратора группового источника истории.
	/// </summary>
	internal class HistoryGroupDataSource2Wizard : DataSourceDescriptorWizard
	{
		/// <summary>
		/// This field is never assigned in this class.
		/// </summary>
		protected DataSourceWizard m_owner;

		/// <summary>Конструктор.</summary>
		public HistoryGroupDataSource2Wizard()
		{
			LoadIcon(LR.GetIcon("HistGroupDataSource.ico"));
		}

		///<summary>Возвращает категорию мастера - строку, разделяющую категории знаком '/'.</summary>
		///<remarks>Например return "Источники данных/База данных/База данных версии 7.0/SQL Server"</remarks>
		public override string Category
		{
			get
			{
				// The category path is split on '/', so the localized names must not contain that
				// character.
				return string.Format("{0}/{1}", Strings.DataSources, Strings.HistoryGroupDataSource);
			}
		}

		///<summary>Возвращает описание мастера.</summary>
		public override string Description
		{
			get
			{
				return Strings.HistoryGroupDataSourceWizardDescription;
			}
		}

		///<summary>Возвращает признак, что мастер будет использоваться по умолчанию.</summary>
		public override bool IsDefault
		{
			get
			{
				// This wizard is the default choice within its category.
				return true;
			}
		}

		/// <summary>Идентификатор раздела документации.</summary>
		public override string HelpTopic
		{
			get { return m_helpTopic; }
		}

		private readonly string m_helpTopic = "reportdsgrouptrendtags";

		/// <summary>
		/// Добавляет источник данных в набор и возвращает источник данных.
		/// </summary>
		/// <param name="name">Название.</param>
		/// <param name="parentObject">Набор источника данных.</param>
		/// <param name="optionalParams">Дополнительные параметры.</param>
		/// <returns>Источник данных.</returns>
		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			// The parent must be a data source descriptor collection; any other object makes this
			// cast throw.
			IDataSourceDescriptorsCollection collection = (IDataSourceDescriptorsCollection)parentObject;
			// The new descriptor has no owner and is writable; the owner is expected to be set
			// when the collection attaches it.
			HistoryGroupDataSource2Descriptor result = new HistoryGroupDataSource2Descriptor(name, null, false);
			// The descriptor is added before it is returned, so the caller gets an item that is
			// already part of the set.
			collection.Add(result);

			return result;
		}

		/// <summary>
		/// Создает экземпляр редактора свойств описателя источника данных.
		/// </summary>
		///	<remarks>
		///	Если метод возвращает null, редактор свойств, предусмотренный по умолчанию, 
		///	используется для описателя источника данных.
		///	</remarks>
		/// <returns>Экземпляр редактора свойств.</returns> 
		public override Ralvatix.Tools.DataSources.Design.IDataSourceDescriptorSheet CreateEditor()
		{
			return new HistoryGroupDataSourceDescriptorSheet();
		}

		/// <summary>
		/// Определяет является ли источник источником данных обслуживаемого типа.
		/// </summary>
		/// <param name="source">Источник данных.</param>
		/// <returns>true - если обслуживаемый, false - в противном случае.</returns>
		public override bool IsAssignedTo(DataSourceDescriptor source)
		{
			// Only the grouped descriptor type is handled; the single-tag trend descriptor is not
			// matched.
			return source is HistoryGroupDataSource2Descriptor;
		}
	}
}
