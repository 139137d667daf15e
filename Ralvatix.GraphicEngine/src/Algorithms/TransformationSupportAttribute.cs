/*
 * A marker attribute that holds no data; whether a target carries it is the only information it
 * gives.
 */
using System;

namespace Ralvatix.GraphicEngine.Algorithms
{
	public sealed class TransformationSupportAttribute : Attribute
	{
		#region Ctors
		
		public TransformationSupportAttribute()
		{
		}
		
		#endregion Ctors
	}
}
