using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
    /// <summary>
    /// Коллекция пресентаций мнемосхем, используемая в классе <see cref="Ralvatix.SCADA.Core.Mnemoschemes.IMnemoschemeRuntime"/>.
    /// </summary>
    public class MnemoschemePresentationCollection : Collection<MnemoSchemePresentation, SingleThreadSynchronizer>, IMnemoschemePresentationCollection, INamedItemCollection
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationCollection"/>.
        /// </summary>
        /// <param name="items">Содержимое коллекциии.</param>
        public MnemoschemePresentationCollection(IList<MnemoSchemePresentation> items) : base(items) { }

        /// <summary>
        /// Получает элемент коллекции по указанному имени.
        /// </summary>
        /// <param name="name">Идентификатор элемента коллекции.</param>
        /// <returns>Элемент коллекции (если элемент не найдет, то <b>null</b>).</returns>
        object INamedItemCollection.this[string name]
        {
            // Returns null when no presentation has this name, and the first match when several
            // share it. The setter always throws because the collection is read-only.
            get { using (new Lock(Synchronizer)) return InnerList.FirstOrDefault(item => item.Name.Equals(name)); }
            set { throw new NotSupportedException(Strings.Not_supported); }
        }
        /// <summary>
        /// Возвращает элемент коллекции по указанному имени.
        /// </summary>
        /// <param name="name">Имя элемента коллекции.</param>
        public MnemoSchemePresentation this[string name]
        {
            // Unlike the explicit indexer, == compares by string value without calling a method on
            // the item's Name, so a null Name on an item is simply compared. Returns null when
            // nothing matches.
            get { using (new Lock(Synchronizer)) return InnerList.FirstOrDefault(item => item.Name == name); }
            set { throw new NotSupportedException(Strings.Not_supported); }
        }
        /// <inheritdoc />
        public override bool IsReadOnly
        {
            // Both flags are true and SetItem throws, so the contents are fixed by the list passed
            // to the constructor.
            get { return true; }
        }
        /// <inheritdoc />
        public override bool IsFixedSize
        {
            get { return true; }
        }
        /// <inheritdoc />
        protected override void SetItem(int index, MnemoSchemePresentation item)
        {
            // Replacing an element by index is refused for the same reason the name indexers
            // refuse to set.
            throw new NotSupportedException(Strings.Not_supported);
        }
        /// <summary>
        /// Осуществляет поиск пресентации с заданным именем и возвращает индекс первого совпадения.
        /// </summary>
        /// <param name="name">Имя искомой пресентации.</param>
        /// <returns>Индекс первого совпадния или -1.</returns>
        public int IndexByName(string name)
        {
            // The search runs on a copy of InnerList taken under the lock, so it works on a list
            // that stays unchanged during the search. The result is -1 when no name matches.
            using (new Lock(Synchronizer))
                return new List<MnemoSchemePresentation>(InnerList).FindIndex(item => item.Name.Equals(name));
        }
        /// <summary>
        /// Возвращает имя пресентации по указанному индексу.
        /// </summary>
        /// <param name="index">Индекс пресентации.</param>
        /// <returns>Имя пресентации.</returns>
        public string NameByIndex(int index)
        {
            // An index outside 0..Count-1 throws from InnerList instead of returning null.
            using (new Lock(Synchronizer))
                return InnerList[index].Name;
        }
        /// <summary>
        /// Выполняет заданное действие над каждым элементом <see cref="Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationCollection"/>.
        /// </summary>
        /// <param name="action">Действие, применяемое к каждому элементу коллекции.</param>
        public void ForEach(Action<MnemoSchemePresentation> action)
        {
            // The action runs over a snapshot array, so it can read the collection again without
            // iterating the live list.
            MnemoSchemePresentation[] presentations = ToArray();
            foreach (var presentation in presentations)
                action(presentation);
        }

        /// <summary>
        /// Поиск первого вхождения элемента в коллекции с заданными условиями.
        /// </summary>
        /// <param name="predicate">Условия для данного элемента.</param>
        /// <returns>Первое вхождения элемента в коллекции с заданными условиями.</returns>
        public MnemoSchemePresentation Find(Predicate<MnemoSchemePresentation> predicate)
        {
            // The predicate runs on a snapshot array. The result is null when nothing matches.
            MnemoSchemePresentation[] presentations = ToArray();
            return presentations.FirstOrDefault(m => predicate(m));
        }
    }
}
