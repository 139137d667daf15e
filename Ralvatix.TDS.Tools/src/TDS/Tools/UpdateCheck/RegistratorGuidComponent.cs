/*
 * Process-wide map from old component Guids to their replacements, used to translate IDs on
 * lookup.
 */
using System;
using System.Collections.Generic;


namespace Ralvatix.TDS.Tools.UpdateCheck
{
    public static class RegistratorGuidComponent
    {
        #region Static Methods

        public static Guid CheckGuidComponent(Guid guid)
        {
            if (m_guidUpdateComponents.ContainsKey(guid))
            {
                return m_guidUpdateComponents[guid];
            }
            return guid;
        }

        /// <summary>
        /// The first mapping for an old Guid wins. After Register(B, A), a later Register(C, A) is
        /// ignored and CheckGuidComponent(A) gives B. An unregistered Guid comes back unchanged.
        /// </summary>
        public static void RegisterUpdateGuidComponent(Guid newGuid, Guid oldGuid)
        {
            if (!m_guidUpdateComponents.ContainsKey(oldGuid))
                m_guidUpdateComponents.Add(oldGuid, newGuid);
        }

        public static Dictionary<Guid, Guid> GetGuidComponent()
        {
            return m_guidUpdateComponents;
        }

        #endregion

        #region Fields

        static readonly Dictionary<Guid, Guid> m_guidUpdateComponents = new Dictionary<Guid, Guid>();

        #endregion
    }
}
