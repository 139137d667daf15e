/*
 * Marks a property or field with no data; the exclude-unique property strategies drop any property
 * that carries it.
 */
using System;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    [AttributeUsage(AttributeTargets.Property |
                    AttributeTargets.Field)]
    public class UniqueMemberAttribute : Attribute
    {
    }
}
