using System;
using System.Collections.Generic;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
	/// <summary>
	/// One parameter passed on a crossing, carried as value text plus its parameter id.
	/// </summary>
	public class CrossingViewParam : ICustomSerializable
	{
		private const int Version = 1;

		public CrossingViewParam() { }

		public CrossingViewParam(string value, Guid paramId)
		{
			Value = value;
			ParamId = paramId;
		}
		public string Value { get; set; }
		public Guid ParamId { get; set; }

		/// <summary>
		/// Сериализует данные.
		/// </summary>
		/// <param name="serializer">Сериализатор.</param>
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");
			// The version is written first so that Deserialize can check it before reading the
			// Guid and the value.
			serializer.Write(Version);
			CustomSerializerHelper.WriteGuid(serializer, ParamId);
			serializer.Write(Value);
		}

		/// <summary>
		/// Десериализует данные.
		/// </summary>
		/// <param name="deserializer">Десериализатор.</param>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			ParamId = CustomSerializerHelper.ReadGuid(deserializer);
			Value = deserializer.ReadString();
		}

		/// <summary>
		/// Получает форматированную строку для участника перекрестка.
		/// </summary>
		/// <returns>Форматированная строка.</returns>
		public string FormatToString()
		{
			// A newline begins each entry and a tab separates the value from the id, so a value
			// that itself contains a newline or tab will split incorrectly in ParseParameters.
			return String.Format("\n{0}\t{1}", Value, ParamId);
		}

		/// <summary>
		/// Переводит строку в представление параметра
		/// </summary>
		/// <param name="valueParameters">Строка параметров</param>
		/// <returns>Список параметров представления</returns>
		public static IList<CrossingViewParam> ParseParameters(string valueParameters)
		{
			var parameters = new List<CrossingViewParam>();
			if (!String.IsNullOrEmpty(valueParameters))
			{
				// Because every segment starts with a newline, the first element after Split is
				// empty; the IsNullOrEmpty check skips it.
				string[] parametersString = valueParameters.Split('\n');
				foreach (var parameter in parametersString)
				{
					CrossingViewParam viewParam;
					// Lines starting with "emptyparameters" in any letter case are skipped.
					if (!String.IsNullOrEmpty(parameter) && !parameter.ToLower().StartsWith("emptyparameters") && CrossingViewParam.TryParse(parameter, out viewParam))
						parameters.Add(viewParam);
				}
			}
			return parameters;
		}

		/// <summary>
		/// Пытается разобрать строку параметра представления
		/// </summary>
		/// <param name="parameter">Строка параметра</param>
		/// <param name="viewParameter">Параметр представления</param>
		/// <returns>True - удалось разобрать строку; False - иначе</returns>
		public static bool TryParse(string parameter, out CrossingViewParam viewParameter)
		{
			if (String.IsNullOrEmpty(parameter))
			{
				viewParameter = null;
				return false;
			}
			// A line without a tab or with a non-Guid id returns false, as does null or empty
			// input.
			string[] str = parameter.Split(new[] { '\t' });
			Guid paramId;
			if (str.Length < 2 || !Guid.TryParse(str[1], out paramId))
			{
				viewParameter = null;
				return false;
			}
			viewParameter = new CrossingViewParam(str[0], paramId);
			return true;
		}
	}
}
