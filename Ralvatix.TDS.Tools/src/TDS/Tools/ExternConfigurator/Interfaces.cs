using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.DataGridView;

namespace Ralvatix.TDS.Tools.ExternConfigurator
{
    public interface IExternConfiguratorSettings : ISaveLoad
    {
        Guid ID { get; set; }
        string Name { get; }
        Guid ModuleName { get; }
        IEnumerable<ISetsForProject> WTProjects { get; }

        void Update(Ralvatix.WT.Tools.IDataLoadTag iLoader);
        void Update1Stage(Ralvatix.WT.Tools.IDataLoadTag iLoader);
        void Update2Stage(Ralvatix.WT.Tools.IDataLoadTag iLoader);
        void GetLogs(Ralvatix.WT.Tools.IDataLoadTag iLoader);
        void TryLoad(Ralvatix.WT.Tools.IDataLoadTag iLoader, Action<Ralvatix.WT.Tools.IDataLoadTag> whatDo);
    }

    /// <summary>
    /// Состояние проекта.
    /// </summary>
    public enum EGProjectState
    {
        /// <summary>
        /// Не определено, начальное состояние.
        /// </summary>
        [Resources.LDisplayName("ProjectStateNone")]
        None = 0,
        /// <summary>
        /// Создано, необходимо установить на сервер.
        /// </summary>
        [Resources.LDisplayName("ProjectStateCreated")]
        Created = 1,
        /// <summary>
        /// Проект устанавливается на сервер.
        /// </summary>
        [Resources.LDisplayName("ProjectStateInstalling")]
        Installing = 2,
        /// <summary>
        /// Установлен на сервер, требуется его остановить.
        /// </summary>
        [Resources.LDisplayName("ProjectStateDeplicated")]
        Deplicated = 3,
        /// <summary>
        /// Ошибка при установке.
        /// </summary>
        [Resources.LDisplayName("ProjectStateFailed")]
        Failed = 4,
        /// <summary>
        /// Проект был установлен на сервер и остановлен.
        /// </summary>
        [Resources.LDisplayName("ProjectStateReady")]
        Ready = 5,
    }

    public interface ISetsForProject : ISaveLoad
    {
        Guid Id { get; set; }
        string Name { get; set; }
        EGProjectState State { get; set; }

        void SaveSafe(Ralvatix.WT.Tools.IDataSaver iSaver);
    }
}
