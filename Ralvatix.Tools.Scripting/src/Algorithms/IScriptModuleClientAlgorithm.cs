namespace Ralvatix.Tools.Scripting.Algorithms
{
    using System.ComponentModel;

    /// <summary>
    /// The i algorithm container.
    /// </summary>
    public interface IAlgorithmContainer : INamed
    {
        /// <summary>
        /// The algorithm changed.
        /// </summary>
        event System.EventHandler AlgorithmChanged;

        /// <summary>
        /// Gets or sets the algorithm.
        /// </summary>
        Algorithm Algorithm
        {
            // The setter replaces the whole algorithm. Implementations are expected to raise
            // AlgorithmChanged so that views holding the old algorithm can refresh.
            get;
            set;
        }

        /// <summary>
        /// Возвращает отформатированное имя контейнера алгоритма. В формате БАЗАMETOD.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        string DisplayName
        {
            // The value is read-only and derived from the container. The format is the one given
            // in the summary above, so callers should not parse it for anything other than
            // display.
            get;
        }

        /// <summary>
        /// Get all text code
        /// </summary>
        /// <returns>
        /// The <see langword="string"/>.
        /// </returns>
        string GetScript();
    }

    /// <summary>
    /// Внутренний интерфейс клиентов, использующих скрипты на основе алгоритмов.
    /// </summary>
    public interface IAlgorithmBasedScriptModuleClient : IScriptModuleClient, IReadOnlyState
    {
        /// <summary>
        /// Получить рабочий алгоритм по его Id.
        /// </summary>
        /// <param name="id">
        /// Id нужного алгоритма.
        /// </param>
        /// <returns>
        /// Рабочий алгоритм с необходимым неймспейсом и менеджером библиотек.
        /// </returns>
        Algorithm GetAlgorithm(System.Guid id);
    }
}
