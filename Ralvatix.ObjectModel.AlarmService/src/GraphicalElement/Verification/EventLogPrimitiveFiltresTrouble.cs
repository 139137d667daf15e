using System;

using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.PresentationManaging;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Verification
{
    /// <summary>
    /// Класс EventLogPrimitiveFiltresTrouble является ошибкой
    /// примитива таблицы событий,у которого отсутствуют параметры фильтров
    /// (или некорректные значения).
    /// </summary>
    public class EventLogPrimitiveFiltresTrouble : Trouble
    {
        #region Fields

        private readonly IPresentation m_mnemoOwner;

        private readonly EventViewer m_primitive;

        #endregion

        #region Properties

        /// <summary>
        /// Мнемосхема владелец.
        /// </summary>
        public IPresentation MnemoSchemePresOwner
        {
            get { return m_mnemoOwner; }
        }

        /// <summary>
        /// Графический примитив-владелец.
        /// </summary>
        public EventViewer PrimitiveOwner
        {
            get { return m_primitive; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="name">Имя ошибки.</param>
        /// <param name="description">Локализованное описание ошибки.</param>
        /// <param name="mnemo">Мнемосхема владелец.</param>
        /// <param name="prim">Графический примитив владелец.</param>
        public EventLogPrimitiveFiltresTrouble(string name, string description, IPresentation mnemo, EventViewer prim)
            : this(name, description, string.Empty, mnemo, prim)
        {
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="name">Имя ошибки.</param>
        /// <param name="description">Локализованное описание ошибки.</param>
        /// <param name="details">Техническое описание ошибки.</param>
        /// <param name="iswarning">Влияет ли ошибка на рабочий процесс при работе с объектом.</param>
        /// <param name="mnemo">Мнемосхема владелец.</param>
        /// <param name="prim">Графический примитив владелец.</param>
        public EventLogPrimitiveFiltresTrouble(string name, string description, string details, bool iswarning, IPresentation mnemo, EventViewer prim)
            : base(name, description, details, iswarning)
        {
            m_mnemoOwner = mnemo;
            m_primitive = prim;

            // Subscribing dereferences mnemo and its Owner, so a null screen or a screen with no
            // owner throws here; Dispose must run to drop this subscription, or the owner keeps
            // this entry alive.
            m_mnemoOwner.Owner.Unregistered += m_onMnemoOwnerUnregistered;
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="name">Имя ошибки.</param>
        /// <param name="description">Локализованное описание ошибки.</param>
        /// <param name="details">Техническое описание ошибки.</param>
        /// <param name="mnemo">Мнемосхема владелец.</param>
        /// <param name="prim">Графический примитив владелец.</param>
        public EventLogPrimitiveFiltresTrouble(string name, string description, string details, IPresentation mnemo, EventViewer prim)
            : base(name, description, details)
        {
            m_mnemoOwner = mnemo;
            m_primitive = prim;

            // Same subscription as the other constructors; each one must attach it so that removal
            // on unregistration works regardless of which overload built the entry.
            m_mnemoOwner.Owner.Unregistered += m_onMnemoOwnerUnregistered;
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="name">Имя ошибки.</param>
        /// <param name="description">Локализованное описание ошибки.</param>
        /// <param name="details">Техническое описание ошибки.</param>
        /// <param name="mnemo">Мнемосхема владелец.</param>
        /// <param name="prim">Графический примитив владелец.</param>
        /// <param name="isWarning">Влияет ли ошибка на рабочий процесс при работе с объектом.</param>
        public EventLogPrimitiveFiltresTrouble(string name, string description, string details, IPresentation mnemo, EventViewer prim, bool isWarning)
            : base(name, description, details, isWarning)
        {
            m_mnemoOwner = mnemo;
            m_primitive = prim;

            m_mnemoOwner.Owner.Unregistered += m_onMnemoOwnerUnregistered;
        }

        #endregion

        #region Trouble overrides
        public override void Dispose()
        {
            base.Dispose();
            // Unlike the constructors, unsubscribing tolerates a missing screen or owner, so
            // Dispose can run on a partly built entry.
            if(m_mnemoOwner != null && m_mnemoOwner.Owner != null)
                m_mnemoOwner.Owner.Unregistered -= m_onMnemoOwnerUnregistered;
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="name">Имя ошибки.</param>
        /// <param name="description">Локализованное описание ошибки.</param>
        /// <param name="details">Техническое описание ошибки.</param>
        /// <param name="viewOwner">view модели-владелец.</param>
        /// <param name="errorObj">Графический примитив владелец.</param>
        /// <returns>EventLogPrimitiveFiltresTrouble.</returns>
        public static EventLogPrimitiveFiltresTrouble Create(string name, string description, string details, object viewOwner, object errorObj)
        {
            // Both arguments arrive untyped; anything other than a screen and an event table
            // element yields null instead of an entry, so callers must check the result.
            IPresentation mnemosheme = viewOwner as IPresentation;
            EventViewer prim = errorObj as EventViewer;

            if (mnemosheme != null && prim != null)
            {
                // The overload with details is used, so the warning flag keeps the base default.
                return new EventLogPrimitiveFiltresTrouble(name, description, details, mnemosheme, prim);
            }
            
            return null;
        }

        /// <summary>
        /// Возвращает значение, показывающее, имеет ошибка исправление или нет.
        /// </summary>
        public override bool IsHasFix
        {
            get
            {
                // Always true, since Fix can at least open the editor of the screen that holds the
                // element.
                return true;
            }
        }

        /// <summary>
        /// Выполняет исправление ошибки.
        /// </summary>
        public override void Fix()
        {
            if (MnemoSchemePresOwner != null && PrimitiveOwner != null)
            {
                // The controller is disposed after the verb runs; a screen without a controller
                // makes Fix do nothing.
                using (ViewController controller = ViewController.GetViewController(MnemoSchemePresOwner))
                {
                    if (controller != null)
                    {
                        // The default verb opens the screen's editor, where the user corrects the
                        // filter settings by hand.
                        controller.DoVerb(controller.DefaultVerb);
                    }
                }
            }
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Обработчик события отмены регистрации владельца мнемосхемы: удаляем эту ошибку из списка ошибок.
        /// </summary>
        /// <param name="sender">Объект .</param>
        /// <param name="e">Параметры события.</param>
        void m_onMnemoOwnerUnregistered(object sender, EventArgs e)
        {
            // Removing itself from the owner's list is what makes the entry disappear once the
            // screen is unregistered; Owner must be set by then, or this throws.
            Owner.Troubles.Remove(this);
        }

        #endregion
    }
}
