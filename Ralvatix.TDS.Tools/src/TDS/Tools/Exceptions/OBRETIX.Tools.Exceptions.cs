/*
 * Lists the kinds of object that can be reported as not found, numbered Component 0 through
 * Schedule 9.
 */
namespace Ralvatix.TDS.Tools.Exceptions
{
    public enum ENotFoundObject
    {
        Component,
        Input,
        Output,
        Register,
        Tag,
        Algorithm_type,
        Algorithm,
        Group,
        Project,
        Schedule,
    }
}
