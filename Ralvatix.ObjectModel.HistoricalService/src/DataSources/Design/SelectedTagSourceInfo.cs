using System.Collections.Generic;
using Ralvatix.ObjectModel.AttributeManaging;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    /// <summary>
    /// Параметры "выделенного атрибута". Класс необходим в силу того, что при создании источника историчности с главным регистратором,
    /// выделяется атрибут, представляющий тег этого регистратора, при этом ни к какой модели он не относится.
    /// </summary>
    class SelectedTagSourceInfo
    {
        /// <summary>
        /// Typed as object because the selected tag belongs to no model, so no model type can be
        /// assumed here.
        /// </summary>
        public object ModelContext;
        public AttributeDescriptor AttrDescriptor;
        /// <summary>
        /// Initialized at construction so callers can add group names without a null check; keys
        /// are unique by the dictionary.
        /// </summary>
        public Dictionary<string, bool> SettingsGroupNames = new Dictionary<string, bool>();
    }
}
