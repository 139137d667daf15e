using System;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Attribute SortIndexAttribute for property sort.
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class SortIndexAttribute : System.Attribute
	{
		#region Fields

		/// <summary>
		/// Lower indexes sort first; the comparers treat unmarked members as 0.
		/// </summary>
		private readonly int m_index;

		#endregion

		#region Constructors

		/// <summary>
        /// Initializes a new instance of the <see cref="Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute"/> class.
		/// </summary>
		/// <param name="index">Index.</param>
		public SortIndexAttribute(int index)
		{
			m_index = index;
		}

		#endregion

		#region Members

		/// <summary>
		/// Gets the index.
		/// </summary>
		public int Index
		{
			get
			{
				return m_index;
			}
		}

		#endregion
	}
}
