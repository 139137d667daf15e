using System;
using Ralvatix.Clients.OPCHDAClient.Design;
using System.Runtime.InteropServices;
using Ralvatix.Clients.OPCHDAClient.Internal;
using System.Collections.Generic;
using Ralvatix.Clients.OPCClient.Interfaces;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    /// The values are fixed by the server interface and must not be renumbered.
    /// </summary>
    public enum OPCHDAAttribute : int
    {
        DataType = 1,
    };

    /// <summary>
    /// Определяет направление перемещения порядка иерархии в пределах сервера.
    /// </summary>
    public enum OPCHDABrowseDirection : int
    {
        /// <summary>
        /// Вверх (для фильтрации и направления).
        /// </summary>
        Up = 1,
        /// <summary>
        /// Вниз (для фильтрации и направления).
        /// </summary>
        Down = 2,
        /// <summary>
        /// В корень или в конкретное положение.
        /// </summary>
        Direct = 3,
    }

    /// <summary>
    /// Имеющиеся для просмотра элементы в текущем квантовании.
    /// </summary>
    public enum OPCHDABrowseType : int
    {
        /// <summary>
        /// Ветви.
        /// </summary>
        Branch = 1,
        /// <summary>
        /// Листья.
        /// </summary>
        Leaf = 2,
        /// <summary>
        /// Плоский список.
        /// </summary>
        Flat = 3,
        /// <summary>
        /// Возвращает объект, представляющий список элементов на наименьшем конечном уровне, определенных флагом.
        /// </summary>
        Items = 4,
    };

    /// <summary>
    /// Определяет операцию вставки исправленных значений.
    /// </summary>
    public enum OPCHDAEditType : int
    {
        /// <summary>
        /// Вставить новые значения.
        /// </summary>
        Insert = 1,
        /// <summary>
        /// Заменить существующие значения с совпадающим меткой времени.
        /// </summary>
        Replace = 2,
        /// <summary>
        /// Сделать и Вставить и Заменить.
        /// </summary>
        InsertReplace = 3,
        /// <summary>
        /// Удалить значение с совпадающим меткой времени.
        /// </summary>
        Delete = 4,
    };
    /// <summary>
    /// Операторы для атрибутных фильтров.
    /// </summary>
    public enum OPCHDAOperatorCodes : int
    {
        /// <summary>
        /// Равно.
        /// </summary>
        Equal = 1,
        /// <summary>
        /// Меньше.
        /// </summary>
        Less = 2,
        /// <summary>
        /// Меньше или равно.
        /// </summary>
        LessEqual = 3,
        /// <summary>
        /// Больше.
        /// </summary>
        Greater = 4,
        /// <summary>
        /// Больше или равно.
        /// </summary>
        GreaterEqual = 5,
        /// <summary>
        /// Не равно.
        /// </summary>
        NotEqual = 6
    };

    /// <summary>
    /// Предоставляет обзор части состояния сервера, таких как версия и время старта.
    /// </summary>
    public enum OPCHDAServerStatus : int
    {
        /// <summary>
        /// Сервер в данный момент запущен.
        /// </summary>
        Up = 1,
        /// <summary>
        /// Сервер в данный момент остановлен.
        /// </summary>
        Down = 2,
        /// <summary>
        /// Неизвестно.
        /// </summary>
        Inderterminate = 3,
    }

    /// <summary>
    /// Детализированные показатели качества. Узнать больше подробностей о OPC-Quality можно в <a href="http://ru.wikipedia.org/wiki/OPC#.D0.9A.D0.BE.D0.B4.D0.B8.D1.80.D0.BE.D0.B2.D0.B0.D0.BD.D0.B8.D0.B5_.D0.B4.D0.B0.D0.BD.D0.BD.D1.8B.D1.85">Википедии</a>.
    /// </summary>
    public enum OPCHDAQualityDetailed : int
    {
        /// <summary>
        /// Данные хорошего качества.
        /// </summary>
        OK = 0,
        /// <summary>
        /// Значение расширенных данных.
        /// </summary>
        Extradata = 0x10000,
        /// <summary>
        /// Интерполированные данные.
        /// </summary>
        Interpolated = 0x20000,
        /// <summary>
        /// Исходное данные.
        /// </summary>
        Raw = 0x40000,
        /// <summary>
        /// Рассчитанные данные.
        /// </summary>
        Calculated = 0x80000,
        /// <summary>
        /// Нет граничных данных.
        /// </summary>
        NoBound = 0x100000,
        /// <summary>
        /// Нет данных.
        /// </summary>
        NoData = 0x200000,
        /// <summary>
        /// Данные потеряны.
        /// </summary>
        DataLost = 0x400000,
        /// <summary>
        /// Преобразованные данные.
        /// </summary>
        Conversion = 0x800000,
        /// <summary>
        /// Частичные данные.
        /// </summary>
        Partial = 0x1000000,
    };

    /// <summary>
    /// Типы значений, которые принимает переменная.
    /// </summary>
    public enum OPCItemType : int
    {
        /// <summary>
        /// Нет данных.
        /// </summary>
        Empty = 0,
        /// <summary>
        /// 16-битовый (2 байт) целый со знаком.
        /// </summary>
        Int16 = 2,
        /// <summary>
        /// 32-битовый (4 байт) целый со знаком.
        /// </summary>
        Int32 = 3,
        /// <summary>
        /// Число с плавающей точкой IEEE одинарной точности (4 байт).
        /// </summary>
        Single = 4,
        /// <summary>
        /// Число с плавающей точкой IEEE двойной точности (8 байт).
        /// </summary>
        Double = 5,
        /// <summary>
        /// Дата.
        /// </summary>
        Date = 7,
        /// <summary>
        /// Unicode строка.
        /// </summary>
        String = 8,
        /// <summary>
        /// 16-битовый (2 байт) тип данных.
        /// </summary>
        Bool = 11,
        /// <summary>
        /// 8-битовый (1 байт) целый без знака.
        /// </summary>
        Byte = 16,
        /// <summary>
        /// 8-битовый (1 байт) целый со знаком.
        /// </summary>
        UByte = 17,
        /// <summary>
        /// 16-битовый (2 байт) целый без знака.
        /// </summary>
        UInt16 = 18,
        /// <summary>
        /// 32-битовый (4 байт) целый без знака.
        /// </summary>
        UInt32 = 19,
        /// <summary>
        /// 64-битовый (8 байт) целый с знаком.
        /// </summary>
        Int64 = 20,
        /// <summary>
        /// 64-битовый (8 байт) целый без знака.
        /// </summary>
        UInt64 = 21,
    };
}

