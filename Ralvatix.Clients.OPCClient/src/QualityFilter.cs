namespace Ralvatix.Clients.OPCClient
{
    using System;

    /// <summary>
    /// Техническое состояние OPC-тэга.
    /// </summary>
    [Flags]
    public enum OPCQualityMasks : short
    {
        /// <summary>
        /// Проверка состояния.
        /// </summary>
        Quality = 192,

        /// <summary>
        /// Статус датчика.
        /// </summary>
        Status = 252,

        /// <summary>
        /// Ограничения.
        /// </summary>
        Limit = 3
    }

    /// <summary>
    /// Детальная информация технического состояния OPC-тэга.
    /// </summary>
    [Flags]
    public enum OPCQualityDetailed : short
    {
        /// <summary>
        /// Плохое состояние.
        /// </summary>
        Bad = 0,

        /// <summary>
        /// Ошибка конфигурации сервера.
        /// </summary>
        ConfigError = 4,

        /// <summary>
        /// Устройство не подключено.
        /// </summary>
        NotConnected = 8,

        /// <summary>
        /// Ошибка устройства.
        /// </summary>
        DeviceFailure = 12,

        /// <summary>
        /// Ошибка датчика.
        /// </summary>
        SensorFailure = 16,

        /// <summary>
        /// Получено последнее текущее значение.
        /// </summary>
        LastKnown = 20,

        /// <summary>
        /// Ошибка связи.
        /// </summary>
        CommFailure = 24,

        /// <summary>
        /// Отсутствует связь с источником.
        /// </summary>
        OutOfService = 28,

        /// <summary>
        /// В состоянии не уверены.
        /// </summary>
        Uncertain = 64,

        /// <summary>
        /// Последнее полезное значение.
        /// </summary>
        LastUsable = 68,

        /// <summary>
        /// Ошибка при проверке датчика.
        /// </summary>
        SensorCal = 80,

        /// <summary>
        /// Значение выходит за пределы.
        /// </summary>
        EguExceeded = 84,

        /// <summary>
        /// Сниженная выдержка.
        /// </summary>
        SubNormal = 88,

        /// <summary>
        /// Хорошее состояние.
        /// </summary>
        Good = 192,

        /// <summary>
        /// Данные перекрыты.
        /// </summary>     
        LocalOverride = 216
    }

    /// <summary>
    /// Качество получаемой информации от источника.
    /// </summary>
    [Flags]
    public enum OPCQualityLimit : short
    {
        /// <summary>
        /// Нет ограничений.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Низкое ограничения на данные.
        /// </summary>
        Low = 1,

        /// <summary>
        /// Высокое ограничения на данные.
        /// </summary>
        High = 2,

        /// <summary>
        /// Источник вышел насыщения.
        /// </summary>
        Const = 3
    }
}
