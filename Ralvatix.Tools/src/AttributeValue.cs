/*
 * Holds one value of a fixed type with a UTC tick timestamp, a quality code and an aggregation
 * number, and converts that value to and from the supported .NET types. The type code decides
 * whether an overlapping 16-byte union, a string or an object field carries the value. Every
 * accessor, comparison and I/O method branches on that code. Setters and SetValue restamp the
 * time, reset quality to 0xC0 and convert the input into the stored type, turning most failures
 * into a trace and quality 0. WriteData stores no type, so ReadData needs a value already built
 * with the writer's type.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools
{
    /// <summary>
    /// <para>Значения произвольного типа и если это не удаётся, строка или внешний объект.
    /// В структуру встроены все операторы для преобразования в нужный тип. Если заданное преобразование не осуществимо,
    /// устанавливается, что качество вычисленного значения 0, не кидается исключение, а в журнал системы заносится ошибка.
    /// Это сделано для ускорения работы и уменьшение объёма кода, который впоследствии необходимо писать для проверки.
    /// Проверять в любой момент можно через свойство Quality.</para>
    /// </summary>
    [Serializable]
    public struct AttributeValue : ISerializable, ICloneable, ICustomSerializable, ITimed
    {
        #region Добавить новые типы

        /// <summary>
        /// Типы значений, которые можно присваивать к значениям переменных
        /// </summary>
        public enum TypeCode  
        {
            /// <summary>
            /// Тип не определен (значение без типа, например неизвестного тега); преобразования дают значения по умолчанию
            /// </summary>
            Undefined = 0,

            /// <summary>
            /// 8-битное целое без знака - может хранить числа в диапазоне от 0 до 255 включительно
            /// </summary>
            Byte = 1,

            /// <summary>
            /// 16-битное целое со знаком - может хранить числа в диапазоне от -32 768 до 32 767 включительно
            /// </summary>
            Int16 = 2,

            /// <summary>
            /// 32-битное целое со знаком - может хранить числа в диапазоне от -2 147 483 648 до 2 147 483 647 включительно
            /// </summary>
            Int32 = 3,

            /// <summary>
            /// 64-битное целое со знаком - может хранить числа в диапазоне от –9 223 372 036 854 775 808 до 9 223 372 036 854 775 807 включительно
            /// </summary>
            Int64 = 4,

            /// <summary>
            /// 32-битное число с плавающей точкой - может хранить числа в диапазоне от –1,4E-45 до 3,4E38 включительно
            /// </summary>
            Single = 5,

            /// <summary>
            /// 64-битное число с плавающей точкой - может хранить числа в диапазоне от –4,9E-324 до 1,8E308 включительно
            /// </summary>
            Double = 6,

            /// <summary>
            /// 128-битный дробный тип данных - может хранить числа в диапазоне от –7,9 x 1028 до 7,9 x 1028 и длиной не меньше 28*2 бит
            /// </summary>
            Decimal = 8,

            /// <summary>
            /// Логический тип, принимающий одно из двух значений: true или false
            /// </summary>
            Boolean = 7,

            /// <summary>
            /// Значение, представляющее дату и время
            /// </summary>
            DateTime = 9,

            /// <summary>
            /// Строка, которая задает текстовые данные
            /// Строки можно также задавать при помощи массива элементов типа char
            /// </summary>
            String = 10,

            /// <summary>
            /// Object может хранить любой тип данных. 
            /// </summary>
            Object = 11,

            /// <summary>
            /// Ссылка на объект по идентификатору (например, граница поля ввода, заданная аргументом)
            /// </summary>
            Guid = 12,

            /// <summary>
            /// Выражение скрипта (значение задается кодом выражения)
            /// </summary>
            Expression = 13,
        }

        #endregion

        #region Поля

        /// <summary>
        /// Overlays every fixed-size member at offset 0, so the struct holds one of them at a time.
        /// Writing any member overwrites the leading bytes of the others, and the outer struct
        /// reads only the member that matches its m_type. The two longs at offsets 0 and 8 span all
        /// 16 bytes of the decimal, the widest member. Both serialization paths therefore save and
        /// restore whichever member is live through those two longs alone, without knowing its
        /// type.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Explicit)]
        private struct SimpleTypeUnion : ISerializable, ICustomSerializable
        {
            /// <summary>
            /// A byte write touches only the first byte; the other 15 keep whatever an earlier,
            /// wider member left there. This is why the constructors clear the union before they
            /// store a narrow value.
            /// </summary>
            [NonSerialized]
            [FieldOffset(0)]
            public byte m_asByte;
            [NonSerialized]
            [FieldOffset(0)]
            public short m_asInt16;
            [NonSerialized]
            [FieldOffset(0)]
            public int m_asInt32;
            [NonSerialized]
            [FieldOffset(0)]
            public long m_asInt64;
            [NonSerialized]
            [FieldOffset(0)]
            public float m_asSingle;
            [NonSerialized]
            [FieldOffset(0)]
            public double m_asDouble;
            /// <summary>
            /// The decimal covers all 16 bytes, so assigning it, even as zero, clears every other
            /// member at once.
            /// </summary>
            [NonSerialized]
            [FieldOffset(0)]
            public decimal m_asDecimal;
            /// <summary>
            /// A bool occupies one byte; the outer struct reads it as true or false and does not
            /// look at the bytes after it.
            /// </summary>
            [NonSerialized]
            [FieldOffset(0)]
            public bool m_asBoolean;
            /// <summary>
            /// A DateTime occupies the first eight bytes, the same bytes as m_asInt64, m_asDouble
            /// and m_dummy1.
            /// </summary>
            [NonSerialized]
            [FieldOffset(0)]
            public DateTime m_asDateTime;
            /// <summary>
            /// Raw view of bytes 0 to 7, read and written only to copy the union's content during
            /// serialization.
            /// </summary>
            [FieldOffset(0)]
            internal long m_dummy1;
            /// <summary>
            /// Raw view of bytes 8 to 15. Only the decimal reaches into these bytes, but they are
            /// always saved, so the stored format is the same for every type.
            /// </summary>
            [FieldOffset(8)]
            internal long m_dummy2;

            /// <summary>
            /// Rebuilds the union from the two halves written by GetObjectData. A struct
            /// constructor must assign every field, yet all fields share memory, so the zeroing
            /// assignments are overwritten. Only the final two reads decide the content, and they
            /// must stay last.
            /// </summary>
            public SimpleTypeUnion(SerializationInfo info, StreamingContext context)
            {
                m_asByte = 0;
                m_asInt16 = 0;
                m_asInt32 = 0;
                m_asInt64 = 0;
                m_asSingle = 0;
                m_asDouble = 0;
                m_asDecimal = 0;
                m_asBoolean = false;
                m_asDateTime = DateTime.MinValue;
                m_dummy1 = info.GetInt64("m_dummy1");
                m_dummy2 = info.GetInt64("m_dummy2");
            }

            /// <summary>
            /// Объект сериализации
            /// </summary>
            /// <param name="info">Данные</param>
            /// <param name="context">Контекст</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                Constraints.CheckNotNull(info, "info");
                // Whichever member is live is saved byte for byte without its type. The outer
                // struct saves m_type separately, and that value tells later readers which member
                // to read back.
                info.AddValue("m_dummy1", m_dummy1);
                info.AddValue("m_dummy2", m_dummy2);
            }

            /// <summary>
            /// Writes a layout version of 1 ahead of the two halves, so Deserialize can refuse data
            /// in a layout it does not know.
            /// </summary>
            public void Serialize(ICustomSerializer serializer)
            {
                Constraints.CheckNotNull(serializer, "serializer");
                serializer.Write(1);
                serializer.Write(m_dummy1);
                serializer.Write(m_dummy2);
            }

            public void Deserialize(ICustomDeserializer deserializer)
            {
                // The version must be read before the halves, matching the order Serialize wrote
                // them. Any value other than 1 throws NotImplementedException and leaves the union
                // untouched.
                int version = deserializer.ReadInt32();
                if (version == 1)
                {
                    m_asByte = 0;
                    m_asInt16 = 0;
                    m_asInt32 = 0;
                    m_asInt64 = 0;
                    m_asSingle = 0;
                    m_asDouble = 0;
                    m_asDecimal = 0;
                    m_asBoolean = false;
                    m_asDateTime = DateTime.MinValue;
                    // These two reads come after the zeroing lines because any assignment placed
                    // after them would overwrite the restored bytes.
                    m_dummy1 = deserializer.ReadInt64();
                    m_dummy2 = deserializer.ReadInt64();
                }
                else
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Selects the live storage: the union member for the numeric, Boolean and DateTime codes,
        /// m_asString for String and m_asObject for Object. It is assigned only by the constructors
        /// and Deserialize, so every setter converts into this type instead of changing it.
        /// </summary>
        private TypeCode m_type;
        /// <summary>
        /// Time of the last update in DateTime ticks. Constructors and setters take it from
        /// DateTime.UtcNow, and LastChangingDateTime reads the number back tagged as UTC.
        /// </summary>
        private long m_lastChangingTime;
        /// <summary>
        /// Constructors and setters start it at 0xC0, which the Quality property documents as good.
        /// Failed conversions in setters and SetValue drop it to 0.
        /// </summary>
        private int m_quality;
        /// <summary>
        /// Reset to 0 by constructors and setters and taken from the processingType argument of
        /// SetValue. The == operator requires it to match.
        /// </summary>
        private int m_aggregate;
        /// <summary>
        /// Shared storage for every fixed-size type; which member is meaningful depends on m_type.
        /// </summary>
        private SimpleTypeUnion m_simpleTypes;
        /// <summary>
        /// Live only for the String type. Every constructor except the string one starts it as
        /// string.Empty; the string constructor stores its argument as given, null included.
        /// </summary>
        private string m_asString;
        /// <summary>
        /// Live only for the Object type. GetObjectData and Serialize still write it, and the
        /// serialization constructor and Deserialize read it, because those paths list it by name.
        /// </summary>
        [NonSerialized]
        private object m_asObject;

        #endregion

        #region Конструкторы типо-зависимые

        /// <summary>
        /// Инициализирует значение с заданным типом хранения и со значением по умолчанию для выбранного типа
        /// </summary>
        /// <param name="type">Тип</param>
        public AttributeValue(TypeCode type)
        {
            // Creates an empty value of the requested type with quality 0xC0 and the current UTC
            // time. Every field is assigned because a struct constructor must set them all. The
            // final m_asDecimal = 0 spans all 16 union bytes, so every numeric view reads 0, the
            // Boolean false and the date DateTime.MinValue. Any code is accepted, including
            // Undefined, Guid and Expression, for which the accessors only trace and return
            // defaults.
            m_type = type;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            // 0xC0 marks a fresh value as good even though it holds no data yet.
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
        }

        /// <summary>
        /// Инициализирует значение, хранящее byte
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(byte value)
        {
            // Same field setup as the type constructor, followed by the byte. A narrow value needs
            // the union cleared first so that the unused bytes hold zeros rather than leftovers.
            m_type = TypeCode.Byte;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Assigned last because every union member starts at offset 0; moving any of the
            // zeroing lines after it would overwrite the stored byte.
            m_simpleTypes.m_asByte = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее short
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(short value)
        {
            // Stores a 16-bit integer tagged Int16; the union is cleared before the value is
            // written.
            m_type = TypeCode.Int16;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Written after the zeroing, for the same offset-0 reason as in the byte constructor.
            m_simpleTypes.m_asInt16 = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее int
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(int value)
        {
            // Stores a 32-bit integer tagged Int32; AsInt32 then returns it through its fast path
            // without entering the switch.
            m_type = TypeCode.Int32;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Overwrites only the first four bytes; the other twelve stay zero from the clearing
            // above.
            m_simpleTypes.m_asInt32 = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее long
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(long value)
        {
            // Stores a 64-bit integer tagged Int64.
            m_type = TypeCode.Int64;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Fills bytes 0 to 7, the same bytes m_dummy1 saves during serialization.
            m_simpleTypes.m_asInt64 = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее float
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(float value)
        {
            // Stores a float tagged Single; NaN and infinities are kept as given.
            m_type = TypeCode.Single;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Written after the zeroing, so the float's four bytes are the last ones stored at
            // offset 0.
            m_simpleTypes.m_asSingle = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее double
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(double value)
        {
            // Stores a double tagged Double. NaN and infinities are kept as given, and a NaN value
            // never compares equal to itself through ==.
            m_type = TypeCode.Double;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Occupies bytes 0 to 7, shared with the Int64 and DateTime views.
            m_simpleTypes.m_asDouble = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее decimal
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(decimal value)
        {
            // Stores a decimal tagged Decimal and keeps its scale, so 1.50m later prints as "1.50"
            // through AsString.
            m_type = TypeCode.Decimal;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // The decimal fills all 16 bytes, so this one write alone determines the whole content
            // of the union.
            m_simpleTypes.m_asDecimal = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее bool
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(bool value)
        {
            // Stores a bool tagged Boolean.
            m_type = TypeCode.Boolean;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Writes a single byte; the rest of the union stays zero from the clearing above.
            m_simpleTypes.m_asBoolean = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее значение типа даты или времени
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(DateTime value)
        {
            // Stores a date tagged DateTime.
            m_type = TypeCode.DateTime;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // Kept with its Kind as passed; unlike SetValue, this constructor does not turn Local
            // times into UTC.
            m_simpleTypes.m_asDateTime = value;
        }

        /// <summary>
        /// Инициализирует значение, хранящее строку
        /// </summary>
        /// <param name="value">Значение</param>
        public AttributeValue(string value)
        {
            // Stores text tagged String. The union is cleared as well, although string values
            // never read it.
            m_type = TypeCode.String;
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // A null argument leaves m_asString null, which GetHashCode maps to 0 and IsDefault
            // treats as default.
            m_asString = value;
        }

        #endregion

        #region Конструкторы типо-независимые

        /// <summary>
        /// Инициализирует значние AttributeValue на основании типо-независимого типа. 
        /// Переводит Object в в AttributeValue, определяя реальный тип.
        /// </summary>
        /// <param name="value">Любое значение</param>
        public AttributeValue(object value)
        {
            m_type = TypeCode.Byte; // Чтобы компилятор не ругался
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // The runtime type code chooses the storage type. The ten codes with a matching member
            // map one to one, while other IConvertible types such as char, sbyte, the unsigned
            // integers or DBNull fall to Object, as do null and non-convertible values. For
            // example, a boxed 5u reports UInt32 and is kept as an Object holding that boxed uint.
            if (value is IConvertible)
            {
                switch (((IConvertible)value).GetTypeCode())
                {
                    case System.TypeCode.Byte:
                        m_type = TypeCode.Byte; break;
                    case System.TypeCode.Int16:
                        m_type = TypeCode.Int16; break;
                    case System.TypeCode.Int32:
                        m_type = TypeCode.Int32; break;
                    case System.TypeCode.Int64:
                        m_type = TypeCode.Int64; break;
                    case System.TypeCode.Single:
                        m_type = TypeCode.Single; break;
                    case System.TypeCode.Double:
                        m_type = TypeCode.Double; break;
                    case System.TypeCode.Decimal:
                        m_type = TypeCode.Decimal; break;
                    case System.TypeCode.Boolean:
                        m_type = TypeCode.Boolean; break;
                    case System.TypeCode.DateTime:
                        m_type = TypeCode.DateTime; break;
                    case System.TypeCode.String:
                        m_type = TypeCode.String; break;
                    default:
                        m_type = TypeCode.Object; break;
                }
            }
            else
                m_type = TypeCode.Object;
            // Runs after m_type is chosen, so SetValue converts into the matching member. It also
            // restamps the time with UtcNow and resets quality to 0xC0 and aggregate to 0. For a
            // null argument both the old and the new object are null, so m_asObject stays null.
            SetValue(value);
        }

        #endregion

        #region Конструктор сериализации

        /// <summary>
        /// Конструктор сериализации
        /// </summary>
        /// <param name="info">Данные</param>
        /// <param name="context">Контекст</param>
        private AttributeValue(SerializationInfo info, StreamingContext context)
        {
            // The formatter calls this with the entries that GetObjectData wrote. Defaults are
            // assigned first because a struct constructor must set every field, then each one is
            // replaced by its stored entry.
            m_lastChangingTime = DateTime.UtcNow.Ticks;
            m_quality = 0xC0;
            m_aggregate = 0;
            m_simpleTypes.m_asBoolean = false;
            m_simpleTypes.m_asDateTime = DateTime.MinValue;
            m_simpleTypes.m_dummy1 = 0;
            m_simpleTypes.m_dummy2 = 0;
            m_asString = string.Empty;
            m_asObject = null;
            m_simpleTypes.m_asByte = 0;
            m_simpleTypes.m_asInt16 = 0;
            m_simpleTypes.m_asInt32 = 0;
            m_simpleTypes.m_asInt64 = 0;
            m_simpleTypes.m_asSingle = 0;
            m_simpleTypes.m_asDouble = 0;
            m_simpleTypes.m_asDecimal = 0;
            // The stored type is adopted as is, so the rebuilt value keeps the type it was saved
            // with.
            m_type = (TypeCode)info.GetInt32("m_type");
            m_lastChangingTime = info.GetInt64("m_lastChangingTime");
            m_quality = info.GetInt32("m_quality");
            m_aggregate = info.GetInt32("m_aggregate");
            // The union comes back through its own serialization constructor, which restores both
            // raw halves and therefore whichever member was live.
            m_simpleTypes = (SimpleTypeUnion)info.GetValue("m_simpleTypes", typeof(SimpleTypeUnion));
            m_asString = info.GetString("m_asString");
            m_asObject = info.GetValue("m_asObject", typeof(object));
        }

        #endregion

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате byte. 
        /// </summary>
        public byte AsByte
        {
            get
            {
                // Fast path for the stored type. The switch below covers every other type by
                // casting, parsing or falling back to 0 with a trace.
                if (m_type == TypeCode.Byte)
                    return m_simpleTypes.m_asByte;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return m_simpleTypes.m_asByte;
                    case TypeCode.Int16:
                        return (byte)(m_simpleTypes.m_asInt16);
                    case TypeCode.Int32:
                        // Narrowing casts from wider integers are not range-checked in an
                        // unchecked context; an Int32 of 300 reads as 44, its low eight bits.
                        return (byte)(m_simpleTypes.m_asInt32);
                    case TypeCode.Int64:
                        return (byte)(m_simpleTypes.m_asInt64);
                    case TypeCode.Single:
                        // Floating values are truncated toward zero before narrowing, so 7.9f
                        // reads as 7.
                        return (byte)(m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        return (byte)(m_simpleTypes.m_asDouble);
                    case TypeCode.Decimal:
                        byte value;
                        // Explicit decimal conversions throw OverflowException whatever the
                        // checked setting, which is why this branch catches. For example, 256.5m
                        // truncates to 256, overflows and yields 0 with a trace. Quality keeps its
                        // value because this getter does not change it.
                        try
                        {
                            value = (byte)(m_simpleTypes.m_asDecimal);
                        }
                        catch (OverflowException issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                            value = 0;
                        }
                        return value;
                    case TypeCode.Boolean:
                        // True reads as 1 and false as 0.
                        return (byte)(m_simpleTypes.m_asBoolean ? 1 : 0);
                    case TypeCode.DateTime:
                        // Dates have no numeric reading: this getter traces and returns 0.
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Byte");
                        return 0;
                    case TypeCode.String:
                        try
                        {
                            // Parsed with the invariant culture and integer rules, so " 12 " gives
                            // 12 while "12.0", "1e2" or "300" fail. Every exception, including one
                            // for a null string, is caught and gives 0.
                            return (byte.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Byte - {0}", issue));
                            return 0;
                        }
                    case TypeCode.Object:
                        // A null object reads as 0 without a trace; a non-convertible object is
                        // traced before the getter returns 0.
                        if (m_asObject == null)
                            return 0;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Byte");
                            return 0;
                        }
                        try
                        {
                            // IConvertible.ToByte range-checks its input, so a boxed uint of 300
                            // throws OverflowException here and is turned into 0.
                            return (convertible.ToByte(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Byte - {0}", issue));
                            return 0;
                        }
                    // Reached for Undefined, Guid and Expression, which have no storage, and for
                    // any other number cast to TypeCode.
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
            set
            {
                // Every setter first restamps the time with UtcNow, resets quality to 0xC0 and
                // clears the aggregate. A conversion failure below therefore ends with a fresh
                // timestamp but quality 0.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                // Fast path; the value is stored without conversion.
                if (m_type == TypeCode.Byte)
                {
                    m_simpleTypes.m_asByte = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        m_simpleTypes.m_asByte = (value);
                        return;
                    case TypeCode.Int16:
                        // Widening assignments: a byte fits every numeric member exactly.
                        m_simpleTypes.m_asInt16 = (value);
                        return;
                    case TypeCode.Int32:
                        m_simpleTypes.m_asInt32 = (value);
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (value);
                        return;
                    case TypeCode.Single:
                        m_simpleTypes.m_asSingle = (value);
                        return;
                    case TypeCode.Double:
                        m_simpleTypes.m_asDouble = (value);
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            m_simpleTypes.m_asDecimal = (value);
                        }
                        catch (OverflowException issue)
                        {
                            m_quality = 0;
                            m_simpleTypes.m_asDecimal = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // Any nonzero byte becomes true.
                        m_simpleTypes.m_asBoolean = (value == 0 ? false : true);
                        return;
                    case TypeCode.DateTime:
                        // Numbers are never turned into dates: the stored date resets to
                        // DateTime.MinValue and quality drops to 0.
                        m_quality = 0;
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return;
                    case TypeCode.String:
                        // A String-typed value keeps the number as invariant text, so 7 becomes
                        // "7".
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        // The byte is stored boxed as is, so the Object value then holds a byte
                        // rather than a converted type.
                        m_asObject = value;
                        return;
                    default:
                        // Undefined, Guid and Expression keep no data, and quality drops to 0.
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }


        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате short. 
        /// </summary>
        public short AsInt16
        {
            get
            {
                // Fast path for Int16; every other type goes through the switch.
                if (m_type == TypeCode.Int16)
                    return m_simpleTypes.m_asInt16;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return (m_simpleTypes.m_asByte);
                    case TypeCode.Int16:
                        return m_simpleTypes.m_asInt16;
                    case TypeCode.Int32:
                        // In an unchecked context the cast keeps the low 16 bits, so 70000 reads
                        // as 4464.
                        return (short)(m_simpleTypes.m_asInt32);
                    case TypeCode.Int64:
                        return (short)(m_simpleTypes.m_asInt64);
                    case TypeCode.Single:
                        // Truncates toward zero, so -7.8f reads as -7.
                        return (short)(m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        return (short)(m_simpleTypes.m_asDouble);
                    case TypeCode.Decimal:
                        short value;
                        try
                        {
                            // 40000m exceeds the Int16 range, so the conversion throws and the
                            // getter returns 0 with a trace.
                            value = (short)(m_simpleTypes.m_asDecimal);
                        }
                        catch (OverflowException issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                            value = 0;
                        }
                        return value;
                    case TypeCode.Boolean:
                        // The Boolean becomes 1 or 0, and the byte cast widens back to short.
                        return (byte)(m_simpleTypes.m_asBoolean ? 1 : 0);
                    case TypeCode.DateTime:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Int16");
                        return 0;
                    case TypeCode.String:
                        try
                        {
                            // Invariant integer parsing: "-15" works, while "40000" overflows and
                            // gives 0.
                            return (short.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Int16 - {0}", issue));
                            return 0;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return 0;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Int16");
                            return 0;
                        }
                        try
                        {
                            // A boxed long of 40000 makes ToInt16 throw OverflowException, and the
                            // getter returns 0.
                            return (convertible.ToInt16(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Int16 - {0}", issue));
                            return 0;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
            set
            {
                // Same restamping as the other setters: fresh time, quality 0xC0 and aggregate 0
                // before the conversion.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.Int16)
                {
                    m_simpleTypes.m_asInt16 = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // A plain cast keeps the low eight bits in an unchecked context, so 300
                        // stores 44 and quality stays 0xC0.
                        m_simpleTypes.m_asByte = (byte)(value);
                        return;
                    case TypeCode.Int16:
                        m_simpleTypes.m_asInt16 = (value);
                        return;
                    case TypeCode.Int32:
                        m_simpleTypes.m_asInt32 = (value);
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (value);
                        return;
                    case TypeCode.Single:
                        // A short fits Single and Double exactly.
                        m_simpleTypes.m_asSingle = (value);
                        return;
                    case TypeCode.Double:
                        m_simpleTypes.m_asDouble = (value);
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            m_simpleTypes.m_asDecimal = (value);
                        }
                        catch (OverflowException issue)
                        {
                            m_quality = 0;
                            m_simpleTypes.m_asDecimal = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // Any nonzero short, negative values included, becomes true.
                        m_simpleTypes.m_asBoolean = (value == 0 ? false : true);
                        return;
                    case TypeCode.DateTime:
                        // Rejected as in the other numeric setters: the date resets to MinValue
                        // and quality drops to 0.
                        m_quality = 0;
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return;
                    case TypeCode.String:
                        // Invariant text keeps a leading minus, so -5 becomes "-5".
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        // Stored as a boxed short.
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате int. 
        /// </summary>
        public int AsInt32
        {
            get
            {
                // Fast path for Int32.
                if (m_type == TypeCode.Int32)
                    return m_simpleTypes.m_asInt32;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return (m_simpleTypes.m_asByte);
                    case TypeCode.Int16:
                        return (m_simpleTypes.m_asInt16);
                    case TypeCode.Int32:
                        return m_simpleTypes.m_asInt32;
                    case TypeCode.Int64:
                        // Keeps the low 32 bits in an unchecked context, so 4294967297 reads as 1.
                        return (int)(m_simpleTypes.m_asInt64);
                    case TypeCode.Single:
                        // Truncates toward zero: 2.9f gives 2 and -2.9f gives -2.
                        return (int)(m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        return (int)(m_simpleTypes.m_asDouble);
                    case TypeCode.Decimal:
                        int value;
                        try
                        {
                            // Truncates toward zero, so 3.99m gives 3. A value such as 3e10m
                            // exceeds the Int32 range, throws and yields 0.
                            value = (int)(m_simpleTypes.m_asDecimal);
                        }
                        catch (OverflowException issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                            value = 0;
                        }
                        return value;
                    case TypeCode.Boolean:
                        // True gives 1 and false gives 0.
                        return (m_simpleTypes.m_asBoolean ? 1 : 0);
                    case TypeCode.DateTime:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Int32");
                        return 0;
                    case TypeCode.String:
                        try
                        {
                            // Accepts surrounding whitespace and a sign, so " -15 " parses. Group
                            // separators such as "1,000" fail and give 0.
                            return (int.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Int32 - {0}", issue));
                            return 0;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return 0;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Int32");
                            return 0;
                        }
                        try
                        {
                            // A string held as the object is parsed with the invariant culture, so
                            // a boxed "12" gives 12.
                            return (convertible.ToInt32(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Int32 - {0}", issue));
                            return 0;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate before converting, as every
                // setter does.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.Int32)
                {
                    m_simpleTypes.m_asInt32 = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // Keeps the low eight bits in an unchecked context, so 258 stores 2 and
                        // quality remains 0xC0.
                        m_simpleTypes.m_asByte = (byte)(value);
                        return;
                    case TypeCode.Int16:
                        // Keeps the low 16 bits in an unchecked context, so 65537 stores 1.
                        m_simpleTypes.m_asInt16 = (short)(value);
                        return;
                    case TypeCode.Int32:
                        m_simpleTypes.m_asInt32 = (value);
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (value);
                        return;
                    case TypeCode.Single:
                        // Ints above 2^24 may round as float, so 16777217 is stored as 16777216.
                        m_simpleTypes.m_asSingle = (value);
                        return;
                    case TypeCode.Double:
                        m_simpleTypes.m_asDouble = (value);
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            m_simpleTypes.m_asDecimal = (value);
                        }
                        catch (OverflowException issue)
                        {
                            m_quality = 0;
                            m_simpleTypes.m_asDecimal = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // Any nonzero int becomes true.
                        m_simpleTypes.m_asBoolean = (value == 0 ? false : true);
                        return;
                    case TypeCode.DateTime:
                        m_quality = 0;
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return;
                    case TypeCode.String:
                        // Invariant text has no group separators, so 1000 becomes "1000".
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате long. 
        /// </summary>
        public long AsInt64
        {
            get
            {
                // Fast path for Int64.
                if (m_type == TypeCode.Int64)
                    return m_simpleTypes.m_asInt64;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return (m_simpleTypes.m_asByte);
                    case TypeCode.Int16:
                        return (m_simpleTypes.m_asInt16);
                    case TypeCode.Int32:
                        // An Int32 widens to long exactly.
                        return (m_simpleTypes.m_asInt32);
                    case TypeCode.Int64:
                        return m_simpleTypes.m_asInt64;
                    case TypeCode.Single:
                        // Truncates toward zero, so 9.99f reads as 9.
                        return (long)(m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        return (long)(m_simpleTypes.m_asDouble);
                    case TypeCode.Decimal:
                        long value;
                        try
                        {
                            // Truncates toward zero; values beyond the Int64 range throw, are
                            // caught and give 0.
                            value = (long)(m_simpleTypes.m_asDecimal);
                        }
                        catch (OverflowException issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                            value = 0;
                        }
                        return value;
                    case TypeCode.Boolean:
                        return (m_simpleTypes.m_asBoolean ? 1 : 0);
                    case TypeCode.DateTime:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Int64");
                        return 0;
                    case TypeCode.String:
                        try
                        {
                            // Invariant integer parsing of the stored text; "9223372036854775808"
                            // overflows and gives 0.
                            return (long.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Int64 - {0}", issue));
                            return 0;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return 0;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Int64");
                            return 0;
                        }
                        try
                        {
                            // IConvertible conversions round floating objects to the nearest
                            // integer, with ties going to the even value, instead of truncating. A
                            // boxed 2.5 therefore gives 2 and 3.5 gives 4, while the Double branch
                            // above would truncate both.
                            return (convertible.ToInt64(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Int64 - {0}", issue));
                            return 0;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.Int64)
                {
                    m_simpleTypes.m_asInt64 = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // Keeps the low eight bits in an unchecked context.
                        m_simpleTypes.m_asByte = (byte)(value);
                        return;
                    case TypeCode.Int16:
                        m_simpleTypes.m_asInt16 = (short)(value);
                        return;
                    case TypeCode.Int32:
                        // Keeps the low 32 bits in an unchecked context, so 4294967297 stores 1.
                        m_simpleTypes.m_asInt32 = (int)(value);
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (value);
                        return;
                    case TypeCode.Single:
                        // A large long rounds when it is stored as float.
                        m_simpleTypes.m_asSingle = (value);
                        return;
                    case TypeCode.Double:
                        // Longs beyond 2^53 may round, so 9007199254740993 is stored as
                        // 9007199254740992.
                        m_simpleTypes.m_asDouble = (value);
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            m_simpleTypes.m_asDecimal = (value);
                        }
                        catch (OverflowException issue)
                        {
                            m_quality = 0;
                            m_simpleTypes.m_asDecimal = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // Any nonzero long becomes true.
                        m_simpleTypes.m_asBoolean = (value == 0 ? false : true);
                        return;
                    case TypeCode.DateTime:
                        m_quality = 0;
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return;
                    case TypeCode.String:
                        // Invariant digits with a leading minus for negatives.
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате float. 
        /// </summary>
        public float AsSingle
        {
            get
            {
                // Fast path for Single.
                if (m_type == TypeCode.Single)
                    return m_simpleTypes.m_asSingle;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return (m_simpleTypes.m_asByte);
                    case TypeCode.Int16:
                        return (m_simpleTypes.m_asInt16);
                    case TypeCode.Int32:
                        return (m_simpleTypes.m_asInt32);
                    case TypeCode.Int64:
                        // Int64 to float keeps only 24 bits of precision, so large values round.
                        return (m_simpleTypes.m_asInt64);
                    case TypeCode.Single:
                        return (m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        // A double beyond the float range becomes infinity, so 1e40 reads as
                        // positive infinity.
                        return (float)(m_simpleTypes.m_asDouble);
                    case TypeCode.Decimal:
                        float value;
                        try
                        {
                            // Rounds to the nearest float, so 0.1m reads as 0.1f.
                            value = (float)(m_simpleTypes.m_asDecimal);
                        }
                        catch (OverflowException issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                            value = 0;
                        }
                        return value;
                    case TypeCode.Boolean:
                        // True gives 1 and false gives 0.
                        return (m_simpleTypes.m_asBoolean ? 1 : 0);
                    case TypeCode.DateTime:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Single");
                        return 0;
                    case TypeCode.String:
                        try
                        {
                            // float.Parse with the invariant culture allows exponents and treats a
                            // comma as a group separator, so "1e3" gives 1000 and "1,5" gives 15,
                            // not 1.5.
                            return (float.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Single - {0}", issue));
                            return 0;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return 0;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Single");
                            return 0;
                        }
                        try
                        {
                            // A boxed string is parsed with the same invariant rules, and a boxed
                            // number is converted to float.
                            return (convertible.ToSingle(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Single - {0}", issue));
                            return 0;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.Single)
                {
                    m_simpleTypes.m_asSingle = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        m_simpleTypes.m_asByte = (byte)(value);
                        return;
                    case TypeCode.Int16:
                        m_simpleTypes.m_asInt16 = (short)(value);
                        return;
                    case TypeCode.Int32:
                        // Float to integer members truncate toward zero, so 3.7f stores 3.
                        m_simpleTypes.m_asInt32 = (int)(value);
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (long)(value);
                        return;
                    case TypeCode.Single:
                        m_simpleTypes.m_asSingle = (value);
                        return;
                    case TypeCode.Double:
                        // Widens to double exactly.
                        m_simpleTypes.m_asDouble = (value);
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            // Converting a float to decimal throws OverflowException for NaN,
                            // infinities and magnitudes beyond about 7.9e28. The catch then stores
                            // 0 and drops quality to 0.
                            m_simpleTypes.m_asDecimal = (decimal)(value);
                        }
                        catch (OverflowException issue)
                        {
                            m_quality = 0;
                            m_simpleTypes.m_asDecimal = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // Any nonzero value, NaN included, becomes true.
                        m_simpleTypes.m_asBoolean = !(value == 0);
                        return;
                    case TypeCode.DateTime:
                        m_quality = 0;
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return;
                    case TypeCode.String:
                        // Invariant text uses a dot, so 1.5f becomes "1.5".
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате double. 
        /// </summary>
        public double AsDouble
        {
            get
            {
                // Fast path for Double.
                if (m_type == TypeCode.Double)
                    return m_simpleTypes.m_asDouble;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return (m_simpleTypes.m_asByte);
                    case TypeCode.Int16:
                        return (m_simpleTypes.m_asInt16);
                    case TypeCode.Int32:
                        return (m_simpleTypes.m_asInt32);
                    case TypeCode.Int64:
                        // Int64 widens to double and may round above 2^53.
                        return (m_simpleTypes.m_asInt64);
                    case TypeCode.Single:
                        // A float widens exactly, so 0.1f reads as about 0.100000001, the value
                        // the float already holds.
                        return (m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        return (m_simpleTypes.m_asDouble);
                    case TypeCode.Decimal:
                        double value;
                        try
                        {
                            // Rounds to the nearest double.
                            value = (double)(m_simpleTypes.m_asDecimal);
                        }
                        catch (OverflowException issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                            value = 0;
                        }
                        return value;
                    case TypeCode.Boolean:
                        return (m_simpleTypes.m_asBoolean ? 1 : 0);
                    case TypeCode.DateTime:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Double");
                        return 0;
                    case TypeCode.String:
                        try
                        {
                            // double.Parse with the invariant culture: exponents work and a comma
                            // is read as a group separator, so "2,5" gives 25.
                            return (double.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Double - {0}", issue));
                            return 0;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return 0;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Double");
                            return 0;
                        }
                        try
                        {
                            // A boxed string is parsed invariantly; a boxed DateTime throws
                            // InvalidCastException and gives 0.
                            return (convertible.ToDouble(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Double - {0}", issue));
                            return 0;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.Double)
                {
                    m_simpleTypes.m_asDouble = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        m_simpleTypes.m_asByte = (byte)(value);
                        return;
                    case TypeCode.Int16:
                        m_simpleTypes.m_asInt16 = (short)(value);
                        return;
                    case TypeCode.Int32:
                        // Truncates toward zero, so -0.5 stores 0.
                        m_simpleTypes.m_asInt32 = (int)(value);
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (long)(value);
                        return;
                    case TypeCode.Single:
                        // Rounds to float; doubles beyond the float range become infinity.
                        m_simpleTypes.m_asSingle = (float)(value);
                        return;
                    case TypeCode.Double:
                        m_simpleTypes.m_asDouble = value;
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            // 1e30 exceeds the decimal range of about 7.9e28, so the catch stores
                            // 0 and quality drops to 0. NaN takes the same path.
                            m_simpleTypes.m_asDecimal = (decimal)(value);
                        }
                        catch (OverflowException issue)
                        {
                            m_quality = 0;
                            m_simpleTypes.m_asDecimal = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // NaN counts as nonzero and becomes true.
                        m_simpleTypes.m_asBoolean = !(value == 0);
                        return;
                    case TypeCode.DateTime:
                        m_quality = 0;
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return;
                    case TypeCode.String:
                        // Invariant text, so 0.25 becomes "0.25".
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате decimal. 
        /// </summary>
        public decimal AsDecimal
        {
            get
            {
                // Fast path for Decimal.
                if (m_type == TypeCode.Decimal)
                    return m_simpleTypes.m_asDecimal;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return (m_simpleTypes.m_asByte);
                    case TypeCode.Int16:
                        return (m_simpleTypes.m_asInt16);
                    case TypeCode.Int32:
                        return (m_simpleTypes.m_asInt32);
                    case TypeCode.Int64:
                        return (m_simpleTypes.m_asInt64);
                    case TypeCode.Single:
                        // The explicit conversion from float throws OverflowException for NaN,
                        // infinities and magnitudes above about 7.9e28. This getter does not catch
                        // it, so the exception reaches the caller.
                        return (decimal)(m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        // The same applies to doubles: 1e30 or NaN throws OverflowException out of
                        // this getter.
                        return (decimal)(m_simpleTypes.m_asDouble);
                    case TypeCode.Decimal:
                        decimal value;
                        try
                        {
                            value = (m_simpleTypes.m_asDecimal);
                        }
                        catch (OverflowException issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                            value = 0;
                        }
                        return value;
                    case TypeCode.Boolean:
                        // True gives 1 and false gives 0.
                        return (m_simpleTypes.m_asBoolean ? 1 : 0);
                    case TypeCode.DateTime:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Decimal");
                        return 0;
                    case TypeCode.String:
                        try
                        {
                            // decimal.Parse with the invariant culture uses number rules: a dot
                            // for decimals and commas as group separators, so "1,234.5" gives
                            // 1234.5. Exponents such as "1e3" fail and give 0.
                            return (decimal.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Decimal - {0}", issue));
                            return 0;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return 0;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Decimal");
                            return 0;
                        }
                        try
                        {
                            // A boxed string is parsed with the same number rules; a boxed double
                            // beyond the decimal range throws and gives 0.
                            return (convertible.ToDecimal(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Decimal - {0}", issue));
                            return 0;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.Decimal)
                {
                    m_simpleTypes.m_asDecimal = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // The explicit decimal conversions in the integer branches throw
                        // OverflowException when the value is out of range, as 300m is for a
                        // Byte-typed value. Within range they truncate toward zero, so 2.75m
                        // stores 2.
                        m_simpleTypes.m_asByte = (byte)(value);
                        return;
                    case TypeCode.Int16:
                        m_simpleTypes.m_asInt16 = (short)(value);
                        return;
                    case TypeCode.Int32:
                        m_simpleTypes.m_asInt32 = (int)(value);
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (long)(value);
                        return;
                    case TypeCode.Single:
                        // Rounds to the nearest float.
                        m_simpleTypes.m_asSingle = ((float)(value));
                        return;
                    case TypeCode.Double:
                        m_simpleTypes.m_asDouble = ((double)(value));
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            m_simpleTypes.m_asDecimal = (value);
                        }
                        catch (OverflowException issue)
                        {
                            m_quality = 0;
                            m_simpleTypes.m_asDecimal = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // Any nonzero decimal becomes true.
                        m_simpleTypes.m_asBoolean = (value == 0 ? false : true);
                        return;
                    case TypeCode.DateTime:
                        m_quality = 0;
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return;
                    case TypeCode.String:
                        // Invariant text keeps the scale, so 1.50m becomes "1.50".
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате bool. 
        /// </summary>
        /// <exception cref="System.OverflowException">Не генерится ни при каких условиях</exception>
        public bool AsBoolean
        {
            get
            {
                // Fast path for Boolean.
                if (m_type == TypeCode.Boolean)
                    return m_simpleTypes.m_asBoolean;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // A Byte is true above zero; the other numeric types are true when not
                        // equal to zero, so -1 and NaN read as true.
                        if (m_simpleTypes.m_asByte > 0) return true;
                        return false;
                    case TypeCode.Int16:
                        if (m_simpleTypes.m_asInt16 != 0) return true;
                        return false;
                    case TypeCode.Int32:
                        if (m_simpleTypes.m_asInt32 != 0) return true;
                        return false;
                    case TypeCode.Int64:
                        if (m_simpleTypes.m_asInt64 != 0) return true;
                        return false;
                    case TypeCode.Single:
                        if (m_simpleTypes.m_asSingle != 0) return true;
                        return false;
                    case TypeCode.Double:
                        if (m_simpleTypes.m_asDouble != 0) return true;
                        return false;
                    case TypeCode.Decimal:
                        if (m_simpleTypes.m_asDecimal != 0) return true;
                        return false;
                    case TypeCode.Boolean:
                        if (m_simpleTypes.m_asBoolean) return true;
                        return false;
                    case TypeCode.DateTime:
                        // Dates give false with a trace.
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Boolean");
                        return false;
                    case TypeCode.String:
                        try
                        {
                            // Goes through AsString, which returns m_asString for this type.
                            // bool.Parse accepts only "True" or "False" in any letter case and
                            // ignores surrounding whitespace, so "1" or "yes" give false with a
                            // trace.
                            return (bool.Parse(AsString));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в Boolean - {0}", issue));
                            return false;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return false;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в Boolean");
                            return false;
                        }
                        try
                        {
                            // A boxed number gives true when nonzero; a boxed string must spell
                            // true or false.
                            return (convertible.ToBoolean(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в Boolean - {0}", issue));
                            return false;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return false;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.Boolean)
                {
                    m_simpleTypes.m_asBoolean = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // True stores 1 and false stores 0 in the numeric member.
                        m_simpleTypes.m_asByte = (byte)(value ? 1 : 0);
                        return;
                    case TypeCode.Int16:
                        m_simpleTypes.m_asInt16 = (short)(value ? 1 : 0);
                        return;
                    case TypeCode.Int32:
                        m_simpleTypes.m_asInt32 = value ? 1 : 0;
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = (long)(value ? 1 : 0);
                        return;
                    case TypeCode.Single:
                        m_simpleTypes.m_asSingle = ((float)(value ? 1 : 0));
                        return;
                    case TypeCode.Double:
                        m_simpleTypes.m_asDouble = ((double)(value ? 1 : 0));
                        return;
                    case TypeCode.Decimal:
                        m_simpleTypes.m_asDecimal = ((decimal)(value ? 1 : 0));
                        return;
                    case TypeCode.DateTime:
                        // A date cannot come from a Boolean: the date resets to DateTime.MinValue
                        // and quality drops to 0 after the trace.
                        m_simpleTypes.m_asDateTime = DateTime.MinValue;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Boolean в DateTime");
                        m_quality = 0;
                        return;
                    case TypeCode.String:
                        // The text becomes "True" or "False".
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        // Stored as a boxed bool.
                        m_asObject = value;
                        return;
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате DateTime. 
        /// </summary>
        public DateTime AsDateTime
        {
            get
            {
                // Only DateTime, String and Object values yield a real date. Every numeric type
                // returns DateTime.MinValue with a trace, and Boolean returns it without one.
                if (m_type == TypeCode.DateTime)
                    return m_simpleTypes.m_asDateTime;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Byte в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.Int16:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Int16 в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.Int32:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Int32 в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.Int64:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Int64 в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.Single:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Single в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.Double:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Double в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.Decimal:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать Decimal в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.Boolean:
                        return DateTime.MinValue;
                    case TypeCode.DateTime:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в DateTime");
                        return DateTime.MinValue;
                    case TypeCode.String:
                        try
                        {
                            // DateTime.Parse with the invariant culture reads numeric dates month
                            // first. The parsed Kind is not normalized, and a failure gives
                            // DateTime.MinValue.
                            return (DateTime.Parse(m_asString, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования строки в DateTime - {0}", issue));
                            return DateTime.MinValue;
                        }
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return DateTime.MinValue;
                        IConvertible convertible = m_asObject as IConvertible;
                        if (convertible == null)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Невозможно преобразовать объект в DateTime");
                            return DateTime.MinValue;
                        }
                        try
                        {
                            // A boxed DateTime passes through and a boxed string is parsed
                            // invariantly. Boxed numbers throw InvalidCastException, which gives
                            // DateTime.MinValue.
                            return (convertible.ToDateTime(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в DateTime - {0}", issue));
                            return DateTime.MinValue;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));
                        return DateTime.MinValue;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.DateTime)
                {
                    m_simpleTypes.m_asDateTime = (value);
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // Every numeric and Boolean type rejects a date: its member is zeroed, a
                        // trace is written and quality drops to 0.
                        m_simpleTypes.m_asByte = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Byte");
                        m_quality = 0;
                        return;
                    case TypeCode.Int16:
                        m_simpleTypes.m_asInt16 = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Int16");
                        m_quality = 0;
                        return;
                    case TypeCode.Int32:
                        m_simpleTypes.m_asInt32 = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Int32");
                        m_quality = 0;
                        return;
                    case TypeCode.Int64:
                        m_simpleTypes.m_asInt64 = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Int64");
                        m_quality = 0;
                        return;
                    case TypeCode.Single:
                        m_simpleTypes.m_asSingle = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Single");
                        m_quality = 0;
                        return;
                    case TypeCode.Double:
                        m_simpleTypes.m_asDouble = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Double");
                        m_quality = 0;
                        return;
                    case TypeCode.Decimal:
                        m_simpleTypes.m_asDecimal = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Decimal");
                        m_quality = 0;
                        return;
                    case TypeCode.Boolean:
                        m_simpleTypes.m_asBoolean = false;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 "Невозможно преобразовать DateTime в Boolean");
                        m_quality = 0;
                        return;
                    case TypeCode.String:
                        // Invariant text puts the month first and uses a 24-hour time, the same
                        // form the AsString getter produces.
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        return;
                    case TypeCode.Object:
                        // Stored as a boxed DateTime with its Kind unchanged.
                        m_asObject = value;
                        return;
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение в текстовом представлении в американской локали (поэтому дата в формате MM/DD/YYYY).
        /// </summary>
        public string AsString
        {
            get
            {
                // Fast path that returns the stored reference, which may be null.
                if (m_type == TypeCode.String)
                    return m_asString;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        // Numbers use the invariant culture, with a dot as decimal separator and
                        // no group separators.
                        return m_simpleTypes.m_asByte.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Int16:
                        return m_simpleTypes.m_asInt16.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Int32:
                        return m_simpleTypes.m_asInt32.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Int64:
                        return m_simpleTypes.m_asInt64.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Single:
                        return m_simpleTypes.m_asSingle.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Double:
                        return m_simpleTypes.m_asDouble.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Decimal:
                        // Decimal text keeps the scale, so 2.50m gives "2.50".
                        return m_simpleTypes.m_asDecimal.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Boolean:
                        return m_simpleTypes.m_asBoolean.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.DateTime:
                        // The invariant general format shows a two-digit month first, then the
                        // day, a four-digit year and a 24-hour time. The Kind is not shown, so UTC
                        // and local dates look alike.
                        return m_simpleTypes.m_asDateTime.ToString(CultureInfo.InvariantCulture);
                    case TypeCode.Object:
                        // A null object gives an empty string without a trace.
                        if (m_asObject == null)
                            return string.Empty;
                        IConvertible convertible = m_asObject as IConvertible;
                        try
                        {
                            // Non-convertible objects use their own ToString, and convertible ones
                            // format invariantly; an exception from either gives an empty string.
                            if (convertible == null)
                                return (m_asObject.ToString());
                            return (convertible.ToString(CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в String - {0}", issue));
                            return string.Empty;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));
                        return string.Empty;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.String)
                {
                    m_asString = value;
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        try
                        {
                            // On a parse failure the old number stays, quality drops to 0 and the
                            // new timestamp remains. Setting "abc" on a Byte value of 5 leaves 5
                            // with quality 0.
                            m_simpleTypes.m_asByte = (byte.Parse(value, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Byte - {0}", issue));
                        }
                        return;
                    case TypeCode.Int16:
                        try
                        {
                            m_simpleTypes.m_asInt16 = (short.Parse(value, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Int16 - {0}", issue));
                        }
                        return;
                    case TypeCode.Int32:
                        try
                        {
                            m_simpleTypes.m_asInt32 = (int.Parse(value, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Int32 - {0}", issue));
                        }
                        return;
                    case TypeCode.Int64:
                        try
                        {
                            // Invariant integer parsing, so "1,000" fails and quality drops to 0.
                            m_simpleTypes.m_asInt64 = (long.Parse(value, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Int64 - {0}", issue));
                        }
                        return;
                    case TypeCode.Single:
                        try
                        {
                            // A comma is read as a group separator, so "1,5" stores 15.
                            m_simpleTypes.m_asSingle = (float.Parse(value, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Single - {0}", issue));
                        }
                        return;
                    case TypeCode.Double:
                        try
                        {
                            m_simpleTypes.m_asDouble = (double.Parse(value, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Double - {0}", issue));
                        }
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            // Number rules apply: "1,234.5" stores 1234.5, while exponents fail.
                            m_simpleTypes.m_asDecimal = (decimal.Parse(value, CultureInfo.InvariantCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // bool.TryParse writes false into the union even on failure. An invalid
                        // text such as "1" therefore leaves false stored, along with quality 0.
                        if (!bool.TryParse(value, out m_simpleTypes.m_asBoolean))
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Ошибка преобразования String в Boolean");
                        }
                        return;
                    case TypeCode.DateTime:
                        // On failure TryParse writes DateTime.MinValue, replacing the previous
                        // date. DateTimeStyles.None asks for no conversion to UTC, so the
                        // resulting Kind depends on the text.
                        if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out m_simpleTypes.m_asDateTime))
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Ошибка преобразования String в DateTime");
                        }
                        return;
                    case TypeCode.Object:
                        // The text itself is stored as the object, without parsing.
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение в текстовом представлении в текущей локали.
        /// </summary>
        public string AsStringCurrentLocale
        {
            get
            {
                // Same structure as AsString, but formatting follows CultureInfo.CurrentCulture,
                // which belongs to the calling thread.
                if (m_type == TypeCode.String)
                    return m_asString;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return m_simpleTypes.m_asByte.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Int16:
                        return m_simpleTypes.m_asInt16.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Int32:
                        return m_simpleTypes.m_asInt32.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Int64:
                        return m_simpleTypes.m_asInt64.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Single:
                        return m_simpleTypes.m_asSingle.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Double:
                        return m_simpleTypes.m_asDouble.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Decimal:
                        return m_simpleTypes.m_asDecimal.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Boolean:
                        // bool.ToString ignores the provider, so the text stays "True" or "False"
                        // in any culture.
                        return m_simpleTypes.m_asBoolean.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.DateTime:
                        // Dates whose Kind is not Local are taken as UTC by ToLocalTime and
                        // shifted into the machine's time zone before formatting. A date stored in
                        // UTC therefore displays as local time.
                        var dateTime = m_simpleTypes.m_asDateTime;
                        if (dateTime.Kind != DateTimeKind.Local)
                            dateTime = dateTime.ToLocalTime();
                        return dateTime.ToString(CultureInfo.CurrentCulture);
                    case TypeCode.Object:
                        if (m_asObject == null)
                            return string.Empty;
                        IConvertible convertible = m_asObject as IConvertible;
                        try
                        {
                            if (convertible == null)
                                return (m_asObject.ToString());
                            // Convertible objects format with the current culture; others fall
                            // back to their own ToString.
                            return (convertible.ToString(CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования объекта в String - {0}", issue));
                            return string.Empty;
                        }
                    default:
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));
                        return string.Empty;
                }
            }
            set
            {
                // Restamps the time and resets quality and aggregate first.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                m_quality = 0xC0;
                m_aggregate = 0;
                if (m_type == TypeCode.String)
                {
                    m_asString = value;
                    return;
                }
                switch (m_type)
                {
                    case TypeCode.Byte:
                        try
                        {
                            // Parsing follows the current culture. Under a culture with a comma as
                            // decimal separator, "1,5" gives 1.5 for a Double value, while the
                            // same text through AsString gives 15.
                            m_simpleTypes.m_asByte = (byte.Parse(value, CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Byte - {0}", issue));
                        }
                        return;
                    case TypeCode.Int16:
                        try
                        {
                            m_simpleTypes.m_asInt16 = (short.Parse(value, CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Int16 - {0}", issue));
                        }
                        return;
                    case TypeCode.Int32:
                        try
                        {
                            m_simpleTypes.m_asInt32 = (int.Parse(value, CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Int32 - {0}", issue));
                        }
                        return;
                    case TypeCode.Int64:
                        try
                        {
                            m_simpleTypes.m_asInt64 = (long.Parse(value, CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Int64 - {0}", issue));
                        }
                        return;
                    case TypeCode.Single:
                        try
                        {
                            m_simpleTypes.m_asSingle = (float.Parse(value, CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Single - {0}", issue));
                        }
                        return;
                    case TypeCode.Double:
                        try
                        {
                            m_simpleTypes.m_asDouble = (double.Parse(value, CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Double - {0}", issue));
                        }
                        return;
                    case TypeCode.Decimal:
                        try
                        {
                            m_simpleTypes.m_asDecimal = (decimal.Parse(value, CultureInfo.CurrentCulture));
                        }
                        catch (Exception issue)
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(
                                    TraceEventType.Information,
                                    0,
                                    StringUtilities.Format("Ошибка преобразования String в Decimal - {0}", issue));
                        }
                        return;
                    case TypeCode.Boolean:
                        // bool.TryParse does not depend on culture, and on failure it writes false
                        // into the union.
                        if (!bool.TryParse(value, out m_simpleTypes.m_asBoolean))
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Ошибка преобразования String в Boolean");
                        }
                        return;
                    case TypeCode.DateTime:
                        // AssumeLocal with AdjustToUniversal reads text without a zone as local
                        // time and stores it converted to UTC. The getter's ToLocalTime then shows
                        // the entered time again. On failure DateTime.MinValue is stored.
                        if (!DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal, out m_simpleTypes.m_asDateTime))
                        {
                            m_quality = 0;
                            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                                Log.System.TraceData(TraceEventType.Information, 0,
                                                     "Ошибка преобразования String в DateTime");
                        }
                        return;
                    case TypeCode.Object:
                        // The text is stored as the object, as in AsString.
                        m_asObject = value;
                        return;
                    default:
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт значение встроенного типа в формате object. 
        /// </summary>
        /// <exception cref="System.OverflowException">Не генерится ни при каких условиях</exception>
        public object AsObject
        {
            get
            {
                // Boxes the live member, so the caller gets a copy; no conversion is applied.
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return m_simpleTypes.m_asByte;
                    case TypeCode.Int16:
                        return m_simpleTypes.m_asInt16;
                    case TypeCode.Int32:
                        return m_simpleTypes.m_asInt32;
                    case TypeCode.Int64:
                        return m_simpleTypes.m_asInt64;
                    case TypeCode.Single:
                        return m_simpleTypes.m_asSingle;
                    case TypeCode.Double:
                        return m_simpleTypes.m_asDouble;
                    case TypeCode.Decimal:
                        return m_simpleTypes.m_asDecimal;
                    case TypeCode.Boolean:
                        return m_simpleTypes.m_asBoolean;
                    case TypeCode.DateTime:
                        return m_simpleTypes.m_asDateTime;
                    case TypeCode.String:
                        return m_asString;
                    case TypeCode.Object:
                        return m_asObject;
                    default:
                        // For Undefined, Guid and Expression this getter sets quality 0 on the
                        // instance it runs on and returns null. It is the only getter that changes
                        // state.
                        m_quality = 0;
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));
                        return null;
                }
            }
            set
            {
                // Delegates to SetValue, so the value converts into the current type, the time
                // becomes UtcNow, quality 0xC0 and aggregate 0. SetValue's change flag is dropped.
                SetValue(value);
            }
        }

        /// <summary>
        /// Получает значение встроенного типа в формате double. 
        /// </summary>
        /// <exception cref="System.OverflowException">Не генерится ни при каких условиях</exception>
        public double FastPeekAsDouble
        {
            get
            {
                // Reads numbers without parsing, IConvertible calls or traces. DateTime, String
                // and Object values give 0 even when the text holds a number, so "12.5" peeks as 0
                // where AsDouble gives 12.5.
                if (m_type == TypeCode.Double)
                    return m_simpleTypes.m_asDouble;
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return (m_simpleTypes.m_asByte);
                    case TypeCode.Int16:
                        return (m_simpleTypes.m_asInt16);
                    case TypeCode.Int32:
                        return (m_simpleTypes.m_asInt32);
                    case TypeCode.Int64:
                        return (m_simpleTypes.m_asInt64);
                    case TypeCode.Single:
                        return (m_simpleTypes.m_asSingle);
                    case TypeCode.Double:
                        return m_simpleTypes.m_asDouble;
                    case TypeCode.Decimal:
                        // Rounds to the nearest double.
                        return ((double)(m_simpleTypes.m_asDecimal));
                    case TypeCode.Boolean:
                        return ((m_simpleTypes.m_asBoolean ? 1 : 0));
                    case TypeCode.DateTime:
                        return 0;
                    case TypeCode.String:
                        return 0;
                    case TypeCode.Object:
                        return 0;
                    default:
                        // Only the undefined types reach a trace here.
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                        m_type));

                        return 0;
                }
            }
        }

        #region Функции, необходимые при проверке на равенство

        /// <summary>
        /// Выдает код хэширования значения
        /// </summary>
        /// <returns>Код хэширования</returns>
        public override int GetHashCode()
        {
            // The hash depends only on the live value, not on time, quality or aggregate. Values
            // that differ only in those fields share a hash, while == tells them apart.
            switch (m_type)
            {
                case TypeCode.Byte:
                    return (m_simpleTypes.m_asByte.GetHashCode());
                case TypeCode.Int16:
                    return (m_simpleTypes.m_asInt16.GetHashCode());
                case TypeCode.Int32:
                    return (m_simpleTypes.m_asInt32.GetHashCode());
                case TypeCode.Int64:
                    return (m_simpleTypes.m_asInt64.GetHashCode());
                case TypeCode.Single:
                    return (m_simpleTypes.m_asSingle.GetHashCode());
                case TypeCode.Double:
                    return (m_simpleTypes.m_asDouble.GetHashCode());
                case TypeCode.Decimal:
                    return (m_simpleTypes.m_asDecimal.GetHashCode());
                case TypeCode.Boolean:
                    return (m_simpleTypes.m_asBoolean.GetHashCode());
                case TypeCode.DateTime:
                    return (m_simpleTypes.m_asDateTime.GetHashCode());
                case TypeCode.String:
                    // A null string hashes to 0 instead of throwing.
                    return (m_asString != null ? m_asString.GetHashCode() : 0);
                case TypeCode.Object:
                    if (m_asObject != null) return m_asObject.GetHashCode();
                    return 0;
                default:
                    if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                        Log.System.TraceData(TraceEventType.Information, 0,
                                             StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                    m_type));

                    return 0;
            }
        }

        /// <summary>
        /// Оператор равно - сравнение с любой другой атрибутивной переменной.
        /// </summary>
        /// <param name="left">Сравниваемое значение</param>
        /// <param name="right">Значение, с которым сравнивают</param>
        /// <returns>Результат сравнения</returns>
        public static bool operator ==(AttributeValue left, AttributeValue right)
        {
            // Quality, aggregate and type must match before values are compared. The timestamp is
            // ignored, so two readings of 5 taken at different times are equal.
            if (left.m_quality != right.m_quality) return false;
            if (left.m_aggregate != right.m_aggregate) return false;
            if (left.m_type != right.m_type) return false;
            switch (left.m_type)
            {
                case TypeCode.Byte:
                    // The right side goes through its getter, which for the same type returns the
                    // stored member unchanged.
                    return (left.m_simpleTypes.m_asByte == right.AsByte);
                case TypeCode.Int16:
                    return (left.m_simpleTypes.m_asInt16 == right.AsInt16);
                case TypeCode.Int32:
                    return (left.m_simpleTypes.m_asInt32 == right.AsInt32);
                case TypeCode.Int64:
                    return (left.m_simpleTypes.m_asInt64 == right.AsInt64);
                case TypeCode.Single:
                    return (left.m_simpleTypes.m_asSingle == right.AsSingle);
                case TypeCode.Double:
                    // Plain IEEE comparison: NaN never equals NaN, so two NaN doubles compare
                    // unequal here, while AssignFrom treats them as unchanged.
                    return (left.m_simpleTypes.m_asDouble == right.AsDouble);
                case TypeCode.Decimal:
                    return (left.m_simpleTypes.m_asDecimal == right.AsDecimal);
                case TypeCode.Boolean:
                    return (left.m_simpleTypes.m_asBoolean == right.AsBoolean);
                case TypeCode.DateTime:
                    return (left.m_simpleTypes.m_asDateTime == right.AsDateTime);
                case TypeCode.String:
                    // Ordinal comparison, so two null strings are equal and "A" differs from "a".
                    return (string.Equals(left.m_asString, right.AsString));
                case TypeCode.Object:
                    // Two null objects are equal. Otherwise the left object's Equals decides, so a
                    // boxed 5 and a boxed 5L are unequal.
                    if (left.m_asObject == null && right.AsObject == null) return true;
                    if (left.m_asObject == null) return false;
                    if (right.AsObject == null) return false;
                    return (left.m_asObject.Equals(right.AsObject));
                default:
                    // Undefined, Guid and Expression values never compare equal, even to
                    // themselves.
                    return false;
            }
        }

        /// <summary>
        /// Возвращет тип значения, хранящегося в AttributeValue
        /// </summary>
        /// <param name="type">Тип значения в формате TypeCode</param>
        /// <returns>Тип значения в формате .NET</returns>
        public static Type GetValueTypeAsType(TypeCode type)
        {
            // Returns null for Undefined, Guid and Expression, which have no .NET storage type.
            switch (type)
            {
                case TypeCode.Byte:
                    return typeof(byte);
                case TypeCode.Int16:
                    return typeof(short);
                case TypeCode.Int32:
                    return typeof(int);
                case TypeCode.Int64:
                    return typeof(long);
                case TypeCode.Single:
                    return typeof(float);
                case TypeCode.Double:
                    return typeof(double);
                case TypeCode.Decimal:
                    return typeof(decimal);
                case TypeCode.Boolean:
                    return typeof(bool);
                case TypeCode.DateTime:
                    return typeof(DateTime);
                case TypeCode.String:
                    return typeof(string);
                case TypeCode.Object:
                    return typeof(object);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Возвращет код типа по .Net-типу
        /// </summary>
        /// <param name="type">Тип</param>
        /// <returns>Код типа</returns>
        public static TypeCode GetValueTypeAsTypeCode(Type type)
        {
            // Exact type comparison: subclasses, nullable forms such as int? and all other types
            // map to Object. A null type also yields Object, and this method never returns
            // Undefined, Guid or Expression.
            if (type == typeof(bool))
                return TypeCode.Boolean;
            if (type == typeof(byte))
                return TypeCode.Byte;
            if (type == typeof(short))
                return TypeCode.Int16;
            if (type == typeof(int))
                return TypeCode.Int32;
            if (type == typeof(long))
                return TypeCode.Int64;
            if (type == typeof(float))
                return TypeCode.Single;
            if (type == typeof(double))
                return TypeCode.Double;
            if (type == typeof(decimal))
                return TypeCode.Decimal;
            if (type == typeof(DateTime))
                return TypeCode.DateTime;
            if (type == typeof(string))
                return TypeCode.String;
            return TypeCode.Object;
        }

        /// <summary>
        /// Возвращет наименование метода для приведения атрибута к типу
        /// </summary>
        /// <param name="typeCode">Тип</param>
        /// <returns>Наименование метода для приведения атрибута к типу</returns>
        public static string GetAttributeValueCastFromTypeCode(string typeCode)
        {
            // Maps a type name to the matching As property name by ordinal, case-sensitive
            // comparison. "Int32" gives "AsInt32", while "int32" or "Int" fall back to "AsObject".
            // The argument must not be null, since Equals is called on it.
            if (typeCode.Equals("Byte")) return "AsByte";
            if (typeCode.Equals("Int16")) return "AsInt16";
            if (typeCode.Equals("Int32")) return "AsInt32";
            if (typeCode.Equals("Int64")) return "AsInt64";
            if (typeCode.Equals("Single")) return "AsSingle";
            if (typeCode.Equals("Double")) return "AsDouble";
            if (typeCode.Equals("Decimal")) return "AsDecimal";
            if (typeCode.Equals("Boolean")) return "AsBoolean";
            if (typeCode.Equals("DateTime")) return "AsDateTime";
            if (typeCode.Equals("String")) return "AsString";
            if (typeCode.Equals("Object")) return "AsObject";
            return "AsObject";
        }

        /// <summary>
        /// Возвращает значение для записи в поле типизированного атрибута указанного типа
        /// </summary>
        /// <param name="convertToType">Заданный тип атрибута</param>
        /// <returns>Значение атрибута</returns>
        public object GetValue(Type convertToType)
        {
            // Picks the getter matching the requested type, so that getter's conversion rules and
            // traces apply; a String value "42" asked for typeof(int) returns a boxed 42. Any
            // unmatched type, such as Guid, gets AsObject, which is the stored value boxed without
            // conversion.
            if (convertToType == typeof(bool))
                return this.AsBoolean;
            if (convertToType == typeof(byte))
                return this.AsByte;
            if (convertToType == typeof(short))
                return this.AsInt16;
            if (convertToType == typeof(int))
                return this.AsInt32;
            if (convertToType == typeof(long))
                return this.AsInt64;
            if (convertToType == typeof(float))
                return this.AsSingle;
            if (convertToType == typeof(double))
                return this.AsDouble;
            if (convertToType == typeof(decimal))
                return this.AsDecimal;
            if (convertToType == typeof(DateTime))
                return this.AsDateTime;
            if (convertToType == typeof(string))
                return this.AsString;
            return this.AsObject;
        }

        /// <summary>
        /// Присваивает переменной значение value. 
        /// </summary>
        /// <param name="value">Присваиваемое значение. Может быть любого типа, так как он приводится внутренним механизмом к заданному атрибуту</param>
        /// <param name="lastChangingTime">Время обновления</param>
        /// <param name="quality">Качество</param>
        /// <param name="processingType">Признак агрегации</param>
        /// <returns>Изменилось ли что-то</returns>
        public bool SetValue(object value, long lastChangingTime, int quality, int processingType)
        {
            // Computes a change flag from time and quality before overwriting them. The aggregate
            // is stored but does not count as a change.
            bool anyChanged = false;
            if (m_lastChangingTime != lastChangingTime) anyChanged = true;
            if (m_quality != quality) anyChanged = true;
            // Time, quality and aggregate come from the arguments before the value is examined. A
            // rejected value therefore still leaves the new metadata, and the failures below then
            // lower quality to 0.
            m_lastChangingTime = lastChangingTime;
            m_quality = quality;
            m_aggregate = processingType;

            // Отдельная обработка объекта
            if (m_type == TypeCode.Object)
            {
                // Object values take the argument without conversion. A switch between null and
                // non-null, or a non-null object whose Equals reports a difference, replaces it
                // and returns true. Replacing a boxed 5 with a boxed 5L returns true because
                // Int32.Equals rejects a long.
                if (value == null && m_asObject != null)
                {
                    m_asObject = value;
                    return true;
                }
                else if (m_asObject == null && value != null)
                {
                    m_asObject = value;
                    return true;
                }
                else if (m_asObject == null && value == null)
                    return anyChanged;
                else if (m_asObject.Equals(value) == false)
                {
                    m_asObject = value;
                    return true;
                }
                else
                    return anyChanged;
            }

            // Если новое значение пустое, то выходим
            if (value == null) return anyChanged;

            // Если новое значение имеет тип объекта, знающего о преобразованиях?
            IConvertible convertible = value as IConvertible;

            // Объект без IConvertible преобразовать нельзя
            bool isEqual;
            // Non-convertible input, such as an array, keeps the stored value and lowers quality
            // to 0. The result then reflects only the time and quality comparison.
            if (convertible == null)
            {
                m_quality = 0;
                if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                    Log.System.TraceData(TraceEventType.Information, 0,
                                         "Невозможно преобразовать объект, он не поддерживает IConvertible");
                return anyChanged;
            }
            // Пытаемся привести к нужному типу
            switch (m_type)
            {
                // Each branch converts invariantly through IConvertible and stores only when the
                // result differs, then returns true; otherwise it returns the time and quality
                // flag. isEqual carries that result, so true means something changed. With 10
                // stored, the input "10" and unchanged time and quality, ToByte gives 10, nothing
                // is stored and the result is false.
                case TypeCode.Byte:
                    try
                    {
                        byte newValue = convertible.ToByte(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asByte != newValue)
                        {
                            m_simpleTypes.m_asByte = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Byte - {0}",
                                                                        issue));
                        // A failed conversion, such as the string "abc" or an Int32 of 300, keeps
                        // the old value and drops quality to 0.
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.Int16:
                    try
                    {
                        short newValue = convertible.ToInt16(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asInt16 != newValue)
                        {
                            m_simpleTypes.m_asInt16 = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Int16 - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }

                    break;
                case TypeCode.Int32:
                    try
                    {
                        // Floating input is rounded to the nearest integer by IConvertible, so 2.5
                        // stores 2 and 2.6 stores 3.
                        int newValue = convertible.ToInt32(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asInt32 != newValue)
                        {
                            m_simpleTypes.m_asInt32 = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Int32 - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.Int64:
                    try
                    {
                        long newValue = convertible.ToInt64(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asInt64 != newValue)
                        {
                            m_simpleTypes.m_asInt64 = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Int64 - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.Single:
                    try
                    {
                        // The comparison uses !=, so a NaN input always counts as a change and is
                        // stored.
                        float newValue = convertible.ToSingle(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asSingle != newValue)
                        {
                            m_simpleTypes.m_asSingle = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Single - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.Double:
                    try
                    {
                        // A string input is parsed with invariant rules, so "1,5" stores 15.
                        double newValue = convertible.ToDouble(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asDouble != newValue)
                        {
                            m_simpleTypes.m_asDouble = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Double - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.Decimal:
                    try
                    {
                        // Decimal input keeps its scale, and 1.0m against a stored 1.00m compares
                        // equal, so nothing is stored.
                        decimal newValue = convertible.ToDecimal(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asDecimal != newValue)
                        {
                            m_simpleTypes.m_asDecimal = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Decimal - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.Boolean:
                    try
                    {
                        // IConvertible.ToBoolean maps numbers to true when nonzero and parses
                        // strings as "True" or "False"; "yes" throws and lowers quality.
                        bool newValue = convertible.ToBoolean(CultureInfo.InvariantCulture);
                        if (m_simpleTypes.m_asBoolean != newValue)
                        {
                            m_simpleTypes.m_asBoolean = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в Boolean - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.DateTime:
                    try
                    {
                        // Local dates are converted to UTC before the comparison, so the same
                        // instant given as local and as UTC counts as unchanged. Unspecified dates
                        // are stored as given.
                        DateTime newValue = GetUtcTime(convertible.ToDateTime(CultureInfo.InvariantCulture));
                        if (m_simpleTypes.m_asDateTime != newValue)
                        {
                            m_simpleTypes.m_asDateTime = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в DateTime - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                case TypeCode.String:
                    try
                    {
                        // Any IConvertible becomes invariant text, so 1.5 becomes "1.5", which is
                        // compared ordinally with the stored string.
                        string newValue = convertible.ToString(CultureInfo.InvariantCulture);
                        if (!m_asString.Equals(newValue))
                        {
                            m_asString = newValue;
                            isEqual = true;
                        }
                        else isEqual = anyChanged;
                    }
                    catch (Exception issue)
                    {
                        if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                            Log.System.TraceData(TraceEventType.Information, 0,
                                                 StringUtilities.Format("Ошибка преобразования объекта в String - {0}",
                                                                        issue));
                        m_quality = 0;
                        isEqual = anyChanged;
                    }
                    break;
                // Undefined, Guid and Expression accept nothing: quality drops to 0 and only the
                // metadata flag is returned.
                default:
                    if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                        Log.System.TraceData(TraceEventType.Information, 0,
                                             StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                    m_type));
                    m_quality = 0;
                    return anyChanged;
            }
            return isEqual;
        }

        /// <summary>
        /// Присваивает переменной другое переменное полностью.
        /// Незначительно быстрее, чем стандартная операция присвоения. В дополнение к полному копированию атрибутивной переменной
        /// вычисляет, изменилось ли значение
        /// </summary>
        /// <param name="value">Присваиваемая атрибутивная переменная</param>
        /// <param name="isUseCurrentTime">Использовать ли время в присваиваемом значении, false или заменять текущим временем, true</param>
        /// <returns>Изменилось ли значение</returns>
        public bool AssignFrom(AttributeValue value, bool isUseCurrentTime)
        {
            // isEqual collects whether time, quality or aggregate differ, and each value branch
            // returns it when the value itself is unchanged.
            bool isEqual = false;
            // Корректируем время, если нужно
            if (isUseCurrentTime)
            {
                // Stamping the current time always counts as a change, so with isUseCurrentTime
                // true the method returns true on every path.
                m_lastChangingTime = DateTime.UtcNow.Ticks;
                isEqual = true;
            }
            else
            {
                // Otherwise the source's time is copied, and a differing time counts as a change.
                if (m_lastChangingTime != value.m_lastChangingTime)
                    isEqual = true;
                m_lastChangingTime = value.m_lastChangingTime;
            }
            // Корректируем качество, если нужно
            if (m_quality != value.m_quality)
                isEqual = true;
            // Unlike SetValue, a differing aggregate also counts as a change here.
            if (m_aggregate != value.m_aggregate)
                isEqual = true;
            m_quality = value.m_quality;
            m_aggregate = value.m_aggregate;
            // Branches on this instance's type, not the source's. The source is read through its
            // getter for that type, so an Int32 target given a Double source of 3.7 stores 3, and
            // the target's type never changes.
            switch (m_type)
            {
                case TypeCode.Byte:
                    {
                        var v = value.AsByte;
                        if (m_simpleTypes.m_asByte != v)
                        {
                            m_simpleTypes.m_asByte = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Int16:
                    {
                        var v = value.AsInt16;
                        if (m_simpleTypes.m_asInt16 != v)
                        {
                            m_simpleTypes.m_asInt16 = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Int32:
                    {
                        var v = value.AsInt32;
                        if (m_simpleTypes.m_asInt32 != v)
                        {
                            m_simpleTypes.m_asInt32 = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Int64:
                    {
                        var v = value.AsInt64;
                        if (m_simpleTypes.m_asInt64 != v)
                        {
                            m_simpleTypes.m_asInt64 = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Single:
                    {
                        var v = value.AsSingle;
                        // Two NaN values count as unchanged, unlike with ==. Without this check
                        // every NaN update would report a change, because NaN != NaN is true.
                        if (float.IsNaN(m_simpleTypes.m_asSingle) && float.IsNaN(v))
                            return isEqual;
                        // Equal infinities are treated as unchanged in the same way.
                        if (float.IsInfinity(m_simpleTypes.m_asSingle) && m_simpleTypes.m_asSingle == v)
                            return isEqual;
                        if (m_simpleTypes.m_asSingle != v)
                        {
                            m_simpleTypes.m_asSingle = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Double:
                    {
                        var v = value.AsDouble;
                        if (double.IsNaN(m_simpleTypes.m_asDouble) && double.IsNaN(v))
                            return isEqual;
                        if (double.IsInfinity(m_simpleTypes.m_asDouble) && m_simpleTypes.m_asDouble == v)
                            return isEqual;
                        if (m_simpleTypes.m_asDouble != v)
                        {
                            m_simpleTypes.m_asDouble = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Decimal:
                    {
                        var v = value.AsDecimal;
                        if (m_simpleTypes.m_asDecimal != v)
                        {
                            m_simpleTypes.m_asDecimal = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Boolean:
                    {
                        var v = value.AsBoolean;
                        if (m_simpleTypes.m_asBoolean != v)
                        {
                            m_simpleTypes.m_asBoolean = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.DateTime:
                    {
                        var v = value.AsDateTime;
                        // The source date is taken with its Kind as stored; no conversion to UTC
                        // happens here.
                        if (m_simpleTypes.m_asDateTime != v)
                        {
                            m_simpleTypes.m_asDateTime = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.String:
                    {
                        var v = value.AsString;
                        // Ordinal comparison; null and empty strings differ.
                        if (!string.Equals(m_asString, v))
                        {
                            m_asString = v;
                            return true;
                        }
                        return isEqual;
                    }
                case TypeCode.Object:
                    {
                        var v = value.AsObject;
                        // object.Equals handles nulls on both sides and otherwise calls the source
                        // object's Equals. The reference is shared, not cloned.
                        if (!object.Equals(v, m_asObject))
                        {
                            m_asObject = v;
                            return true;
                        }
                        return isEqual;
                    }
                default:
                    if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
                        Log.System.TraceData(TraceEventType.Information, 0,
                                             StringUtilities.Format("Ошибка преобразования - неверный тип: {0}",
                                                                    m_type));
                    // Undefined, Guid and Expression only get quality 0; the flag from time and
                    // quality is returned.
                    m_quality = 0;
                    return isEqual;
            }
        }
        #endregion

        #region Функции ввода-вывода

        /// <summary>
        /// Записывает значение атрибута в бинарный поток. Не записывает информацию о типе атрибута, а только
        /// само значение.
        /// </summary>
        /// <param name="writer">Поток, в который идёт запись</param>
        public void WriteData(BinaryWriter writer)
        {
            Constraints.CheckNotNull(writer, "writer");
            // Writes only the live value in BinaryWriter's little-endian layout, with no type tag;
            // time, quality and aggregate are not stored. Undefined, Guid and Expression write
            // nothing.
            switch (m_type)
            {
                case TypeCode.Byte:
                    writer.Write(m_simpleTypes.m_asByte);
                    break;
                case TypeCode.Int16:
                    writer.Write(m_simpleTypes.m_asInt16);
                    break;
                case TypeCode.Int32:
                    writer.Write(m_simpleTypes.m_asInt32);
                    break;
                case TypeCode.Int64:
                    writer.Write(m_simpleTypes.m_asInt64);
                    break;
                case TypeCode.Single:
                    writer.Write(m_simpleTypes.m_asSingle);
                    break;
                case TypeCode.Double:
                    writer.Write(m_simpleTypes.m_asDouble);
                    break;
                case TypeCode.Decimal:
                    // A decimal takes 16 bytes, a double or long 8, an int 4, a short 2 and a byte
                    // or bool 1.
                    writer.Write(m_simpleTypes.m_asDecimal);
                    break;
                case TypeCode.Boolean:
                    writer.Write(m_simpleTypes.m_asBoolean);
                    break;
                case TypeCode.DateTime:
                    long dateTicks;
                    try
                    {
                        // The date is stored as raw ticks. Its Kind is not written, so ReadData
                        // returns an Unspecified date.
                        dateTicks = m_simpleTypes.m_asDateTime.Ticks;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        dateTicks = 0;
                    }
                    writer.Write(dateTicks);
                    break;
                case TypeCode.String:
                    // BinaryWriter prefixes the string with its encoded byte length.
                    writer.Write(m_asString);
                    break;
                case TypeCode.Object:
                    writer.Write(m_asObject != null);  // Записываем, null или нет
                    if (m_asObject != null)  // не null, записываем объект
                    {
                        // BinaryFormatter writes the object straight onto the base stream after
                        // the flag. ReadData reads it back the same way, so both sides must be
                        // positioned exactly after the flag.
                        var serializer = new BinaryFormatter();
                        serializer.Serialize(writer.BaseStream, m_asObject);
                    }
                    break;
            }
        }

        /// <summary>
        /// Читает значение атрибута из бинарного потока. Не читает информацию о типе атрибута, только само значение.
        /// Для корректного чтения данных сначала необходимо создать атрибут заданного типа.
        /// </summary>
        /// <param name="reader">Поток</param>
        public void ReadData(BinaryReader reader)
        {
            Constraints.CheckNotNull(reader, "reader");
            // Must mirror WriteData: the value's type decides how many bytes are read, 4 for Int32
            // and 16 for Decimal. Reading with a different type misaligns the rest of the stream.
            // Time, quality and aggregate keep their current values.
            switch (m_type)
            {
                case TypeCode.Byte:
                    m_simpleTypes.m_asByte = reader.ReadByte();
                    break;
                case TypeCode.Int16:
                    m_simpleTypes.m_asInt16 = reader.ReadInt16();
                    break;
                case TypeCode.Int32:
                    m_simpleTypes.m_asInt32 = reader.ReadInt32();
                    break;
                case TypeCode.Int64:
                    m_simpleTypes.m_asInt64 = reader.ReadInt64();
                    break;
                case TypeCode.Single:
                    m_simpleTypes.m_asSingle = reader.ReadSingle();
                    break;
                case TypeCode.Double:
                    m_simpleTypes.m_asDouble = reader.ReadDouble();
                    break;
                case TypeCode.Decimal:
                    m_simpleTypes.m_asDecimal = reader.ReadDecimal();
                    break;
                case TypeCode.Boolean:
                    m_simpleTypes.m_asBoolean = reader.ReadBoolean();
                    break;
                case TypeCode.DateTime:
                    // Rebuilt from ticks with DateTimeKind.Unspecified, whatever Kind was written.
                    m_simpleTypes.m_asDateTime = new DateTime(reader.ReadInt64());
                    break;
                case TypeCode.String:
                    m_asString = reader.ReadString();
                    break;
                case TypeCode.Object:
                    bool isObject = reader.ReadBoolean();  // Записывался ли в поток объект?
                    // When the flag is false nothing more is read, and m_asObject keeps the value
                    // it had.
                    if (isObject)
                    {
                        var deserializer = new BinaryFormatter();
                        m_asObject = deserializer.Deserialize(reader.BaseStream);
                    }
                    break;
            }
        }
        #endregion

        #region Новые свойства

        /// <summary>
        /// Получает тип значения, хранимого в этом AttributeValue
        /// </summary>
        public TypeCode ValueType
        {
            // The type is fixed at construction or by Deserialize; no setter is exposed.
            get { return m_type; }
        }

        /// <summary>
        /// Получает или задаёт время последнего обновления
        /// </summary>
        public long LastChangingTime
        {
            get { return m_lastChangingTime; }
            // Taken as ticks without checks; LastChangingDateTime labels whatever is stored as
            // UTC.
            set { m_lastChangingTime = value; }
        }

        /// <summary>
        /// Получает или задаёт качество значения: 0 - ошибка, 192 - хорошее
        /// </summary>
        public int Quality
        {
            get { return m_quality; }
            // Set directly; nothing limits it to the 0 and 0xC0 values used elsewhere.
            set { m_quality = value; }
        }

        /// <summary>
        /// Секция агрегации
        /// </summary>
        public int Aggregate
        {
            get { return m_aggregate; }
            // Set directly; setters and constructors reset it to 0.
            set { m_aggregate = value; }
        }
        #endregion

        #region Новые функции

        /// <summary>
        /// Получает время последнего обновления в формате DateTime. 
        /// Рекомендуется использовать это свойство, если нужно получить DateTime.
        /// </summary>
        public DateTime LastChangingDateTime
        {
            // Tags the stored ticks as UTC; ticks outside DateTime's range make the constructor
            // throw ArgumentOutOfRangeException.
            get { return new DateTime(LastChangingTime, DateTimeKind.Utc); }
        }

        /// <summary>
        /// Равно ли значение дефолтному для данного типа и является ли дефолтным объектом
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // Compares the live member with its type's default. Strings count as default when
                // null or empty and objects when null; Undefined, Guid and Expression throw
                // ArgumentOutOfRangeException. A new AttributeValue(TypeCode.Int32) is default,
                // and so is -0.0, since it equals 0.
                switch (m_type)
                {
                    case TypeCode.Byte:
                        return m_simpleTypes.m_asByte == default(byte);
                    case TypeCode.Int16:
                        return m_simpleTypes.m_asInt16 == default(short);
                    case TypeCode.Int32:
                        return m_simpleTypes.m_asInt32 == default(int);
                    case TypeCode.Int64:
                        return m_simpleTypes.m_asInt64 == default(long);
                    case TypeCode.Single:
                        return m_simpleTypes.m_asSingle == default(float);
                    case TypeCode.Double:
                        return m_simpleTypes.m_asDouble == default(double);
                    case TypeCode.Decimal:
                        return m_simpleTypes.m_asDecimal == default(decimal);
                    case TypeCode.Boolean:
                        return m_simpleTypes.m_asBoolean == default(bool);
                    case TypeCode.DateTime:
                        return m_simpleTypes.m_asDateTime == default(DateTime);
                    case TypeCode.String:
                        return string.IsNullOrEmpty(m_asString);
                    case TypeCode.Object:
                        return m_asObject == null;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        #endregion

        #region Сериализация

        /// <summary>
        /// Делает сериализацию
        /// </summary>
        /// <param name="info">Данные</param>
        /// <param name="context">Контекст</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            // Entry names must match those read by the private serialization constructor; the
            // union goes through its own GetObjectData as a nested entry.
            info.AddValue("m_type", m_type);
            info.AddValue("m_lastChangingTime", m_lastChangingTime);
            info.AddValue("m_quality", m_quality);
            info.AddValue("m_aggregate", m_aggregate);
            info.AddValue("m_simpleTypes", m_simpleTypes);
            info.AddValue("m_asString", m_asString);
            // The object is handed to the formatter, so it must itself be serializable for the
            // whole value to serialize.
            info.AddValue("m_asObject", m_asObject);
        }

        /// <summary>
        /// Пользовательская сериализация
        /// </summary>
        /// <param name="serializer">Сериализатор</param>
        public void Serialize(ICustomSerializer serializer)
        {
            // Layout version 1 is followed by the type, time, quality and aggregate, then the
            // union's own versioned block. A presence flag and payload follow for the string and
            // again for the object, and Deserialize reads them in this order.
            serializer.Write(1);
            serializer.Write((int)m_type);
            serializer.Write(m_lastChangingTime);
            serializer.Write(m_quality);
            serializer.Write(m_aggregate);
            m_simpleTypes.Serialize(serializer);
            // The flags let a null string or object come back as null rather than empty.
            serializer.Write(m_asString != null);
            if (m_asString != null)
                serializer.Write(m_asString);
            serializer.Write(m_asObject != null);
            if (m_asObject != null)
                CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_asObject);
        }

        /// <summary>
        /// Пользовательская десериализация
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            // Any version other than 1 throws NotImplementedException before anything else is
            // read.
            int version = deserializer.ReadInt32();
            if (version == 1)
            {
                // Unlike the property setters, this overwrites m_type, so the value adopts the
                // type that was written.
                m_type = (TypeCode)deserializer.ReadInt32();
                m_lastChangingTime = deserializer.ReadInt64();
                m_quality = deserializer.ReadInt32();
                m_aggregate = deserializer.ReadInt32();
                m_simpleTypes.Deserialize(deserializer);
                // Reading the flag first selects between a stored string and null.
                m_asString = deserializer.ReadBoolean() ? deserializer.ReadString() : null;
                m_asObject = deserializer.ReadBoolean() ? CustomSerializerHelper.ReadWithBinaryFormatter(deserializer) : null;
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Сравнивает с другим объектом
        /// </summary>
        /// <param name="obj">Объект для сравнения</param>
        /// <returns>Равны ли значения</returns>
        public override bool Equals(object obj)
        {
            // Only a boxed AttributeValue can be equal; any other object, even a plain boxed 5,
            // gives false. For an AttributeValue, == decides and ignores time.
            return obj is AttributeValue && (this == (AttributeValue)obj);
        }

        /// <summary>
        /// Сравнивает с другой атрибутивной переменной
        /// </summary>
        /// <param name="value">Значение для сравнения</param>
        /// <returns>Равны ли значения</returns>
        public bool Equals(AttributeValue value)
        {
            // Same rules as ==: type, quality, aggregate and value must match.
            return this == value;
        }

        /// <summary>
        /// Оператор не равно - сравнение с любой другой атрибутивной переменной.
        /// </summary>
        /// <param name="left">Сравниваемое значение</param>
        /// <param name="right">Значение, с которым сравнивают</param>
        /// <returns>Результат сравнения</returns>
        public static bool operator !=(AttributeValue left, AttributeValue right)
        {
            // Exactly the negation of ==, so two NaN doubles are also unequal here.
            return (!(left == right));
        }

        /// <summary>
        /// Проверка совместимости типов
        /// </summary>
        /// <param name="fromType">Тип, который проверяется, можно ли из него преобразовать к новому типу</param>
        /// <param name="toType">Тип, проверка может ли значение этого типа быть преобразовано к fromType</param>
        /// <returns>Можно ли преоборзовать</returns>
        public static bool IsConvertible(TypeCode fromType, TypeCode toType)
        {
            // Дата может превращаться в строку
            if (fromType == TypeCode.DateTime && toType == TypeCode.String)
                return true;
            // Строка может превращаться в дату
            if (toType == TypeCode.DateTime && fromType == TypeCode.String)
                return true;
            // Дата может превращаться в дату
            if (toType == TypeCode.DateTime && fromType == TypeCode.DateTime)
                return true;
            // Дата не может превращаться в другие типы
            if (toType == TypeCode.DateTime || fromType == TypeCode.DateTime) 
                return false;
            // Остальные типы могут превращаться друг в друга
            return true;
        }

        /// <summary>
        /// Присваивает переменной значение value. 
        /// </summary>
        /// <param name="value">Присваиваемое значение. Может быть любого типа, так как он приводится внутренним механизмом к заданному атрибуту</param>
        /// <returns>Изменилось ли значение переменной</returns>
        public bool SetValue(object value)
        {
            // Stamps the current UTC time, so the result is true whenever those ticks differ from
            // the stored ones, even if the value itself is unchanged. Quality returns to 0xC0 and
            // aggregate to 0.
            return SetValue(value, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// Присваивает переменной значение value. 
        /// </summary>
        /// <param name="value">Присваиваемое значение. Может быть любого типа, так как он приводится внутренним механизмом к заданному атрибуту</param>
        /// <param name="lastChangingTime">Время обновления</param>
        /// <returns>Изменилось ли значение переменной</returns>
        public bool SetValue(object value, long lastChangingTime)
        {
            // Quality defaults to 0xC0, so a value whose quality was 0 counts as changed through
            // this call alone.
            return SetValue(value, lastChangingTime, 0xC0);
        }

        /// <summary>
        /// Присваивает переменной значение value. 
        /// </summary>
        /// <param name="value">Присваиваемое значение. Может быть любого типа, так как он приводится внутренним механизмом к заданному атрибуту</param>
        /// <param name="lastChangingTime">Время обновления</param>
        /// <param name="quality">Качество</param>
        /// <returns>Изменилось ли значение с учётом времени и качества, то есть что-то изменилось</returns>
        public bool SetValue(object value, long lastChangingTime, int quality)
        {
            // The aggregate is always forced to 0 on this path.
            return SetValue(value, lastChangingTime, quality, 0);
        }

        /// <summary>
        /// Присваивает переменной другое переменное полностью.
        /// Незначительно быстрее, чем стандартная операция присвоения.
        /// Использует время последнего обновления из присваиваемого значения
        /// </summary>
        /// <param name="value">Присваиваемая атрибутивная переменная</param>
        /// <returns>Изменилось ли значение</returns>
        public bool AssignFrom(AttributeValue value)
        {
            // Keeps the source's timestamp rather than stamping the current time.
            return AssignFrom(value, false);
        }

        /// <summary>
        /// Клонирует значение. Нужно для формирования копии состояния, а не ссылки.
        /// При динамическом формировании кодом связей функциональных блоков применяется эта функция
        /// </summary>
        /// <returns>Скопированное значение</returns>
        public object Clone()
        {
            // MemberwiseClone copies the struct's fields into a new boxed copy. Strings are
            // shared, since they are immutable.
            AttributeValue newValue = (AttributeValue)this.MemberwiseClone();
            if (newValue.m_type == TypeCode.Object)
            {
                // An ICloneable object is replaced by its own clone so the copy does not alias it;
                // other objects stay shared.
                var clone = newValue.m_asObject as ICloneable;
                if (clone != null)
                    newValue.m_asObject = clone.Clone();
            }

            return newValue;
        }

        /// <summary>
        /// Normalizes a date for storage and timestamps.
        /// </summary>
        private static DateTime GetUtcTime(DateTime value)
        {
            // Only Local dates are converted; Utc and Unspecified dates pass unchanged, so an
            // Unspecified time is taken as already UTC.
            if (value.Kind == DateTimeKind.Local)
                return value.ToUniversalTime();
            else
                return value;
        }

        #endregion

        #region Для тестового фреймворка
        /// <summary>
        /// Время последнего обновления в формате DateTime
        /// </summary>
        public DateTime TimeStamp
        {
            // Returns the stored ticks tagged as UTC.
            get { return LastChangingDateTime; }
            // Local input is converted to UTC ticks; Unspecified input is stored as if it were
            // UTC.
            set { LastChangingTime = GetUtcTime(value).Ticks; }
        }

        /// <summary>
        /// Время последнего обновления в формате DateTime в локальной зоне
        /// </summary>
        public DateTime TimeStampLocal
        {
            // Converts the UTC-tagged stamp into the machine's time zone.
            get { return LastChangingDateTime.ToLocalTime(); }
        }
        #endregion
    }
}
