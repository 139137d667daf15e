using System;
using System.Collections.Generic;

using Ralvatix.DataBase;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.ProjectManaging;


namespace Ralvatix.ObjectModel.TagBindingTemplates
{
    /// <summary>
    /// Шаблон привязки тренда к тегам
    /// </summary>
    [Serializable]
    public class TagToTrendBindingTemplate : ICloneable, Tools.INamed
    {
        /// <summary>
        /// Конструктор, который создает шаблон привязки
        /// </summary>
        public TagToTrendBindingTemplate()
        {
            Name = Resources.Strings.RebindingTemplateDefaultName;
            VisibleOnlyProject = true;
        }

        /// <summary>
        /// Название шаблона
        /// </summary>
        public string Name { get; set; }


        #region INamed Members

        public string FullName
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisibleName
        {
            get
            {
                return false;
            }
        }

        public bool VisibleOnlyProject
        {
            get;set;
        }

        #endregion

        /// <summary>
        /// Возвращает название шаблона привязки
        /// </summary>
        /// <returns>Возвращает название шаблона привязки</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Карта привязки Id тега в его привязанные архивы Id тегов в трендах
        /// </summary>
        private List<StringPairEx> _sourceDestinyPairs = new List<StringPairEx>();
        /// <summary>
        /// Карта привязки Id тега в его привязанные архивы Id тегов в трендах
        /// </summary>
        public List<StringPairEx> SourceDestinyPairs
        {
            get
            {
                return _sourceDestinyPairs;
            }
            set
            {
                _sourceDestinyPairs = value;
            }
        }

        #region ICloneable members

        /// <summary>
        /// Клонирует шаблон
        /// </summary>
        /// <returns>Клон шаблона</returns>
        public object Clone()
        {
            TagToTrendBindingTemplate clone = (TagToTrendBindingTemplate) this.MemberwiseClone();
            clone._sourceDestinyPairs = new List<StringPairEx>();
            _sourceDestinyPairs.ForEach(clone._sourceDestinyPairs.Add);
            return clone;
        }

        #endregion
    }
}
