/*
 * A marker attribute that holds no data and may be applied only to events.
 */
using System;

namespace Ralvatix.GraphicEngine
{
	[AttributeUsage(AttributeTargets.Event)]
	[Serializable]
	public sealed class ReactionAttribute : System.Attribute
	{
		public ReactionAttribute()
		{
		}
	}
}
