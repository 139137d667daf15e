using System;

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// Marks a class that needs to interact with the user interface.
	/// </summary>
	[ AttributeUsage(AttributeTargets.Class) ]
	[ Serializable() ]
    public class NeedToInteractWithUIAttribute : Attribute
    {
        #region Ctors
		
		/// <summary>
		/// Takes no arguments; the attribute's presence on a class is the whole mark.
		/// </summary>
		public NeedToInteractWithUIAttribute()
		{
		}
		
		#endregion Ctors
    }
}
