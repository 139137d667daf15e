using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Действие перехода по клику: адрес и цель перехода строятся из параметров.
    /// </summary>
    [Serializable]
    public abstract class ClickNavigationAction : Action
    {
        /// <summary>
        /// Бросает исключение, если обязательные параметры не заданы.
        /// </summary>
        public abstract void CheckAction();

        /// <summary>
        /// Адрес перехода.
        /// </summary>
        public abstract string GetNavigationUrl();

        /// <summary>
        /// Сообщения о незаданных параметрах; пусто, если действие выполнимо.
        /// </summary>
        public abstract IEnumerable<string> ValidateAction();

        /// <summary>
        /// Цель перехода (окно или фрейм).
        /// </summary>
        public abstract string Target { get; }

        /// <summary>
        /// Запрос вида, начиная с '&amp;': проект, имя, тип и идентификаторы вида, рабочий стол и параметры.
        /// </summary>
        protected string CreateUrl()
        {
            StringBuilder url = new StringBuilder();
            url.Append("&ProjectName=");
            url.Append(this.Parameters["ProjectName"]);
            url.Append("&Name=");
            url.Append(this.Parameters["Name"]);
            url.Append("&Type=");
            url.Append(this.Parameters["Type"]);
            url.Append("&ProjectItemId=");
            url.Append(this.Parameters["ProjectItemId"]);
            url.Append("&TreeId=");
            url.Append(this.Parameters["TreeId"]);
            url.Append("&ObjectId=");
            url.Append(this.Parameters["ObjectId"]);
            url.Append("&DesktopId=");
            url.Append(this.Parameters["FromDesktopId"]);
            url.Append("&ValueParameters=");
            url.Append(this.Parameters["ValueParameters"]);
            return url.ToString();
        }

        /// <summary>
        /// Добавляет к адресу регион, в котором открывается вид.
        /// </summary>
        protected void AddParametersToUrl(StringBuilder url)
        {
            url.Append("&ReplaceRegionId=");
            url.Append(this.Parameters["ReplaceRegionId"]);
        }
    }
}
