using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.WebServices.VerificationServices
{
    /// <summary>
    /// Группа предупреждений верификации для <see cref="WebSvcManager"/>.
    /// </summary>			
    public class WebSvcManagerTroubleGroup: TroubleGroup
    {
        #region Fields

        /// <summary>
        /// Идентификатор <see cref="WebSvcManagerTroubleGroup"/>.
        /// </summary>
        public static readonly Guid GroupId = new Guid("417D25F3-16AE-4367-89D5-EA78752C88D9");

        /// <summary>
        /// Kept so the group can re-verify its manager and detach from it on Dispose.
        /// </summary>
        private readonly WebSvcManager m_webManager;
        
        #endregion // Fields
        
        #region Constructors
        
        /// <summary>
        /// Создает новый <see cref="WebSvcManagerTroubleGroup"/>.
        /// </summary>
        /// <param name="manager"><see cref="WebSvcManager"/> для которого созается <see cref="WebSvcManagerTroubleGroup"/>.</param>
        /// <remarks>
        /// При создании добавляет <see cref="OnUnregistered"/> к событию <c>WebSvcManager.Unregistered</c> менеджера <paramref name="manager"/>.
        /// </remarks>
        public WebSvcManagerTroubleGroup(WebSvcManager manager)
            : base(GroupId)
        {
            // Checked before subscribing, because a null manager would fail when the handler is
            // attached.
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(manager, "manager");

            m_webManager = manager;
            // Removing the group when the manager unregisters keeps stale troubles out of the
            // verification list.
            m_webManager.Unregistered += OnUnregistered;
        }
        #endregion // Constructors
        
        #region Properties
        
        /// <summary>
        /// Gets - локализованное имя группы - <see cref="Strings.WebSvcManager"/>.
        /// </summary>
        /// <overrides>
        /// <see cref="TroubleGroup"/>.
        /// </overrides> 
        public override string Name
        {
            get
            {
                return Strings.WebSvcManager;
            }
        }
        #endregion // Properties
        
        #region Methods
        
        /// <summary>
        /// Перепроверяет <see cref="WebSvcManagerTroubleGroup"/>.
        /// </summary>                                
        /// <remarks>
        /// Сначала сохраняет открытые редакторы на диск, а затем вызывает 
        /// <c>VerificationManager.ReVerify(WebSvcManager)</c>.
        /// </remarks>
        public override void ReVerify()
        {
            // Saving first makes re-verification check the current editor content.
            Shell.Instance.EditorManager.SaveEditors();
            VerificationManager.Instance.ReVerify(m_webManager);
        }
        #endregion // Methods
        
        #region Eventhandlers

        private void OnUnregistered(object sender, EventArgs e)
        {
            // Only removes the group from the list. Detaching the handler is left to Dispose.
            VerificationManager.Instance.TroubleGroups.Remove(this);
        }

        /// <summary>
        /// Удаляет обработчик события <c>WebSvcManager.Unregistered</c> у <see cref="WebSvcManagerTroubleGroup"/>.
        /// </summary>
        /// <seealso cref="System.IDisposable.Dispose">
        /// См. <see cref="System.IDisposable.Dispose"/>.
        /// </seealso>
        /// <overrides>
        /// <see cref="System.IDisposable"/> <see cref="System.IDisposable.Dispose"/>.
        /// </overrides>
        public override void Dispose()
        {
            try
            {
                // The handler is removed in try, so base.Dispose still runs if unsubscribing
                // throws.
                m_webManager.Unregistered -= OnUnregistered;
            }
            finally
            {
                base.Dispose ();
            }
        }
        #endregion // Eventhandlers
    }
}
