
/*
 * Lists the actions an algorithm can be asked to run and the kinds of tag action, and exposes that
 * kind through ITagAction.
 */
namespace Ralvatix.TDS.Tools.Algorithms.Data
{
    public enum AlgorithmAction
    { 
        None,
        Start,
        Stop,
        Execute,
        StartAlgorithm,
        LightStop,
    }

    public enum TagActionType
    { 
        Trend,
        Rename,
        Apply,
        UpdateGroupID,
    }

    public interface ITagAction
    { 
        TagActionType ActionType { get;}
    }
}
