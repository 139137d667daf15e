/*
 * Wraps an AttributeDescriptor with a changeable IsUsed flag; the descriptor is set only at
 * construction.
 */
namespace Ralvatix.ObjectModel.AttributeManaging
{
    public class ExtendedAttributeDescriptor
    {
        /// <summary>
        /// Delegates with IsUsed false, so an unflagged descriptor starts as unused.
        /// </summary>
        public ExtendedAttributeDescriptor(AttributeDescriptor attributeDescriptor)
            : this(attributeDescriptor, false)
        { }

        public ExtendedAttributeDescriptor(AttributeDescriptor attributeDescriptor, bool isUsed)
        {
            AttributeDescriptor = attributeDescriptor;
            IsUsed = isUsed;
        }

        public AttributeDescriptor AttributeDescriptor { get; private set; }

        public bool IsUsed { get; set; }
    }
}
