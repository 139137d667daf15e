namespace Ralvatix.ControlService
{
    /// <summary>
    /// Для управления типами компонентов
    /// </summary>
    public interface IComponentTypeManager
    {
    }
}
