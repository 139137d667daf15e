using System.Collections.Generic;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// Runtime side of sources and parameters. GetChaildProviders returns nested providers, so
    /// providers can form a tree that lookups may need to walk.
    /// </summary>
    public interface IDataSourcesAndParametersRuntimeProvider
    {
        /// <summary>
        /// получить коллекцию источников
        /// </summary>
        /// <returns></returns>
        IDataSourcesCollection GetDataSources();

        /// <summary>
        /// получить параметры
        /// </summary>
        /// <returns></returns>
        IRuntimeParametersCollection GetRuntimeParameters();
        /// <summary>
        /// получить. если есть, коллекцию дочерних провайдеров Source&amp;Parameters
        /// </summary>
        /// <returns></returns>
        IEnumerable<IDataSourcesAndParametersRuntimeProvider> GetChaildProviders();

        /// <summary>
        /// Задать значение параметра в провайдере
        /// </summary>
        /// <param name="runtimeParameterValue"></param>
        void SetRuntimeParameterValue(ParameterValue runtimeParameterValue);
    }
}
