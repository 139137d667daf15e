using System.Collections.Generic;
using System.Linq;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
    /// <summary>
    /// Регистр фабрик
    /// </summary>
    public static class InputFieldFactoryRegister
    {
        /// <summary>
        /// Зарегистрировать фабрику
        /// </summary>
        /// <param name="factory">Регистрируемая фабрика</param>
        public static void Register(IInputFieldFactory factory)
        {
            // Duplicates are not filtered. Registering the same factory twice only adds a copy
            // that is never reached.
            SFactories.Add(factory);
        }
        /// <summary>
        /// Получить зарегистрированную фабрику
        /// </summary>
        /// <param name="fieldSettings">Настройки для получаемой фабрики</param>
        /// <returns>Зарегистрированная фабрика</returns>
        public static IInputFieldFactory GetFactory(InputFieldRuntimeSettings fieldSettings)
        {
            fieldSettings.ParameterNotNull("fieldSettings");
            // Factories are asked in registration order, and the first one that can create wins.
            // If none matches, First throws InvalidOperationException.
            return SFactories
                .First(factory => factory.CanCreate(fieldSettings))
                .CreateCopy(fieldSettings);
        }
        /// <summary>
        /// Зарегистрированные фабрики
        /// </summary>
        private static readonly IList<IInputFieldFactory> SFactories =
            new List<IInputFieldFactory> { new Strategies.DateTimeInputFieldFactory(), new Strategies.TextInputFieldFactory() };
    }
}
