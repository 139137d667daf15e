using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
#nullable enable
namespace Ralvatix.Tools.ViewControllers
{
    /// <summary>
    /// Представляет критерием отображения объектов в окнах с листингами объектов.
    /// </summary>
    public abstract class Filter : ICloneable
    {
        /// <summary>
        /// Событие изменения состояния фильтра.
        /// </summary>
        public event EventHandler? StateChanged;


        /// <summary>
        /// Содержит состояние фильтра.
        /// </summary>
        private FilterState _state;
        /// <summary>
        /// Содержит наименование фильтра.
        /// </summary>
        private readonly string _name;
        /// <summary>
        /// Содержит подсказку для фильтра.
        /// </summary>
        private readonly string _toolTipText;
        /// <summary>
        /// Содержит иконку фильтра.
        /// </summary>
        private readonly Icon? _icon;
        /// <summary>
        /// Создает экземпляр <see cref="Filter" />.
        /// </summary>
        /// <param name="filterState">Состояние фильтра.</param>
        /// <param name="name">Содержит наименование фильтра.</param>
        /// <param name="toolTipText">Содержит подсказку для фильтра.</param>
        /// <param name="icon">Иконка фильтра.</param>
        protected Filter(FilterState filterState, string name, string toolTipText, Icon? icon)
        {
            // The initial state is stored directly, so construction never raises StateChanged.
            _state = filterState;
            _name = name;
            _toolTipText = toolTipText;
            _icon = icon;
        }
        /// <summary>
        /// Вызывает событие <see cref="StateChanged" />.
        /// </summary>
        /// <param name="oldState">Предыдущее состояние фильтра</param>
        protected virtual void OnFilterStateChanged(FilterState oldState)
        {
            // The null-conditional call does nothing when there are no subscribers. The base
            // version ignores oldState, which is passed for overrides.
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Содержит фильтры с ключами в виде типов элементов списка и значениями фильтров.
        /// </summary>
        private static readonly Dictionary<Type, Filter> Filters = new();
        /// <summary>
        /// Регистрирует фильтр заданного типа.
        /// </summary>
        /// <param name="filteredType">Тип фильтруемых объектов.</param>
        /// <param name="filter">Фильтр.</param>
        /// <exception cref="System.ArgumentNullException">
        /// filteredType
        /// или
        /// filter
        /// </exception>
        public static void RegisterFilter(Type filteredType, Filter filter)
        {
            if (filteredType == null)
                throw new ArgumentNullException(nameof(filteredType), Strings.ArgumentNull);

            if (filter == null)
                throw new ArgumentNullException(nameof(filter), Strings.ArgumentNull);
            // The indexer replaces any filter already registered for this exact type, so the last
            // registration wins and a duplicate does not throw.
            Filters[filteredType] = filter;
        }
        /// <summary>
        /// Возвращает фильтр по заданному типу фильтруемых объектов.
        /// </summary>
        /// <param name="filteredType">Тип фильтруемых объектов.</param>
        /// <exception cref="System.ArgumentNullException">filteredType Не может быть равен null.</exception>
        public static Filter? GetFilter(Type filteredType)
        {
            if (filteredType == null)
                throw new ArgumentNullException(nameof(filteredType), Strings.ArgumentNull);

            Filter? result = null;

            var foundFilters = TypeUtilities.FindAppropriateTypesInMap(filteredType, (IDictionary<Type, Filter>)Filters);

            // When several entries match, the result is the first one in the order the returned
            // map enumerates. If nothing matches, the result stays null.
            if (foundFilters.Count >= 1)
            {
                foreach (var pair in foundFilters)
                {
                    result = pair.Value;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Возвращает фильтры для указанного объекта.
        /// </summary>
        /// <param name="filteredItem">Фильтруемый объект.</param>
        /// <param name="filters">Карта фильтров.</param>
        private static IDictionary<Type, Filter> GetFilter(object filteredItem, IDictionary<Type, Filter> filters)
            => TypeUtilities.FindAppropriateTypesInMap(TypeProvider.GetType(filteredItem), filters);
        /// <summary>
        /// Проверяет, является ли объект фильтруемым.
        /// </summary>
        /// <param name="filteredItem">Фильтруемый объект.</param>
        /// <param name="filters">Карта фильтров.</param>
        /// <exception cref="System.ArgumentNullException">
        /// filteredItem
        /// или
        /// filters
        /// </exception>
        public static bool CheckIfObjectFiltered(object filteredItem, IDictionary<Type, Filter> filters)
        {
            if (filteredItem == null)
                throw new ArgumentNullException(nameof(filteredItem), Strings.ArgumentNull);
            if (filters == null)
                throw new ArgumentNullException(nameof(filters), Strings.ArgumentNull);
            // The lookup uses the map passed in by the caller, not the static registry, so a
            // caller can test against its own set of filters.
            var foundFilters = GetFilter(filteredItem, filters);
            var result = false;
            foreach (var pair in foundFilters)
            {
                var filter = pair.Value;

                // An object counts as filtered out if at least one filter that applies to it is
                // Closed. With no matching filters the result is false.
                if (filter.State != FilterState.Closed)
                    continue;
                result = true;
                break;
            }
            return result;
        }
        /// <summary>
        /// Проверяет, может ли объект быть отфильтрованным переданным фильтром.
        /// </summary>
        /// <param name="filteredItem">Фильтруемый объект.</param>
        /// <param name="filters">Карта фильтров.</param>
        /// <param name="filter">Искомый фильтр.</param>
        /// <exception cref="System.ArgumentNullException">
        /// filteredItem
        /// или
        /// filters
        /// или
        /// filter
        /// </exception>
        public static bool CheckIfObjectCanFilteredByFilter(object filteredItem, IDictionary<Type, Filter> filters, Filter filter)
        {
            if (filteredItem == null)
                throw new ArgumentNullException(nameof(filteredItem), Strings.ArgumentNull);
            if (filters == null)
                throw new ArgumentNullException(nameof(filters), Strings.ArgumentNull);
            if (filter == null)
                throw new ArgumentNullException(nameof(filter), Strings.ArgumentNull);
            var foundFilters = GetFilter(filteredItem, filters);
            // Contains goes through the overridden Equals, so any filter of the same runtime type
            // and name counts as a match, not only this exact instance.
            return foundFilters.Values.Contains(filter);
        }
        /// <summary>
        /// Проверяет, был ли зарегистрирован фильтр.
        /// </summary>
        /// <param name="types">Типы.</param>
        /// <param name="filter">Фильтр.</param>
        /// <exception cref="System.ArgumentNullException">
        /// types
        /// или
        /// filter
        /// </exception>
        public static bool CheckIfFilterRegistered(Type[] types, Filter filter)
        {
            if (types == null)
                throw new ArgumentNullException(nameof(types), Strings.ArgumentNull);
            if (filter == null)
                throw new ArgumentNullException(nameof(filter), Strings.ArgumentNull);
            var registered = false;
            foreach (var type in types)
            {
                var foundFilters = TypeUtilities.FindAppropriateTypesInMap(type, (IDictionary<Type, Filter>)Filters);
                // Each type overwrites the previous result, and the loop stops at the first type
                // whose matches include the filter. An empty array yields false.
                registered = foundFilters.Values.Contains(filter);
                if (registered)
                    break;
            }
            return registered;
        }
        /// <summary>
        /// Возвращает все зарегистрированные фильтры.
        /// </summary>
        public static IDictionary<Type, Filter> GetRegisteredFilters() => ArrayUtilities.DeepClone((IDictionary<Type, Filter>)Filters);
        /// <summary>
        /// Возвращает наименование фильтра.
        /// </summary>
        public string Text => _name;
        /// <summary>
        /// Возвращает подсказку для фильтра.
        /// </summary>
        public string ToolTipText => _toolTipText;
        /// <summary>
        /// Возвращает иконку фильтра.
        /// </summary>
        public Icon? Icon => _icon;
        /// <summary>
        /// Возвращает или задает состояние фильтра.
        /// </summary>
        public FilterState State
        {
            get => _state;
            set
            {
                // The old value is captured first so overrides of OnFilterStateChanged can see the
                // previous state. Assigning the current value again returns early and raises no
                // event.
                var oldState = _state;

                if (_state == value)
                    return;

                _state = value;
                OnFilterStateChanged(oldState);
            }
        }
        /// <summary>
        /// Создает копию текущего <see cref="Filter" />.
        /// </summary>
        public object Clone()
        {
            var result = (Filter)MemberwiseClone();
            // MemberwiseClone also copies the event's backing delegate, so without this reset the
            // clone would notify the original's subscribers whenever its state changes.
            result.StateChanged = null;
            return result;
        }
        /// <summary>
        /// Определяет, равен ли заданный экземпляр <see cref="Filter" /> текущему <see cref="Filter" />.
        /// </summary>
        /// <param name="obj">Экземпляр <see cref="Filter" />, который требуется сравнить с текущим экземпляром <see cref="Filter" />.</param>
        public override bool Equals(object? obj) => Equals(obj as Filter);
        /// <summary>
        /// Определяет, равен ли заданный экземпляр <see cref="Filter" /> текущему <see cref="Filter" />.
        /// </summary>
        /// <param name="obj">Экземпляр <see cref="Filter" />, который требуется сравнить с текущим экземпляром <see cref="Filter" />.</param>
        public bool Equals(Filter? obj)
        {
            // A different runtime type is never equal, even when the name matches. Within one
            // type, filters are equal by name alone.
            if (obj == null || GetType() != obj.GetType())
                return false;
            return Equals(_name, obj._name);
        }
        /// <summary>
        /// Возвращает данные сравнения.
        /// Проверка объектов на равенство.
        /// </summary>
        /// <param name="left">Первый объект в выражении для сравнения.</param>
        /// <param name="right">Второй объект в выражении для сравнения</param>
        public static bool operator ==(Filter left, Filter right)
        {
            // The static object.Equals is used for the null test because writing left == null here
            // would call this operator again and recurse. Two nulls compare equal, and a null on
            // the left only equals a null on the right.
            return Equals(left, null) ? Equals(right, null) : left.Equals(right);
        }
        /// <summary>
        /// Возвращает данные сравнения.
        /// Проверка объектов на неравенство.
        /// </summary>
        /// <param name="left">Первый объект в выражении для сравнения.</param>
        /// <param name="right">Второй объект в выражении для сравнения</param>
        public static bool operator !=(Filter left, Filter right) => !(left == right);
        /// <summary>
        /// Возвращает хэш-код для <see cref="Filter" />.
        /// </summary>
        public override int GetHashCode() => _name.GetHashCode();
        /// <summary>
        /// Сравнивает фильтры.
        /// </summary>
        public static IComparer<Filter> FilterComparer => _filterComparer;

        private static readonly FilterComparer _filterComparer = new();
    }
}
