/*
 * Holds a parameter's id, name and value. Two values are equal when all three are equal, and Empty
 * is the value with the empty id, empty name and null value.
 */
using System;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Значение параметра, передаваемое источнику данных при запросе.
    /// </summary>
    [Serializable]
    public class ParameterValue
    {
        public static readonly ParameterValue Empty = new ParameterValue(Guid.Empty, string.Empty, null);

        public ParameterValue(Guid id, string name, object value)
        {
            Id = id;
            Name = name;
            Value = value;
        }

        public Guid Id { get; private set; }

        /// <summary>
        /// True for a missing (null) value or <see cref="Empty"/>.
        /// </summary>
        public static bool IsEmpty(ParameterValue value)
        {
            // Compares fields, not references: new ParameterValue(Guid.Empty, "", null) is empty
            // too.
            return value == null || value.Equals(Empty);
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ParameterValue;
            return other != null && Id == other.Id && Name == other.Name && Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            // Value is left out of the hash, so values that differ only in Value share a hash,
            // which is still consistent with Equals.
            return Id.GetHashCode() ^ (Name ?? string.Empty).GetHashCode();
        }
    }
}
