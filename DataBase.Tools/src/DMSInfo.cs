using System;

namespace DataBase.Tools
{
    /// <summary>
    /// Описание СУБД: имя, видимое имя и имя поставщика ADO.NET.
    /// </summary>
    public class DMSInfo
    {
        public DMSInfo(String dmsName, String visibleName, String providerName)
        {
            DMSName = dmsName;
            VisibleName = visibleName;
            ProviderName = providerName;
        }

        public String DMSName { get; private set; }

        public String VisibleName { get; private set; }

        public String ProviderName { get; private set; }
    }
}
