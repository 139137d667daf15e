using System.Windows.Forms;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Шаблон метода обратного вызова для получения главной формы
    /// </summary>
    /// <returns> Главная форма</returns>
    public delegate Form GetMainFormAction();
}
