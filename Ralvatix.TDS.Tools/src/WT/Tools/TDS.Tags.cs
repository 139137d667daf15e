namespace Ralvatix.WT.Tools
{
    /// <summary>
    /// Базовый класс для пространств имен тегов
    /// </summary>
    public abstract class WTTagNamespace
    {
        /// <summary>
        /// Проверить наличие тега таким именем
        /// </summary>
        /// <param name="sID">Имя тега</param>
        /// <returns>если нет - возвращает -1, иначе значение тега</returns>
        public abstract int GetIDByName(string sID);
        /// <summary>
        /// Имя тега по его значению
        /// </summary>
        public abstract string GetNameByID(int nID);
        /// <summary>
        /// Имя пространства
        /// </summary>
        public abstract string Name  {  get; }
    }
}
