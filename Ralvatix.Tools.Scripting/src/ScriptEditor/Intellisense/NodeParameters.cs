namespace Ralvatix.Tools.Scripting.ScriptEditor.Intellisense {
    /// <summary>
    /// Параметры узла для Intellisense.
    /// </summary>
    /// <definedin file="Scripting/ScriptEditor/Intellisense/NodeParameters.cs" />
    internal class NodeParameters {
        /// <summary>
        /// Тип узла.
        /// </summary>
    private readonly NodeType nodeType;

        /// <summary>
        /// Конструктор класса <see cref="NodeParameters" />.
        /// </summary>
        /// <param name="nodeType">Тип узла.</param>
        /// <param name="parameterString">Строка параметров.</param>
        public NodeParameters(NodeType nodeType, string parameterString) {
            // NodeType is fixed once created; only ParameterString can change, which allows method
            // overloads to be appended later.
            this.nodeType = nodeType;
            this.ParameterString = parameterString;
        }

        /// <summary>
        /// Возвращает тип узла <see cref="NodeParameters" />.
        /// </summary>
        public NodeType NodeType => this.nodeType;

        /// <summary>
        /// Возвращает или устанавливает строку параметров узла <see
        ///  cref="NodeParameters" />.
        /// </summary>
        public string ParameterString { get; set; }
    }
}
