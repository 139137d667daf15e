using System.ComponentModel;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// State of a binder.
    /// </summary>
    public enum BinderState : int
    {
        /// <summary>
        /// NoSet is 0, the default value of an unassigned BinderState.
        /// </summary>
        NoSet = 0,
        OK = 1,
        Error = 2,
    }

    /// <summary>
    /// State of a locator.
    /// </summary>
    public enum LocatorState : int
    {
        /// <summary>
        /// None is 0, the default value of an unassigned LocatorState.
        /// </summary>
        None = 0,
        Ok = 1,
        Failed = 2,
    }

    /// <summary>
    /// Kind of path.
    /// </summary>
    [TypeConverter(typeof(PathTypeTypeConverter))]
    public enum PathType : int
    {
        Absolute = 0,
        Relative = 1,
    }
}
