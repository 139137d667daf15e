/*
 * Lists the ways a compound type is created; None is value 0 and the default.
 */
using Ralvatix.Tools.PropertyGrid;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.DataTypes
{
    public enum ECompoundTypeType
    {
        None,
        CreateByRegistered,
        CreateByRuntime
    }

}
