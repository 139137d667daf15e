namespace DataBase.Tools
{
    /// <summary>
    /// Дополнительный контрол, прикрепляемый к wizard-у для обеспечения взаимодействия со строками соедниения.
    /// </summary>
    public interface IConnectionString
    {
        /// <summary>
        /// Holds the connection string the wizard control reads and edits.
        /// </summary>
        string ConnectionString { get; set; }
    }
}
