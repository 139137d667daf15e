namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    ///     "Filtru" pentru răspunsul <see cref="OPCHDAServer.ReadAttributes"/>.
    /// </summary>
    public struct FilterInfo : System.IEquatable<FilterInfo>
    {
        /// <summary>
        /// Every field is read-only except m_error. m_error is internal so code in this assembly
        /// can set the per-filter result, and it is 0 both from the constructor and in
        /// default(FilterInfo).
        /// </summary>
        private readonly int m_filterAttributeId;
        private readonly OPCHDAOperatorCodes m_codes;
        private readonly object m_filter;


        internal int m_error;

        /// <summary>
        ///     Un "filtru" pentru răspunsul <see cref="OPCHDAServer.ReadAttributes"/>.
        /// </summary>
        /// <param name="filterAttributeId">
        ///     Atributul folosit pentru filtru; trebuie să corespundă cu tipul datei <paramref name="filter"/>.
        /// </param>
        /// <param name="codes">Operatorul, ricunoscut de server.</param>
        /// <param name="filter">Tipul datei, conform cu <paramref name="filterAttributeId"/>.</param>
        public FilterInfo(int filterAttributeId, OPCHDAOperatorCodes codes, object filter)
        {
            // No check is made here that the type of filter fits filterAttributeId. A null filter
            // is accepted.
            m_filterAttributeId = filterAttributeId;
            m_codes = codes;
            m_filter = filter;
            m_error = 0;
        }

        /// <summary>
        ///     Atributul folosit pentru filtru; trebuie să corespundă cu tipul datei <see cref="Filter"/>.
        /// </summary>
        public int FilterAttributeId
        {
            get
            {
                return m_filterAttributeId;
            }
        }

        /// <summary>
        ///     Operatorul, ricunoscut de server.
        /// </summary>
        public OPCHDAOperatorCodes Codes
        {
            get
            {
                return m_codes;
            }
        }

        /// <summary>
        ///     Tipul datei, conform cu <see cref="FilterAttributeId"/>.
        /// </summary>
        public object Filter
        {
            get
            {
                return m_filter;
            }
        }

        /// <summary>
        ///     Numărul de eroare specific al interogării.
        ///     <para>0 dacă nu s-a produs nici o eroare.</para>
        /// </summary>
        public int Error
        {
            get
            {
                return m_error;
            }
        }

        /// <summary>
        ///     Evaluează dacă instanța curentă este echivalentă cu <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">Cu cine se face comparația.</param>
        /// <returns>
        ///     <c>true</c> dacă instanța curentă este echivalentă cu <paramref name="obj"/>;
        ///     <c>false</c> în caz contrar.
        /// </returns>
        public override bool Equals(object obj)
        {
            return obj is FilterInfo && this.Equals((FilterInfo)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // A null filter contributes 0 to the hash. m_error is left out, matching ==.
            return m_filterAttributeId.GetHashCode() ^ m_codes.GetHashCode() ^ (m_filter != null ? m_filter.GetHashCode() : 0);
        }

        /// <summary>
        ///     Permite testarea "egalității".
        /// </summary>
        /// <param name="left">Membrul drept.</param>
        /// <param name="right">Membrul stâng.</param>
        public static bool operator ==(FilterInfo left, FilterInfo right)
        {
            // object.Equals handles null on either side and compares boxed values by type and
            // value. A filter of 5 equals another filter of 5, but not 5L. m_error is not
            // compared, so filters with different errors can be equal.
            return left.m_filterAttributeId == right.m_filterAttributeId && left.m_codes == right.m_codes && Equals(left.m_filter, right.m_filter);
        }

        /// <summary>
        ///     Permite testarea "neegalității".
        /// </summary>
        /// <param name="left">Membrul drept.</param>
        /// <param name="right">Membrul stâng.</param>
        public static bool operator !=(FilterInfo left, FilterInfo right)
        {
            return !(left == right);
        }

        /// <summary>
        ///     Permite testarea "egalității".
        /// </summary>
        /// <param name="other">Cu cine se compară.</param>
        public bool Equals(FilterInfo other)
        {
            return this == other;
        }
    }
}
