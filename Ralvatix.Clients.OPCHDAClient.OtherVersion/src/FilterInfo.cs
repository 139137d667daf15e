using System;

namespace Ralvatix.Clients.OPCHDAClient
{
	/// <summary>
	/// Specifies the operation to be taken when applying a filter.
	/// </summary>
	public struct FilterInfo : IEquatable<FilterInfo>
	{
		private readonly int m_filterAttributeId;
		
		private readonly OPCHDAOperatorCodes m_codes;
		
		/// <summary>
		/// Compared with object.Equals, so array filters are equal only when they are the same
		/// instance.
		/// </summary>
		private readonly object m_filter;

		/// <summary>
		/// Error result
		/// </summary>
		internal int m_error;

		public FilterInfo(int filterAttributeId, OPCHDAOperatorCodes codes, object filter)
		{
			m_filterAttributeId	= filterAttributeId;
			m_codes				= codes;
			m_filter			= filter;
			m_error				= 0;
		}
		
		/// <summary>
		/// The id of the attribute to base the operation on.
		/// </summary>
		public int FilterAttributeId => m_filterAttributeId;

		/// <summary>
		/// The filter operator to use.
		/// </summary>
		public OPCHDAOperatorCodes Codes => m_codes;

		/// <summary>
		/// The filter valies to use.
		/// </summary>
		public object Filter => m_filter;

		/// <summary>
		/// The numeric result of the filter operation for an item (0 indicates success).
		/// </summary>
		public int Error => m_error;

		public override bool Equals(object obj)
		{
			return obj is FilterInfo && Equals((FilterInfo)obj);
		}


		public override int GetHashCode()
		{
			// A null filter contributes 0 to the hash.
			return m_filterAttributeId.GetHashCode() ^ m_codes.GetHashCode() ^ (m_filter != null ? m_filter.GetHashCode() : 0);
		}


		/// <summary>
		/// m_error is left out of equality and hashing. Because this is a struct, setting it on a
		/// copy never changes the original.
		/// </summary>
		public static bool operator ==(FilterInfo left, FilterInfo right)
		{
			return left.m_filterAttributeId == right.m_filterAttributeId
				&& left.m_codes == right.m_codes
				&& object.Equals(left.m_filter, right.m_filter);
		}

		public static bool operator !=(FilterInfo left, FilterInfo right)
		{
			return !(left == right);
		}


		public bool Equals(FilterInfo other)
		{
			return this == other;
		}
	}
}
