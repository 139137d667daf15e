using System;

namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    /// <summary>
    /// Содержит данные группы OPCDAClient.
    /// Для динамического создания группы требуется создать объект OPCDAClientGroupData,
    /// установить его свойства, после чего можно будет добавить группу.
    /// Свойства, иниц. в конструкторе, но не указанные при создании группы, могут буть изменены
    /// позднее добавления группы в OPCDAClient.
    /// У некоторых свойств подобных групп разрешен также set-метод.
    /// </summary>
    public sealed class OPCDAClientGroupData
    {
        /// <summary>
        /// Plain settings bag; only the constructors of the group and the helper read it, copying
        /// the rates and flags at that moment.
        /// </summary>
        public Guid ServerId { get; set; }
        public string ComputerName { get; set; }
        public long ServerCheckPeriod { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Copied when the group is built; the value 0 makes the helper skip synchronous polling of
        /// values.
        /// </summary>
        public int UpdateRate { get; set; }
        public float Deadband { get; set; }
        /// <summary>
        /// Minimum time in milliseconds between synchronous attribute reads.
        /// </summary>
        public int AttributesUpdateRate { get; set; }
        public bool IsLoadAttributesOnStart { get; set; }
        public bool IsUpdateAttributes { get; set; }

        /// <summary>
        /// Источник данных тегов. Из кеша (если есть) или непосредственно из устройства.
        /// </summary>
        public OPCDataSource DataSource { get; set; }

        /// <summary>
        /// Идентификатор локали для свойств тегов. -1 использовать локаль клиента 
        /// для группы по умолчанию, если не определена, то использовать локаль сервера.
        /// </summary>
        public int LangId { get; set; }

        /// <summary>
        /// Not read anywhere in these files.
        /// </summary>
        public bool IsTryAsync { get; set; }

        /// <summary>
        /// Массив структур для описания добавляемых тегов.
        /// </summary>
        public ItemToAdd[] Items { get; set; }

        public OPCDAClientGroupData()
        {
        }

        /// <summary>
        /// Обратный вызов используется при изменении значения какого-либо свойства группы или
        /// тега; при получении значений тегов группы; при ошибках чтения / записи тегов.
        /// </summary>
        public IOPCDAClientCallback Callback { get; set; }
    }
}
