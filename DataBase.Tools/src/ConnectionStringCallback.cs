using System.Collections.Generic;

namespace DataBase.Tools
{
    /// <summary>
    /// Обратный вызов страницы строки подключения внутри процесса: СУБД и средства страниц берутся
    /// прямо из DMSFactories.
    /// </summary>
    internal class ConnectionStringCallback : IConnectionStringCallback
    {
        public List<DMSInfo> GetDMSInfo()
        {
            var result = new List<DMSInfo>();
            foreach (string dmsName in DMSFactories.GetAllDMSNames())
                result.Add(DMSFactories.GetFactory(dmsName).CreateDMSInfo());
            return result;
        }

        public object CreateControlCallback(string dmsName)
        {
            return DMSFactories.GetFactory(dmsName).CreateConnectionStringControlCalback();
        }
    }
}
