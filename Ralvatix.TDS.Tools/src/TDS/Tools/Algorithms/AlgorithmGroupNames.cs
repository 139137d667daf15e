using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.Algorithms
{
    /// <summary>
    /// Tag of an algorithm group.
    /// </summary>
    internal enum ETag
    {
        eAlgorithmGroup = EDefault.Group
    }

    /// <summary>
    /// Attributes of an algorithm group.
    /// </summary>
    internal enum EAttribute
    {
        eName = EDefault.sName,
        eID = EDefault.vID,
        eEditState = EDefault.nEdit
    }
}
