using System;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
    /// <summary>
    /// Represents an area or a source.
    /// </summary>
    [Serializable]
    public class BrowseElement
    {
        #region Public Properties
        /// <summary>
        /// The short name for the area or source.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The fully qualified name for the area or source.
        /// </summary>
        public string QualifiedName { get; set; }

        /// <summary>
        /// The type of element being returned.
        /// </summary>
        public OPCAEBrowseType NodeType { get; set; }

        /// <summary>
        /// Makes a copy of the object.
        /// </summary>
        /// <returns>A new object with same set of properties.</returns>
        public virtual object Clone()
        {
            // Shallow copy. Assigning properties on the copy never changes the original, and the
            // two strings are immutable.
            return this.MemberwiseClone();
        }
        #endregion
        
        #region Constructors
        /// <summary>
        /// Initializes the object.
        /// </summary>
        public BrowseElement()
        {
            // A new element counts as an area until NodeType is set otherwise.
            NodeType = OPCAEBrowseType.Area;
        }
        #endregion
    }
}
