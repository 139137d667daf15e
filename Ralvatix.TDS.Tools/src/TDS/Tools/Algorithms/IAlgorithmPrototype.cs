using System;
using System.Xml;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.Algorithms
{
    /// <summary>
    /// Type of an algorithm: its name, type id and the prototype description it writes.
    /// </summary>
    public interface IAlgorithmPrototype
    {
        string Name { get; }
        Guid GetTypeID();

        void GetPrototype(XmlTextWriter xwriter);
        void GetPrototype(IDataSaver iSaver);
    }

    /// <summary>
    /// Extensions of an algorithm descriptor.
    /// </summary>
    public interface IAlgorithmExtensionsCollection
    {
    }
}
