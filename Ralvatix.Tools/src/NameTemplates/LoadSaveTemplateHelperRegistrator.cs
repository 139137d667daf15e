/*
 * Keeps one process-wide list of ILoadSaveTemplateHelper objects. RegisterType adds a helper only
 * when the list doesn't already contain it. GetTypesList hands out that same list rather than a
 * copy.
 */
using System.Collections.Generic;

namespace Ralvatix.Tools.NameTemplates
{
    public class LoadSaveTemplateHelperRegistrator
    {
        public static readonly LoadSaveTemplateHelperRegistrator Instance = new LoadSaveTemplateHelperRegistrator();

        private static readonly List<ILoadSaveTemplateHelper> s_types = new List<ILoadSaveTemplateHelper>();

        private LoadSaveTemplateHelperRegistrator() {}

        public static void RegisterType(ILoadSaveTemplateHelper targetHelper)
        {
            // Contains relies on the helper's Equals, so a duplicate by that test is ignored.
            if (!s_types.Contains(targetHelper))
                s_types.Add(targetHelper);
        }

        public static List<ILoadSaveTemplateHelper> GetTypesList()
        {
            return s_types;
        }
    }
}
