using System;
using System.Diagnostics;
using System.Windows;

using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.ObjectModel.XamlPresentation
{
	/// <summary>
	/// Сборка скриптов, обрабатывающих события пользовательского интерфейса XAML.
	/// </summary>
	[Serializable]
	sealed internal class XamlScriptAssembly : ScriptAssembly
	{
		/// <summary>
		/// Версия формата сериализации.
		/// </summary>
		private const int Version = 5;

        #region Script Assembly Infrastructure

        /// <summary>
		/// Инициализирует новый экземпляр класса <see cref="XamlScriptAssembly"/>.
		/// </summary>
		public XamlScriptAssembly()
		{
		}

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XamlScriptAssembly"/> с
        /// сериализованными данными.
        /// </summary>
        /// <param name="info">
        /// Объект <see cref="SerializationInfo"/>, содержащий сведения, необходимые для
        /// сериализации нового экземпляра <see cref="XamlScriptAssembly"/>.
        /// </param>
        /// <param name="context">
        /// Объект <see cref="StreamingContext"/>, содержащий источник и назначение
        /// сериализованного потока, связанного с новым экземпляром <see cref="XamlScriptAssembly"/>.
        /// </param>
        /// <exception cref="ArgumentNullException"> 
        /// Параметр <paramref name="info"/> имеет значение <see langword="null"/>.
        /// </exception>
        /// <exception cref="SerializationException">
        /// Ошибка, связанная с преобразованием имени типа.
        /// </exception>
        private XamlScriptAssembly(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="XamlScriptAssembly"/> с
		/// сериализованными данными.
		/// </summary>
		/// <param name="deserializer">
		/// Объект <see cref="ICustomDeserializer"/>, из которого
		/// будут десериализованы данные.
		/// </param>
		/// <exception cref="ArgumentNullException"> 
		/// Параметр <paramref name="deserializer"/> имеет значение <see langword="null"/>.
		/// </exception>
		public XamlScriptAssembly(ICustomDeserializer deserializer) :
			base(deserializer)
		{
		    // Reads the format version written last by Serialize; the value is read only to keep
		    // the stream position and is not checked.
		    deserializer.ReadInt32();
		  }


	    #endregion

        /// <summary>
        /// Gets the script loader class name.
        /// </summary>
        /// <value>Not <see langword="null"/></value>
        protected override string ScriptLoaderTypeShortName
        {
            // The name the generated loader class must have for the base assembly to find it.
            get { return "_RalvatixScriptLoader"; }
        }

		/// <summary>
		/// Функция десериализации объекта.
		/// </summary>
		/// <param name="deserializer">
		/// Объект <see cref="ICustomDeserializer"/>, содержащий сериализованные данные.
		/// </param>
		/// <returns>Десериализованный объект.</returns>
		public static object Load(ICustomDeserializer deserializer)
		{
			var scriptAssembly = new XamlScriptAssembly(deserializer);
			// Mirrors the binary-formatter path, which calls OnDeserialization after construction.
			scriptAssembly.OnDeserialization(null);
			return scriptAssembly;
		}

		/// <summary>
		/// Запускает скрипт присоединеный к данной сборке.
		/// </summary>
		/// <returns>Возвращает экземпляр запущенного скрипта.</returns>
		public IDisposable Run(UIElement element)
		{
			// A false result means compilation failed; returning null leaves no running script for
			// the caller to stop.
			if (!SharedData.LoadAssembly(AppDomain.CurrentDomain))
			{
				ScriptingLog.Trace.TraceData(
					TraceEventType.Warning,
					0,
					"Запускается скриптовая сборка, компиляция которой прошла неудачно",
					Name);
				return null;
			}
            // One XamlScript starts every module of this assembly against the same root element.
            return new XamlScript(this, SharedData, element);
        }

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed
		/// to serialize the target object.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> to populate with data.
		/// </param>
		/// <param name="context">
		/// The destination (see <see cref="StreamingContext"/>) for this 
		/// serialization.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="info"/> имеет значение <see langword="null"/>.
		/// </exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Compile in order to gather data that indicates whether the assembly is compiled;
			// that data is serialized.
			if (!IsCompiled)
			{
				// Compiled without the usual flags; errors do not stop the save, and the resulting
				// state is what gets written.
				Compile(false, false);
			}

			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Сохраняет сериализованные данные в указанный объект.
		/// </summary>
		/// <param name="serializer">
		/// Объект <see cref="ICustomSerializer"/>, в который
		/// будет сериализован объект.
		/// </param>
		/// <exception cref="ArgumentNullException"> 
		/// Параметр <paramref name="serializer"/> имеет значение <see langword="null"/>.
		/// </exception>
		public override void Serialize(ICustomSerializer serializer)
		{
			// The assembly is compiled before saving so that its compiled state is serialized.
			if (!IsCompiled)
			{
				Compile(false, false);
			}

			// The version goes after the base data, so the deserializing constructor reads it
			// after the base constructor.
			base.Serialize(serializer);

			// Reading happens in the same order, in XamlScriptAssembly(ICustomDeserializer).
			serializer.Write(Version);
		}
	}
}
