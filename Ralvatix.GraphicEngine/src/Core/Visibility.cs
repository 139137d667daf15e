// Missing from the first commit: visibility and fill values of primitives, written from their callers
// (VisibleTypeConverter, VisibleEditor, FillExamplePanel, UIFillDirectionTypeEditor, Logics).
using System;
using System.ComponentModel;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Visibility values: a mask of the four blink phases, with the special values named.
	/// </summary>
	public static class VisibleParam
	{
		public const int None = 0;
		public const int Phase1 = 1;
		public const int Phase2 = 2;
		public const int Phase3 = 4;
		public const int Phase4 = 8;
		public const int Always = Phase1 | Phase2 | Phase3 | Phase4;
		public const int Blink = Phase1 | Phase2;
		public const int FastBlink = Phase1 | Phase3;
	}

	/// <summary>
	/// Visibility of a primitive (a <see cref="VisibleParam"/> value).
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(VisibleTypeConverter))]
	[Editor(typeof(UIVisibleTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public class VisibilityX : ICloneable
	{
		private int m_param = VisibleParam.Always;

		public VisibilityX()
		{
		}

		public VisibilityX(int param)
		{
			m_param = param;
		}

		public int Param
		{
			get { return m_param; }
			set { m_param = value; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
			VisibilityX other = obj as VisibilityX;
			return other != null && other.m_param == m_param;
		}

		public override int GetHashCode()
		{
			return m_param;
		}
	}

	public enum FillOrientationX
	{
		Direct,
		Reverse,
		/// <summary>Filled from the left: the direct orientation under the name the shapes read.</summary>
		Left = Direct
	}

	public enum FillOrientationY
	{
		Direct,
		Reverse,
		/// <summary>Filled from the top: the direct orientation under the name the shapes read.</summary>
		Top = Direct
	}

	/// <summary>
	/// How much of a primitive is filled, and from which side.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(FillDirectionInfoTypeConverter))]
	public struct FillDirectionInfo
	{
		public float FillPercentX;
		public float FillPercentY;
		public FillOrientationX FillOrientationX;
		public FillOrientationY FillOrientationY;
	}
}
