/*
 * A marker attribute that holds no data; whether a target carries it is the only information it
 * gives.
 */
using System;

namespace Ralvatix.GraphicEngine.Algorithms
{
	public sealed class ReactionSupportAttribute : Attribute
	{
		#region Ctors
		
		public ReactionSupportAttribute()
		{
		}
		
		#endregion Ctors
	}
}
