// Missing from the first commit: attributes and values the animations ("transformations") use,
// written from their callers in ControlHost, ReducedPrimitive and the algorithms.
using System;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Marks a property that an animation may drive (true) or not (false).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class TransformAttribute : Attribute
	{
		private readonly bool m_transform;

		public TransformAttribute()
			: this(true)
		{
		}

		public TransformAttribute(bool transform)
		{
			m_transform = transform;
		}

		public bool IsTransform
		{
			get { return m_transform; }
		}

		public override bool Match(object obj)
		{
			TransformAttribute other = obj as TransformAttribute;
			return other != null && other.m_transform == m_transform;
		}

		public override bool Equals(object obj)
		{
			return Match(obj);
		}

		public override int GetHashCode()
		{
			return m_transform.GetHashCode();
		}
	}

	/// <summary>
	/// How an animation's value is taken to the property.
	/// </summary>
	public enum TransformationMode
	{
		None
	}
}
