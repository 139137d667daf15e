using System;

namespace Ralvatix.Tools.Utilities.Localization
{
    /// <summary>
    /// How a class's strings may be treated by localization: Allowed marks a class whose
    /// messages are taken from localized resources.
    /// </summary>
    public enum LocalizeRef
    {
        Allowed
    }

    /// <summary>
    /// Marks a class with its localization treatment (see LocalizeRef).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LSAttribute : Attribute
    {
        public LSAttribute(LocalizeRef localizeRef)
        {
            LocalizeRef = localizeRef;
        }

        public LocalizeRef LocalizeRef { get; private set; }
    }
}
