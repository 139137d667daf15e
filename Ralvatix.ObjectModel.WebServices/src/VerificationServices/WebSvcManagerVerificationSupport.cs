using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.Tools.VerificationServices;
using System;

namespace Ralvatix.ObjectModel.WebServices.VerificationServices
{
    /// <summary>
    /// Поставщик поддержки верификации для <see cref="WebSvcManager"/>.
    /// </summary>			
    public class WebSvcManagerVerificationSupport: IVerificationSupportProvider
    {
        /// <summary>
        /// Регистрирует этот поставщик в <see cref="VerificationManager"/>.
        /// </summary>
        public static void Register()
        {
            // Registered per ServiceDescriptor, so service troubles are grouped under their
            // manager's group.
            VerificationManager.RegisterVerificationSupport(
                typeof(ServiceDescriptor),
                new WebSvcManagerVerificationSupport());
        }

        #region IVerificationSupportProvider Members

        /// <summary>
        /// Возвращает идентификатор для указанного объекта верификации.
        /// </summary>
        /// <param name="target">Объект верификации.</param>
        /// <returns>  
        /// Для <see cref="ServiceDescriptor"/>: <see cref="WebSvcManagerTroubleGroup.GroupId"/>.<br/>
        ///	Во всех остальных случаях: <see cref="Guid.Empty"/>.
        /// </returns>
        public virtual Guid GetGroupId(object target)
        {
            // Null is rejected here, but non-service targets get Guid.Empty, meaning no group.
            if (target == null)
            {
                throw new ArgumentNullException("target", Strings.ArgumentNull);
            }

            if (target is ServiceDescriptor)
            {
                return WebSvcManagerTroubleGroup.GroupId;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Создает группу для указанного <paramref name="target"/>.
        /// </summary>
        /// <param name="target"><see cref="ServiceDescriptor"/>.</param>
        /// <returns><see cref="WebSvcManagerTroubleGroup"/>.</returns>
        public virtual TroubleGroup CreateGroup(Object target)
        {
            // Assumes the target is a ServiceDescriptor. A manager that is not a WebSvcManager
            // passes null, which the group constructor rejects.
            return new WebSvcManagerTroubleGroup(((ServiceDescriptor)target).OwnerManager as WebSvcManager);
        }

        /// <summary>
        /// Возвращает полное имя для указанного <paramref name="target"/>.
        /// </summary>
        /// <param name="target">
        /// Объект верификации.
        /// </param>
        /// <returns>
        /// Значение <see cref="Resources.Strings.WebSvcManager"/>.
        /// </returns>
        public virtual string GetFullName(Object target)
        {
            // Every target gets the same name, regardless of which service it is.
            return Strings.WebSvcManager;
        }

        #endregion
    }
}
