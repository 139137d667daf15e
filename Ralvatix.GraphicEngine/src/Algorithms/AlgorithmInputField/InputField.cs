/*
 * Implements an input-field reaction on a primitive. The script from GenerateScript calls
 * FunctionExpressionDiscret2 with the primitive as script client and this algorithm's Id. That
 * call finds the instance, and DoIt opens an InputFieldForm over the primitive's centre in screen
 * coordinates. PrepareValues fills the non-serialized fields that Commit reads: the bound
 * attribute, the write value and the min/max bounds. So every entry point calls it before those
 * fields are used. OnCommit and DoEnterValue take an entered value through Commit, which converts
 * it by attribute type, applies the conversion type and range checks, and writes it back through
 * the bound value.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.Arguments;

using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Interfaces;
using System.Windows;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
	/// <summary>
	/// Реакция «поле ввода», записывающая введённое значение в атрибут мнемосхемы
	/// </summary>
	[Serializable, ReactionSupport, NeedToInteractWithUI]
	public class InputField : Algorithm, ITuningControlHolder, IDeserializationCallback
	{
		#region версия типа

		/// <summary>
		/// Written by Serialize right after the base data and checked by Deserialize before the
		/// settings are read. Change it when the serialized layout of this type changes.
		/// </summary>
		private const Int32 Version = 1;

		#endregion


		/// <summary>
		/// Контрол авторской настройки
		/// </summary>
		[NonSerialized]
		private InputFieldTuningControl m_tuningControl;


		/// <summary>
		/// Настройки алгоритма
		/// </summary>
		private InputFieldSettings m_settings;


		/// <summary>
		/// Пишущее значение для транзиетной функции
		/// </summary>
		[NonSerialized]
		private Double m_writeValue;

		/// <summary>
		/// Минимальное значение
		/// </summary>
		[NonSerialized]
		private AttributeValue m_minValue;

		/// <summary>
		/// Максимальное значение
		/// </summary>
		[NonSerialized]
		private AttributeValue m_maxValue;

		/// <summary>
		/// Динамический атрибут
		/// </summary>
		[NonSerialized]
		private BoundValue m_value;

		/// <summary>
		/// Конструктор
		/// </summary>
		public InputField()
		{
			

			// The settings keep a back reference to their owner, so OnDeserialization and Clone
			// set Owner again for a restored or copied instance.
			m_settings = new InputFieldSettings(this);
		}



		#region Члены ISerializable

		/// <summary>
		/// Сериализация объекта
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			// Base data, then Version, then settings; Deserialize must read them back in this
			// exact order.
			base.Serialize(serializer);

			serializer.Write(Version);

			CustomSerializerHelper.WriteObject(serializer, m_settings);
		}

		/// <summary>
		/// Десериализация объекта
		/// </summary>
		public override void Deserialize(ICustomDeserializer deserializer)
		{
			base.Deserialize(deserializer);

			int version = deserializer.ReadInt32();
			// The stored version is checked before anything type-specific is read, so the settings
			// are never read from an unexpected layout.
			Constraints.CheckVersion(version, Version);

			CustomSerializerHelper.ReadObject(deserializer, m_settings);
		}

		/// <summary>
		/// Вызпывается после полной десериализации графа объектов
		/// </summary>
		public void OnDeserialization(Object sender)
		{
			// Runs once the whole object graph is restored and points the settings back at this
			// instance.
			m_settings.Owner = this;
		}

		#endregion




		#region Члены ITuningControlHolder


		/// <summary>
		/// Управляющий элемент, предоставляющий возможность настройки данной реакции
		/// </summary>
		public Control TuningControl
		{
			// The control is created lazily on first read and then reused until it is reset or
			// disposed.
			get { return m_tuningControl ?? (m_tuningControl = new InputFieldTuningControl()); }
			set
			{
				// Assigning the current instance, including null when none exists, returns here,
				// so the current control is not disposed and Dispose is never called on null.
				if (ReferenceEquals(m_tuningControl, value))
				{
					return;
				}

				if (value == null)
				{
					// Setting null disposes the existing control; a later read of the getter
					// creates a fresh one.
					m_tuningControl.Dispose();
					m_tuningControl = null;
					return;
				}
				// Only an InputFieldTuningControl is accepted; any other Control type fails this
				// cast.
				m_tuningControl = (InputFieldTuningControl)value;
			}
		}

		/// <summary>
		/// Инициализация <see cref="TuningControl"/>
		/// </summary>
		/// <param name="parentControl">Парентный контрол авторской настройки</param>
		public void InitTuningControl(Control parentControl)
		{
			// Expects the TuningControl getter to have run first, since that getter is what
			// creates m_tuningControl.
			m_tuningControl.Settings = Settings;
		}

		public void OnDisposeTuningControl()
		{
			// Drops the reference without disposing it, leaving disposal to the caller; the next
			// getter read builds a new control.
			m_tuningControl = null;
		}
		#endregion


		/// <summary>
		/// Зафиксировать изменения
		/// </summary>
		public void Commit()
		{
		}



		/// <summary>
		/// Копия Алгоритма
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The base clone copies fields, so the settings are cloned, given the clone as owner,
			// and the tuning control is not shared.
			var instance = (InputField) base.Clone();
			instance.m_settings = (InputFieldSettings) Settings.Clone();
			instance.Settings.Owner = instance;
			instance.m_tuningControl = null;
			return instance;
		}


		/// <summary>
		/// Имя алгоритма по умолчанию
		/// </summary>
		public override string DefaultName
		{
			get { return Resources.Strings.AlgorithmInputFieldName; }
		}



		/// <summary>
		/// Возможно ли повторное добавление реакции на примитив
		/// </summary>
		public override bool IsReusable
		{
			get { return false; }
		}


		/// <summary>
		/// Настройки алгоритма
		/// </summary>
		public virtual InputFieldSettings Settings
		{
			get { return m_settings; }
			set { m_settings = value; }
		}


		/// <summary>
		/// Минимальное значение
		/// </summary>
		public AttributeValue MinValue
		{
			// Filled by UpdateMinValue during PrepareValues; until then it holds the field's
			// default.
			get { return m_minValue; }
		}

		/// <summary>
		/// Максимальное значение
		/// </summary>
		public AttributeValue MaxValue
		{
			// Filled by UpdateMaxValue during PrepareValues; until then it holds the field's
			// default.
			get { return m_maxValue; }
		}



		/// <summary>
		/// Состояние
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The settings are stored under the key "m_settings" for the SerializationInfo-based
			// path.
			info.AddValue("m_settings", m_settings);
		}


		/// <summary>
		/// Создает объект алгоритма
		/// </summary>
		/// <returns></returns>
		public override Algorithm CreateNew()
		{
			return new InputField();
		}

		/// <summary>
		/// Возвращает не пустую строку
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return DefaultName;
		}


		/// <summary>
		/// Событие возникающее при изменении настроек алгоритма
		/// </summary>
		public override void OnAlgorithmChanged()
		{
			// Owner is expected to implement IDirtyState; it is marked dirty before the base
			// notification runs.
			var dirtyState = Owner as IDirtyState;
			dirtyState.IsDirty = true;

			base.OnAlgorithmChanged();
		}



		/// <summary>
		/// Проверка прав пользователя на исполнение функции (нужна ли авторизация)
		/// </summary>
		/// <returns></returns>
		public override bool CheckUserFunctionPremission()
		{
			// Returning false means this reaction requires no user authorization check.
			return false;
		}



		/// <summary>
		/// Генерирует скриптовый код для анимации примитива
		/// </summary>
		public override string GenerateScript()
		{
			var sb = new StringBuilder();

			//зависимости
			if (Settings.Value == Guid.Empty)
			{
				// With no target attribute chosen, no script is produced and the result is an
				// empty string.
				return sb.ToString();
			}

			// Produces a single call such as InputField.FunctionExpressionDiscret2(Client as
			// IScriptModuleClient, new Guid("<Id>")); so at run time the script resolves this
			// algorithm by Id.
			sb.Append("Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.InputField.FunctionExpressionDiscret2(");
			sb.Append("Client as IScriptModuleClient, new Guid(\"");
			sb.Append(Id.ToString());
			sb.Append("\"));\n");
			return sb.ToString();
		}

		/// <summary>
		/// Вызов реакции
		/// </summary>
		/// <param name="moduleClient">модуль-исполнитель,<see cref="IScriptModuleClient">IScriptModuleClient</see></param>
		/// <param name="algorihtmGuid">Id алгоритма</param>
		public static void FunctionExpressionDiscret2(IScriptModuleClient moduleClient, Guid algorihtmGuid)
		{
			// A missing client is only traced; the reaction then does nothing.
			if (moduleClient == null)
			{
				GraphicEngineLog.Trace.TraceInformation("Не задан IScriptModuleClient для реакции 'поле ввода'...");
				return;
			}

			// The client is cast directly to IAlgorithmBasedScriptModuleClient, so it must
			// implement that interface; an Id that does not resolve to an InputField is traced and
			// ignored.
			var actionMethod = ((IAlgorithmBasedScriptModuleClient)moduleClient).GetAlgorithm(algorihtmGuid) as InputField;
			if (actionMethod == null)
			{
				GraphicEngineLog.Trace.TraceInformation("Не найден алгоритм для реакции 'поле ввода'...");
				return;
			}

			actionMethod.DoIt(moduleClient);
		}

		/// <summary>
		/// Вызывается из скрипта
		/// </summary>
		/// <param name="client"></param>
		public void DoIt(IScriptModuleClient client)
		{
			//подготавливаем значения
			PrepareValues(client);

			// PrepareValues has already run, so m_value and the bounds are current before any of
			// the checks below can return early.
			var primitive = client as Primitive;
			if (primitive == null)
			{
				GraphicEngineLog.Trace.TraceInformation(
					"IScriptModuleClient не является примитивом для реакции 'поле ввода'...");
				return;
			}

			// Takes the centre of the primitive in its own coordinates and maps it into host
			// coordinates.
			PointF location = new PointF(primitive.Width / 2f, primitive.Height / 2f);
			location = primitive.LocalToHost(location, true);

			var mnemoscheme = primitive.Mnemoscheme;

			if (mnemoscheme == null)
			{
				GraphicEngineLog.Trace.TraceInformation(
					"Не найдена мнемосхема для реакции 'поле ввода'...");
				return;
			}


			// Placement needs a control-based host whose control scrolls, because the scroll
			// offset and PointToScreen are used below.
			var host = mnemoscheme.Host as HostOnControl;
			if (host == null)
			{
				GraphicEngineLog.Trace.TraceInformation(
					"Хост должен быть на основе контрола");
				return;
			}

			var boardControlView = host.Control as ScrollableControl;
			if (boardControlView == null)
			{
				GraphicEngineLog.Trace.TraceInformation(
					"Контрол, на котором хост отображает мнемосхему не является ScrollableControl...");
				return;
			}


			// m_value stays null when no attribute is configured or the bound value was not found,
			// and then no form is shown.
			if(m_value == null)
			{
	            GraphicEngineLog.Trace.TraceInformation(Resources.Strings.LocatorNotFound);
				return;
			}


			// Host coordinates are scaled by zoom and shifted by AutoScrollPosition, which is zero
			// or negative when scrolled. For example, centre (100,50), zoom 2 and scroll (-30,0)
			// give client point (170,100) before conversion to screen.
			var point = new Point(
				(Int32)(location.X * host.ZoomX + boardControlView.AutoScrollPosition.X),
				(Int32)(location.Y * host.ZoomY + boardControlView.AutoScrollPosition.Y));

			point = boardControlView.PointToScreen(point);


			// The configured field size is scaled by the same zoom factors as the position.
			var width = (Int32)(Settings.Width * host.ZoomX);
			var height = (Int32)(Settings.Height * host.ZoomY);

			// Centres the rectangle on the point. Width 80 at zoom 2 gives 160, so the left edge
			// is point.X - 80 + 1.
			var rectanlge = new Rectangle(
				point.X - width / 2 + 1,
				point.Y - height / 2 + 1,
				width,
				height);

			// The attribute's current value, as a string in the current locale, becomes the
			// initial content of the field.
			AttributeValue val = m_value.GetValue();

			var fieldSettings = new InputFieldRuntimeSettings(
				val.AsStringCurrentLocale,
				rectanlge,
				this,
				client);


			// The form is shown modeless, owned by the board control, so this method returns
			// without waiting for input.
			var form = new InputFieldForm(fieldSettings);
			form.Focus();
			form.Show(boardControlView);
		}


		/// <summary>
		/// Подготавливает значения атрибутов
		/// </summary>
		private void PrepareValues(IScriptModuleClient client)
		{
			// An empty Id returns early, leaving m_value and the bounds as they were from any
			// previous call.
			Guid fieldId = Settings.Value;
			if (fieldId == Guid.Empty)
			{
				return;
			}

			// The argument engine is cast to ArgumentEngineWithBoundValues; the bound value is
			// looked up by the configured attribute Id.
			m_value = ((ArgumentEngineWithBoundValues)client.ScriptModule.ArgumentEngine).GetBoundValue(fieldId);

			if (m_value == null)
			{
				GraphicEngineLog.Trace.TraceInformation(Resources.Strings.LocatorNotFound);
				return;
			}


			// The write value, min and max are refreshed only when the target attribute was found.
			UpdateValue(client);
			UpdateMinValue(client);
			UpdateMaxValue(client);
		}


		/// <summary>
		/// Обновляет максимальное значение
		/// </summary>
		private void UpdateMaxValue(IScriptModuleClient client)
		{
			// A Guid-typed setting holding an Argument is resolved through the engine to its bound
			// value. If that lookup fails, the previous m_maxValue is kept.
			if (Settings.MinMax.MaxValue.ValueType == AttributeValue.TypeCode.Guid)
			{
				if (Settings.MinMax.MaxValue.AsObject is Argument)
				{
					Argument argument = (Argument)Settings.MinMax.MaxValue.AsObject;
					var boundValue = ((ArgumentEngineWithBoundValues)client.ScriptModule.ArgumentEngine).GetBoundValue(argument.Id);
					if (boundValue == null)
					{
						return;
					}
					m_maxValue = boundValue.GetValue();
					return;
				}
			}


			// A non-Guid setting is a literal bound used as is. A Guid setting without an Argument
			// assigns nothing.
			if (Settings.MinMax.MaxValue.ValueType != AttributeValue.TypeCode.Guid)
			{
				m_maxValue = Settings.MinMax.MaxValue;
			}
		}


		/// <summary>
		/// Обновляет минимальное значение
		/// </summary>
		private void UpdateMinValue(IScriptModuleClient client)
		{
			// Same resolution as UpdateMaxValue, applied to the lower bound.
			if (Settings.MinMax.MinValue.ValueType == AttributeValue.TypeCode.Guid)
			{
				if (Settings.MinMax.MinValue.AsObject is Argument)
				{
					Argument argument = (Argument)Settings.MinMax.MinValue.AsObject;
					var boundValue = ((ArgumentEngineWithBoundValues)client.ScriptModule.ArgumentEngine).GetBoundValue(argument.Id);
					if (boundValue == null)
					{
						return;
					}
					m_minValue = boundValue.GetValue();
					return;
				}
			}


			if (Settings.MinMax.MinValue.ValueType != AttributeValue.TypeCode.Guid)
			{
				m_minValue = Settings.MinMax.MinValue;
			}
		}



		/// <summary>
		/// Обновляет записываемое значение
		/// </summary>
		private void UpdateValue(IScriptModuleClient client)
		{
			// Same resolution as the bounds, but the result is converted to double for the Change
			// conversion in Commit.
			if (Settings.ChangeValue.WritingValue.ValueType == AttributeValue.TypeCode.Guid)
			{
				if (Settings.ChangeValue.WritingValue.AsObject is Argument)
				{
					Argument argument = (Argument)Settings.ChangeValue.WritingValue.AsObject;
					var boundValue = ((ArgumentEngineWithBoundValues)client.ScriptModule.ArgumentEngine).GetBoundValue(argument.Id);
					if (boundValue == null)
					{
						return;
					}
					m_writeValue = boundValue.GetValue().AsDouble;
					return;
				}
			}


			if (Settings.ChangeValue.WritingValue.ValueType != AttributeValue.TypeCode.Guid)
			{
				m_writeValue = Settings.ChangeValue.WritingValue.AsDouble;
			}
		}




		/// <summary>
		/// Выполняет запись введенного в поле ввода значения в аттрибут
		/// </summary>
		public void DoEnterValue(String enteredValue)
		{
			// Unlike OnCommit, this path neither asks for confirmation nor catches exceptions
			// thrown by Commit.
			if (m_value == null)
			{
				GraphicEngineLog.Trace.TraceInformation(Resources.Strings.LocatorNotFound);
				return;
			}

			var oldValue = m_value.GetValue();
		    
			// The text is parsed into a value of the attribute's current type, and that typed
			// object is what Commit receives.
			var newValue = new AttributeValue(oldValue.ValueType);
		    newValue.SetValue(enteredValue);

			Commit(newValue.AsObject);
		}

		/// <summary>
		/// Возвращает значение по умолчанию
		/// </summary>
		public string GetDefaultValue()
		{
			AttributeValue value = GetDefaultAttributeValue();
			// Numeric values with truncation enabled are formatted with a fixed number of
			// decimals. "F2" rounds, so 2.678 is shown as "2.68".
			if (value.ValueType.IsNumeric() && m_settings.HasTruncating())
			{
				var format = $"F{m_settings.GetDecimalPlaces()}";
				return value.AsDouble.ToString(format);
			}
			
			return value.AsStringCurrentLocale;
		}

		/// <summary>
		/// Возвращает значение по умолчанию в формате AttributeValue
		/// </summary>		
		public AttributeValue GetDefaultAttributeValue()
		{
			// Uses this algorithm's own Client, so the bound attribute and bounds are refreshed
			// before the source is asked for a value.
			PrepareValues(Client);

			ISourceArgumentValue source = Settings.SourceValue.CreateStrategy();
			var value = source.GetValue();

			// When the configured source yields nothing, the current attribute value is used, or
			// an empty AttributeValue if no attribute is bound.
			if (value == null)
			{
				if (m_value != null)
				{
					return m_value.GetValue();
				}
	            GraphicEngineLog.Trace.TraceInformation(Resources.Strings.LocatorNotFound);
				return new AttributeValue();
			}
			if (value is DateTime)
			{
				var time = (DateTime)value;
				// DateTime.MinValue is treated as "no date" and replaced with the current time
				// before conversion to local time.
				if (time == DateTime.MinValue) { time = DateTime.Now; }
				return new AttributeValue(time.ToLocalTime());
			}
			return new AttributeValue(value);
		}

		/// <summary>
		/// Возвращает текущее значение атрибута в формате AttributeValue
		/// </summary>
		/// <returns>Текущее значение</returns>
		public AttributeValue GetAttributeValue()
		{
			// Refreshes the bindings first; if no attribute is bound, the result is an
			// AttributeValue holding an empty string.
			PrepareValues(Client);
			if (m_value == null)
			{
				GraphicEngineLog.Trace.TraceInformation(Resources.Strings.LocatorNotFound);
				return new AttributeValue(string.Empty);
			}
			return m_value.GetValue();
		}

		/// <summary>
		/// Возвращает источник значения
		/// </summary>		
		/// <returns>Источник значения</returns>
		public ISourceValueInputField GetSourceValue()
		{
			return Settings.SourceValue;
		}

		/// <summary>
		/// Событие на записывание введенных значений
		/// </summary>
		public void OnCommit(String text)
		{
			// Casting to object routes the text to the overload below instead of recursing into
			// this one.
			OnCommit((object) text);
		}

	    public void OnCommit(object value)
	    {
	        // A non-empty confirmation text makes the user confirm first, and answering No leaves
	        // the attribute unchanged.
	        if (!string.IsNullOrEmpty(Settings.ConfirmationText))
	        {
	            var result = MessageBox.Show(Shell.Instance.MainFrame, Settings.ConfirmationText,
	                Resources.Strings.InputField_Confirmation_Caption, MessageBoxButtons.YesNo,
	                MessageBoxIcon.Information);

	            if (result == DialogResult.No)
	            {
	                return;
	            }
	        }
            
	        // Range violations are shown to the user in a message box; any other failure is only
	        // written to the trace.
	        try
	        {
	            Commit(value);
	        }
	        catch (InputFieldRangeException e)
	        {
	            MessageBox.Show(Shell.Instance.MainFrame, e.Message,
	                Resources.Strings.InputField_CheckValue_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
	        }
	        catch (Exception e)
	        {
	            System.Diagnostics.Trace.WriteLine(e);
	        }
	    }

		private void Commit(object value)
		{
			// Commit depends on PrepareValues having set m_value; without it nothing is written.
			if (m_value == null)
			{
				GraphicEngineLog.Trace.TraceInformation(Resources.Strings.LocatorNotFound);
				return;
			}

            AttributeValue attrValue = m_value.GetValue();

			if (attrValue.IsNumeric())
			{
				// The typed value is parsed with the current culture, so the decimal separator
				// must match what the operator sees. Text that cannot be parsed throws here.
				// OnCommit only traces that exception; it does not show it.
				double inputValue = double.Parse(value.ToString(), CultureInfo.CurrentCulture);
				double resultValue = 0;

				// Truncation cuts toward zero. With 2 places the rate is 100, so 3.14159 becomes
				// 314.159, then 314, then 3.14, and -1.239 becomes -1.23.
				if (m_settings.HasTruncating())
				{
					uint decimalPlaces = m_settings.GetDecimalPlaces();
					double rate = Math.Pow(10, decimalPlaces);
					inputValue = Math.Truncate(inputValue * rate) / rate;
				}

				// A conversion type not listed here leaves resultValue at 0.
				switch (Settings.ConversionType)
				{
					case InputFieldConversionType.Copy:
						resultValue = inputValue;
						break;
					case InputFieldConversionType.Add:
						resultValue = attrValue.AsDouble + inputValue;
						break;
					case InputFieldConversionType.Sub:
						resultValue = attrValue.AsDouble - inputValue;
						break;
					case InputFieldConversionType.Mul:
						resultValue = attrValue.AsDouble * inputValue;
						break;
					case InputFieldConversionType.Div:
						Double newVal = inputValue;
                        // Division by an input of zero keeps the current value. Current 10 with
                        // input 4 gives 2.5, while input 0 gives 10.
                        resultValue = (Math.Abs(newVal - 0) > Double.Epsilon) ? attrValue.AsDouble / newVal : attrValue.AsDouble;
						break;
					case InputFieldConversionType.Invert:
						// Invert writes 0 when the current value is non-zero and the input when it
						// is zero.
						resultValue = (Math.Abs(attrValue.AsDouble - 0) > Double.Epsilon) ? 0 : inputValue;
						break;
					case InputFieldConversionType.Change:
						// Change writes m_writeValue when the current value differs from it and
						// the input otherwise. With write value 1, current 0 gives 1 and current 1
						// gives the input.
						resultValue = (Math.Abs(attrValue.AsDouble - m_writeValue) > Double.Epsilon) ? m_writeValue : inputValue;
						break;
				}

				// NaN marks a missing bound. With both bounds present the range is inclusive, so
				// min 0 and max 100 reject 120 but accept 100.
				if (Settings.CheckValue)
				{
					if (!double.IsNaN(m_minValue.AsDouble) && !double.IsNaN(m_maxValue.AsDouble))
					{
						if (resultValue < m_minValue.AsDouble || resultValue > m_maxValue.AsDouble)
						{
							throw new InputFieldRangeException(
								String.Format(
									Resources.Strings
										.InputField_CheckValue_Message,
									m_minValue.AsDouble,
									resultValue,
									m_maxValue.AsDouble));
						}
					}
					else if (!double.IsNaN(m_minValue.AsDouble) || !double.IsNaN(m_maxValue.AsDouble))
					{
						// With only one bound present, only that side is checked, each with its
						// own message format.
						if (double.IsNaN(m_minValue.AsDouble) && resultValue > m_maxValue.AsDouble)
						{
							throw new InputFieldRangeException(
								String.Format(
									Resources.Strings
										.InputField_CheckValue_Message_OnlyMax,
									resultValue,
									m_maxValue.AsDouble));
						}
						else if (double.IsNaN(m_maxValue.AsDouble) && resultValue < m_minValue.AsDouble)
						{
							throw new InputFieldRangeException(
								String.Format(
									Resources.Strings
										.InputField_CheckValue_Message_OnlyMin,
									resultValue,
									m_minValue.AsDouble));
						}
					}
				}

                // Only reached when no range check threw, so a rejected number never replaces the
                // attribute's value.
                attrValue.AsDouble = resultValue;
			}
			else if (attrValue.ValueType == AttributeValue.TypeCode.String)
			{
				// The string branch expects value to actually be a string; the direct cast fails
				// for other types.
				String resultString = (String)value;

				if (Settings.CheckValue)
				{
					// Bounds are read as lengths, and a bound of zero or less disables that side
					// of the check.
					int minLength = m_minValue.AsInt32;
					int maxLength = m_maxValue.AsInt32;

					if (minLength > 0)
					{
						if (String.IsNullOrEmpty(resultString) || resultString.Length < minLength)
						{
							throw new InputFieldRangeException(
								String.Format(
									Resources.Strings.InputField_CheckValue_MinLength, minLength));
						}
					}

					if (maxLength > 0)
					{
						if (resultString.Length > maxLength)
						{
							throw new InputFieldRangeException(
								String.Format(
									Resources.Strings.InputField_CheckValue_MaxLength, maxLength));
						}
					}
				}
				attrValue.AsStringCurrentLocale = resultString;
			}
			else if (attrValue.ValueType == AttributeValue.TypeCode.DateTime)
			{
				DateTime resultDate = (DateTime)value;

				if (Settings.CheckValue)
				{
					// работаем по локалке пользователя ;)
					DateTime resultLocalDate = resultDate.ToLocalTime();

					// Dates are compared inclusively in local time, but the original resultDate,
					// not its local conversion, is what gets stored below.
					DateTime minDate = m_minValue.AsDateTime;
					DateTime maxDate = m_maxValue.AsDateTime;

					if (resultLocalDate < minDate || resultLocalDate > maxDate)
					{
						throw new InputFieldRangeException(

							String.Format(
								Resources.Strings.InputField_CheckValue_Message,
								minDate,
								resultLocalDate,
								maxDate));
					}
				}

				// Stores the date as received; the local conversion above was used only for the
				// range check.
				attrValue.AsDateTime = resultDate;
			}
			else
			{
				// Types other than numeric, string and DateTime are stored as given, without any
				// checks.
				attrValue.AsObject = value;
			}

            // The write happens only after every check above has passed, so a failed check leaves
            // the bound attribute untouched.
            m_value.SetExMode();
            m_value.SetValue(attrValue);
		}
	}
}
