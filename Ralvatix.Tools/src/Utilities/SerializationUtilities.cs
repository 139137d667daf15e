using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Helpers for <see cref="SerializationInfo"/> and for settings objects kept in the user's
    /// local settings folder.
    /// </summary>
    public static class SerializationUtilities
    {
        /// <summary>
        /// True when the serialized data holds a value of that name (data of older versions may not).
        /// </summary>
        public static bool IsValueExists(string name, SerializationInfo info)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The same test, called on the data itself.
        /// </summary>
        public static bool IsValueExists(this SerializationInfo info, string name)
        {
            return IsValueExists(name, info);
        }

        public static T GetValue<T>(this SerializationInfo info, string name)
        {
            return (T)info.GetValue(name, typeof(T));
        }

        /// <summary>
        /// The value of that name, or <paramref name="defaultValue"/> when the data has none.
        /// </summary>
        public static T GetValueOrDefault<T>(this SerializationInfo info, string name, T defaultValue)
        {
            return IsValueExists(name, info) ? GetValue<T>(info, name) : defaultValue;
        }

        public static void AddValue<T>(this SerializationInfo info, string name, T value)
        {
            info.AddValue(name, value, typeof(T));
        }

        /// <summary>
        /// Reads an object saved by <see cref="SavePrivateSettingsLocal"/>; null when there is none
        /// or it cannot be read.
        /// </summary>
        public static object LoadPrivateSettingsLocal(string relativeFileName)
        {
            string fileName = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, relativeFileName);
            if (!File.Exists(fileName))
                return null;
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Logging.Log.TraceWarning(Logging.Log.System, ex);
                return null;
            }
        }

        /// <summary>
        /// Saves a serializable object under the user's local settings folder.
        /// </summary>
        public static void SavePrivateSettingsLocal(object settings, string relativeFileName)
        {
            string fileName = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, relativeFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (var stream = File.Create(fileName))
            {
                new BinaryFormatter().Serialize(stream, settings);
            }
        }
    }
}
