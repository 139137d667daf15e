namespace Ralvatix.PPD
{
    /// <summary>
    /// Параметры системных сообщений
    /// </summary>
    public enum SysMessageParams : int
    {
        /// <summary>
        /// The numbers are the parameter IDs that GetParamName maps to text.
        /// </summary>
        User = 1,
    }

    /// <summary>
    /// Системные сообщения
    /// </summary>
    public enum SysMessages : int
    {
        /// <summary>
        /// The numbers are the message IDs that GetMessage maps to text.
        /// </summary>
        LoadPPD = 1,
        StartPPD = 2,
    }
}
