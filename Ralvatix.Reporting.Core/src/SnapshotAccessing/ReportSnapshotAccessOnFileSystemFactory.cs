namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
    using System;

    using Ralvatix.Reporting.Core.Resources;

	/// <summary>
	/// Фабрика для провайдера работы с снапшотами данных набора данных на диске.
	/// </summary>
	internal class ReportSnapshotAccessOnFileSystemFactory : IReportSnapshotAccessFactory
	{
		#region Методы

		/// <summary>
		/// Возвращает пользовательское имя типа IReportSnapshotAccess. Эквивалентно свойству <see cref="IReportSnapshotAccessFactory.UserFriendlyName">UserFriendlyName</see>
		/// </summary>
		public override string ToString()
		{
			return UserFriendlyName;
		}
		#endregion

		#region IReportSnapshotAccessFactory Members

		/// <summary>
		/// Идентификатор типа реализуемый этой фабрикой
		/// </summary>
        public Guid Id
		{
			// The same Guid as ReportSnapshotAccessOnFileSystem.TypeId, so the manager maps this
			// factory to that type.
			get { return ReportSnapshotAccessOnFileSystem.TypeId; }
		}

        /// <summary>
        /// Создает реализацию интерфейса IReportSnapshotAccess
        /// </summary>
        /// <returns>Реализация интерфейса IReportSnapshotAccess</returns>
        public IReportSnapshotAccess CreateInstance()
        {
            return new ReportSnapshotAccessOnFileSystem();
        }

		/// <summary>
		/// Возвращает пользовательское имя типа IReportSnapshotAccess
		/// </summary>
		public string UserFriendlyName
		{
			get { return Strings.ReportSnapshotAccessOnFileSystemFriendlyName; }
		}

        /// <summary>
        /// Создает контрол для редактирования провайдера
        /// </summary>
        /// <param name="provider">Служба, которую может запросить этот контрол</param>
        /// <returns>Контрол</returns>
        public IReportSnapshotAccessControl CreateControl(IServiceProvider provider)
        {
            ReportSnapshotAccessOnFileSystemControl editor = 
                new ReportSnapshotAccessOnFileSystemControl();
            // The control asks the provider for the report manager itself; without a provider it
            // keeps no services.
            if (provider != null)
            {
                editor.Services = provider;
            }
            return editor;
        }

		#endregion

	}
}
