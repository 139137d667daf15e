using System.Collections.Generic;

namespace Ralvatix.Tools.NameTemplates
{
    /// <summary>
    /// Helper для загрузки сохраненных шаблонов. Реализует класс для работы с проектом.
    /// </summary>
    public interface ILoadSaveTemplateHelper
    {
        /// <summary>
        /// Loads all stored templates. SaveTemplates takes the list to write back.
        /// </summary>
        List<Template> LoadTemplates();

        void SaveTemplates(List<Template> templatesForSave);
    }
}
