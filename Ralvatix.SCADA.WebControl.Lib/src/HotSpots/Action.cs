using System;
using System.Collections;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Действие горячей точки; параметры передаются клиенту по именам
    /// (отсутствующий параметр читается как null).
    /// </summary>
    [Serializable]
    public abstract class Action
    {
        private readonly Hashtable _parameters = new Hashtable();

        /// <summary>
        /// Параметры действия.
        /// </summary>
        public Hashtable Parameters
        {
            get { return _parameters; }
        }
    }

    /// <summary>
    /// Немедленное выполнение реакции примитива.
    /// </summary>
    [Serializable]
    public class ClickApplyActionNow : Action
    {
    }

    /// <summary>
    /// Квитирование состояния с вводом комментария.
    /// </summary>
    [Serializable]
    public sealed class ClickAckConditionAction : Action
    {
    }

    /// <summary>
    /// Ввод значения в поле ввода.
    /// </summary>
    [Serializable]
    public sealed class ClickInputValueAction : Action
    {
    }

    /// <summary>
    /// Показ активных аварий.
    /// </summary>
    [Serializable]
    public sealed class ClickActionShowAlarms : Action
    {
    }

    /// <summary>
    /// Показ протокола событий.
    /// </summary>
    [Serializable]
    public sealed class ClickActionShowEvents : Action
    {
    }
}
