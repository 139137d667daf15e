namespace Ralvatix.Tools.Parameters
{
    using System;
    using System.Data;

    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Класс для предоставления пользователю выбора всех допустимых значений одного параметра.
    /// </summary>
    internal sealed class SingleRuntimeValue : IRuntimeParameterValue
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="constValue">Начальное значение.</param>
        /// <param name="name">Имя параметра.</param>
        /// <param name="parameterId">ID параметра.</param>
        /// <param name="dataType">Тип параметра.</param>
        public SingleRuntimeValue(object constValue, string name, Guid parameterId, Type dataType)
        {
            // Construction fails fast on an empty ID, a null or empty name or a null type, so the
            // getters below never return those; the constant value itself may be null.
            Constraints.CheckNotNullOrEmptyGuid(parameterId, "parameterId");
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(dataType, "dataType");
            m_constValue = constValue;
            m_name = name;
            m_parameterId = parameterId;
            m_dataType = dataType;
        }

        #region IRuntimeParameterValue implementation

        /// <summary>
        /// Набор всех допустимых значений параметра.
        /// </summary>
        public DataTable AvailableValue
        {
            get
            {
                // A single fixed value offers no list to choose from, so there is never a table of
                // available values here.
                return null;
            }
        }

        /// <summary>
        /// Значение параметра по умолчанию.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                // The default and the result both come from the same stored constant, so whatever
                // the user is offered is what gets returned.
                return ConstValue;
            }
        }

        /// <summary>
        /// Результат работы диалогового окна - выбранные пользователем значения параметра.
        /// </summary>
        public ParameterValue ResultValue
        {
            get
            {
                // A new ParameterValue is built on every read; callers receive separate objects
                // that share the stored constant.
                return new ParameterValue(m_parameterId, m_name, ConstValue);
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Начальное значение параметра.
        /// </summary>
        private object ConstValue
        {
            get
            {
                return m_constValue;
            }
            set
            {
                m_constValue = value;
            }
        }

        #endregion

        #region IRuntimeParameterValue Members

        /// <summary>
        /// Тип параметра.
        /// </summary>
        public Type DataType
        {
            get
            {
                return m_dataType;
            }
        }

        /// <summary>
        /// Имя параметра.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Id параметра.
        /// </summary>
        public Guid ParameterID
        {
            get
            {
                return m_parameterId;
            }
        }

        public override string ToString()
        {
            // A null constant shows as an empty string instead of going through the type
            // converter.
            if (ConstValue == null)
            {
                return string.Empty;
            }
            else
            {
                // This uses the invariant culture, and a DateTime constant is shifted to local
                // time before it is formatted.
                return ViewParameterUtilities.ConvertToString(ConstValue, DataType);
            }
        }

        #endregion

        /// <summary>
        /// Имя параметра.
        /// </summary>
        private string m_name;

        /// <summary>
        /// Id параметра.
        /// </summary>
        private Guid m_parameterId;

        /// <summary>
        /// Тип параметра.
        /// </summary>
        private Type m_dataType;

        /// <summary>
        /// Начальное значение параметра.
        /// </summary>
        private object m_constValue;
    }
}
