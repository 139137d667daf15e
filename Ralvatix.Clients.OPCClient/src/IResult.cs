namespace Ralvatix.Clients.OPCClient
{
    /// <summary>
    /// Результат выполнения операции OPC-сервера.
    /// </summary>
    public interface IResult
    {
        #region Public properties

        /// <summary>
        /// Код результата выполнения операции.
        /// </summary>
        ResultID ResultID { get; set; }

        /// <summary>
        /// Текстовое описание отказов.
        /// </summary>
        string DiagnosticInfo { get; set; }

        #endregion
    }
}