namespace Ralvatix.Clients.OPCHDAClient.Design
{
    /// <summary>
    /// Определяет пользовательский интерфейс для получения состояния сервера.
    /// </summary>
    public interface IGetOPCHDAServerStatusCallback
    {
        /// <summary>
        /// Получить состояние OPCHD сервера.
        /// </summary>
        /// <param name="serverId">Идентификатор сервера (OPCCATID_DA20).</param>
        /// <param name="computerName">Имя компьютера на котором расположен сервер.</param>
        /// <returns>Состояние OPC-HD сервера.</returns>
        OPCHDAHistorianStatus GetServerStatus(Guid serverId, string computerName);
    }
    /// <summary>
    /// Определяет пользовательский интерфейс для просмотра тегов, отображения списка и проверки выбранным вариантов.
    /// </summary>
    public interface ISelectOPCTagsCallback
    {
        /// <summary>
        /// Возвращает иерархический список элементов на одном уровне (ветви).
        /// </summary>
        /// <param name="branch">Если задано, возвращает список на этом уровне, в противном случае, возвращает список на самом высоком уровне (рут).</param>
        /// <returns>Возвращает список ветвей OPC (HD)-сервера.</returns>
        ICollection<string> GetBranches(IEnumerable<string> branch);
        /// <summary>
        /// Возвращает набор именованных элементов сервера.
        /// </summary>
        /// <param name="branch">Если задано, возвращает список на этом уровне, в противном случае, возвращает список на самом высоком уровне (рут).</param>
        /// <returns>Возвращает список имеющихся тегов OPC (HD)-сервера.</returns>
        ICollection<OPCHDATagItem> GetTags(IEnumerable<string> branch);

        /// <summary>
        /// Проверяет правильность имени выбранного тега.
        /// </summary>
        /// <param name="fullIds">Полный идентификатор тегов для проверки.</param>
        /// <param name="errors">Массив, для сохранения результата проверки каждого тега.</param>
        void VerifyTags(OPCHDATagItem[] fullIds, out Int32[] errors);
    }
}
