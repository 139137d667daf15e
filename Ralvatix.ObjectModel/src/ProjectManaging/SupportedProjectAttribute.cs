/*
 * Marks a provider class with the ProjectTypes value it handles; the value is fixed at
 * construction and read through Value.
 */
using System;

namespace Ralvatix.ObjectModel.ProjectManaging
{
    /// <summary>
    /// Идентификация провайдеров проектов
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SupportedProjectAttribute : Attribute
    {
        private readonly ProjectTypes _value;

        public ProjectTypes Value
        {
            get { return _value; }
        }

        public SupportedProjectAttribute(ProjectTypes value)
        {
            _value = value;
        }
    }
}
