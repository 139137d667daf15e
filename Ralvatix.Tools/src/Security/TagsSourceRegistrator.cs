using System.Collections.Generic;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// This class mediate the list of all tags source extensions
    /// </summary>
    public sealed class TagsSourceRegistrator
    {
      
        /// <summary>
        /// One static registry shared by the whole process; it is not locked, so registration is
        /// meant for one thread.
        /// </summary>
        static readonly Dictionary<System.Type, ITagSourceLicense> s_types = new Dictionary<System.Type, ITagSourceLicense>();
        /// <summary>
        /// Registrity new tags source extansions in extensions list
        /// </summary>
        /// <param name="targetType">New source tags type</param>
        /// <param name="licenseObject">License operation class</param>
        public static void RegisterSource(System.Type targetType, ITagSourceLicense licenseObject)
        {

            Constraints.CheckNotNull(targetType, "targetType");
            Constraints.CheckNotNull(licenseObject, "licenseObject");

            if (targetType != null)
            {
                // Only the first registration for a type is kept; later licence objects for it are
                // ignored.
                if (!s_types.ContainsKey(targetType))
                {
                    s_types.Add(targetType, licenseObject);
                }
            }
        }

        /// <summary>
        /// Returns the list of tags source extansions
        /// </summary>
        /// <returns>List of tags source</returns>
        public static Dictionary<System.Type, ITagSourceLicense> GetTypesList()
        {
            // The live dictionary is returned, so callers that change it change the registry
            // itself.
            return s_types;
        }

    }
}
