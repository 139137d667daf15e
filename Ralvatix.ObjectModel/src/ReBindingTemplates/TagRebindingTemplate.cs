/*
 * Holds a named tag rebinding template made of a list of source and destination string pairs, data
 * exchange settings, a project-only visibility flag, and a flag that chooses between changing
 * attribute values and changing their reference values. The template and its
 * DataExchangeProperties are serializable and cloneable. Cloning a template gives the copy its own
 * exchange properties object and its own pair list. DataExchangeProperties carries property grid
 * attributes for category, display name, description and sort order, and keeps its two pattern
 * strings from being null or empty.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.BindingTemplates;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
	/// <summary>
	/// Шаблон привязки сигналов
	/// </summary>
	[Serializable]
	public class TagRebindingTemplate : ICloneable, Ralvatix.Tools.INamed
	{
        /// <summary>
        /// Exposed only through the getter of SourceDestinyPairs, so callers change the list's
        /// contents rather than replace the list.
        /// </summary>
        private List<StringPairEx> _sourceDestinyPairs = new List<StringPairEx>();

		/// <summary>
		/// Конструктор
		/// </summary>
		public TagRebindingTemplate()
		{
			// A new template gets the localized default name, project-only visibility and a fresh
			// exchange properties object; ApplyToAttributes stays false.
			Name = Ralvatix.ObjectModel.Resources.Strings.RebindingTemplateDefaultName;
			VisibleOnlyProject = true;
            DataExchangeProperties = new DataExchangeProperties();
		}

		/// <summary>
		/// Имя шаблона
		/// </summary>
		public string Name { get; set; }

		#region INamed Members
		/// <summary>
		/// Полное имя шаблона
		/// </summary>
		public string FullName
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Визуализировать имя?
		/// </summary>
		public bool IsVisibleName
		{
			get
			{
				return false;
			}
		}
		#endregion

        public DataExchangeProperties DataExchangeProperties { get; set; }

		/// <summary>
		/// Видимые только в рамках проекта?
		/// </summary>
		public bool VisibleOnlyProject { get; set; }

		/// <summary>
		/// Изменять значения атрибутов(True) 
		/// или ссылочные значения атрибутов(False)?
		/// </summary>
		public bool ApplyToAttributes { get; set; }

		/// <summary>
		/// Строка настроек привязки
		/// </summary>
		public List<StringPairEx> SourceDestinyPairs
		{
			get
			{
				return _sourceDestinyPairs;
			}
		}

		/// <summary>
		/// Переопределение метода 	ToString
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Возвращет копию объекта
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// MemberwiseClone copies the name and flags. The properties object and the pair list
			// are then replaced, so the copy shares neither. The pair entries themselves are added
			// as they are, without being cloned.
			TagRebindingTemplate result = (TagRebindingTemplate)MemberwiseClone();
            result.DataExchangeProperties = (DataExchangeProperties)DataExchangeProperties.Clone();
			result._sourceDestinyPairs = new List<StringPairEx>();
            _sourceDestinyPairs.ForEach(result._sourceDestinyPairs.Add);
			return result;
		}
	}

    /// <summary>
    /// Параметры обмена
    /// </summary>
    [Serializable]
    public sealed class DataExchangeProperties : Ralvatix.Tools.PropertyGridCustomize.FilterablePropertyBase, ICloneable
    {
        /// <summary>
        /// Read only by Clone, as the strategy to clone when the ExchangeStrategy property is null;
        /// it is not that property's backing store.
        /// </summary>
        private readonly Ralvatix.Tools.Binding.ExchangeStrategy _exchangeStrategy = new Ralvatix.Tools.Binding.ExchangeStrategy();
        private PathTypeEx _pathType;
        /// <summary>
        /// Both patterns start as "*", and their setters turn null or empty input into "*", so the
        /// getters never return null or empty.
        /// </summary>
        private string _destinationTagRegex = "*";
        private string _sourceTagRegex = "*";
        private bool _useRegex;

        public DataExchangeProperties()
        {
        }

        [Ralvatix.ObjectModel.Resources.LCategory("DataExchange_category")]
        [Resources.LDisplayName("Aperture")]
        [Resources.LDescription("Aperture_description")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(10)]
        public double Aperture { get; set; }

        [Ralvatix.ObjectModel.Resources.LCategory("DataExchange_category")]
        [Resources.LDisplayName("UseRegex")]
        [Resources.LDescription("UseRegex_description")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(20)]
        public bool UseRegex
        {
            get { return _useRegex; }
            set { _useRegex = value; }
        }

        [Ralvatix.ObjectModel.Resources.LCategory("DataExchange_category")]
        [Resources.LDisplayName("DestinationTagRegex")]
        [Resources.LDescription("DestinationTagRegex_description")]
        [Ralvatix.Tools.PropertyGridCustomize.DynamicPropertyFilter("UseRegex", "True")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(21)]
        public string DestinationTagRegex
        {
            get { return _destinationTagRegex; }
            // Example: assigning "" or null and reading back gives "*".
            set { _destinationTagRegex = string.IsNullOrEmpty(value) ? "*" : value; }
        }

        [Ralvatix.ObjectModel.Resources.LCategory("DataExchange_category")]
        [Resources.LDisplayName("SourceTagRegex")]
        [Resources.LDescription("SourceTagRegex_description")]
        [Ralvatix.Tools.PropertyGridCustomize.DynamicPropertyFilter("UseRegex", "True")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(22)]
        public string SourceTagRegex
        {
            get { return _sourceTagRegex; }
            set { _sourceTagRegex = string.IsNullOrEmpty(value) ? "*" : value; }
        }

        [Ralvatix.ObjectModel.Resources.LCategory("DataExchange_category")]
        [Resources.LDisplayName("Direction")]
        [Resources.LDescription("Direction_description")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(30)]
        public DataExchangeDirection Direction { get; set; }

        /// <summary>
        /// An auto-property that starts null, separate from the _exchangeStrategy field.
        /// </summary>
        [Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(40)]
        public Ralvatix.Tools.Binding.ExchangeStrategy ExchangeStrategy { get; set; }

        [Ralvatix.ObjectModel.Resources.LCategory("DataExchange_category")]
        [Resources.LDisplayName("PathTypeEx")]
        [Resources.LDescription("PathTypeEx_description")]
        [Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(50)]
        public PathTypeEx PathType
        {
            get { return _pathType; }
            set { _pathType = value; }
        }

        public object Clone()
        {
            // MemberwiseClone copies the value fields and strings. The strategy is then replaced
            // by a clone, so the copy does not share the original's strategy object.
            DataExchangeProperties result = (DataExchangeProperties)MemberwiseClone();
            // Clones the strategy the original exposes; when none is set, the private default
            // strategy field is cloned instead.
            result.ExchangeStrategy = (Ralvatix.Tools.Binding.ExchangeStrategy)(ExchangeStrategy ?? _exchangeStrategy).Clone();
            return result;
        }
    }
}
