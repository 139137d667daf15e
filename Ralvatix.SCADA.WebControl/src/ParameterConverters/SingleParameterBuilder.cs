using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Variables;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.ParameterConverters
{
    /// <summary>
    /// Позволяет построить переменную для клиента из переменной сервера Ralvatix.
    /// </summary>
    sealed class SingleParameterBuilder
    {
        /// <summary>
        /// Выполняет построение переменной сервера в переменную для клиента.
        /// </summary>
        /// <param name="runtimeParameter">Переменная сервера.</param>
        /// <returns>Переменная для web-клиента.</returns>
        public IWebParameter Build(IRuntimeParameter runtimeParameter)
        {
            // The client variable is not built from the server variable: every call returns null,
            // whatever is passed in, so callers must handle a null result.
            return null;
        }
    }
}
