using System.Xml;

namespace Ralvatix.PPD
{
    /// <summary>
    /// Алгоритм компонента PPD: описание алгоритма TDS и управление его выполнением
    /// </summary>
    public interface IAlgorithm : Ralvatix.TDS.Tools.Algorithms.IAlgorithm
    {
        void Start();
        void Stop();
        void Execute();
        void SaveSettings(XmlTextWriter xwriter);
    }
}
