using System.Xml;
using Ralvatix.PPD.Components.InputsOutputs;
using Ralvatix.TDS.Tools;
using Ralvatix.WT.Tools;

namespace Ralvatix.PPD.Components.Algorithms
{   
    /// <summary>
    /// Gives an algorithm access to its input, output and internal tag arrays, and refreshes user
    /// information from XML or a tag loader.
    /// </summary>
    internal interface IAlgorithmTagAccess
    {
        /// <summary>
        /// Ссылка на входной массив алгоритма
        /// </summary>
        ITagArray<CInput> InputArray { get; }
        /// <summary>
        /// Ссылка на выходной массив алгоритма
        /// </summary>
        ITagArray<COutput> OutputArray { get; }
        /// <summary>
        /// Ссылка на внутренний массив алгоритма
        /// </summary>
        ITagArray<CRegister> RegisterArray { get; }
        /// <summary>
        /// Обновление информации
        /// </summary>
        /// <param name="oXml">Ссылка на элемент xml документа</param>
        void UpdateUserInfo(XmlNode oXml);
        /// <summary>
        /// Обновление информации
        /// </summary>
        /// <param name="iLoader">Интерфейс взаимодействия с новыми тэгами</param>
        void UpdateUserInfo(IDataLoadTag iLoader);
    }
}
