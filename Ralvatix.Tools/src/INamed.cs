namespace Ralvatix.Tools
{
    //Summary:
    //  Represents an instance of type implementing INamed interface.
	public interface INamed
	{
        /// <summary>
        /// Name of object.  
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets the full name.
        /// </summary>
        string FullName { get; }
        /// <summary>
        /// Indicates that this object is able of provide visible representation of the object name.
        /// </summary>
        bool IsVisibleName { get; }
    }
}
