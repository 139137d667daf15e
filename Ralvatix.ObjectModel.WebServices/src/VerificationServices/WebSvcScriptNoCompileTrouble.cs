using System.Resources;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Design;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.VerificationServices;
using System;
using System.ComponentModel;
#if DEBUG
#endif

namespace Ralvatix.ObjectModel.WebServices.VerificationServices
{
    /// <summary> 
    /// Описывает проблему скрипта Web-службы, который не компилируется.
    /// </summary>                      
    /// <overrides>
    /// <see cref="Trouble"/>.
    /// </overrides>
    public class WebSvcScriptNoCompileTrouble : Trouble
    {
        #region Fields

        private readonly ServiceDescriptor m_webservice;
        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Создает и инициализирует новый <see cref="WebSvcScriptNoCompileTrouble"/>.
        /// </summary>
        /// <param name="name">Краткое описание проблемы.</param>
        /// <param name="description">Детальное описание проблемы.</param>
        /// <param name="details">Подробная информация о проблеме.</param>
        /// <param name="webservice">Проблемная Web-служба.</param>
        public WebSvcScriptNoCompileTrouble(string name, string description, string details, ServiceDescriptor webservice)
            : base(name, description, details)
        {
            m_webservice = webservice;
            if (m_webservice.OwnerManager != null)
            {
                m_webservice.OwnerManager.ServicesCollectionChanged += OnCollectionChanged;
            }
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Возвращает <see cref="ServiceDescriptor"/>. 
        /// </summary>
        public ServiceDescriptor Service
        {
            get
            {
                return m_webservice;
            }
        }

        /// <summary> 
        /// Определяет наличие возможности для автоматического исправления этой проблемы.             
        /// </summary>                            
        /// <overrides>
        /// <see cref="Trouble"/>. 
        /// </overrides> 
        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }        
        #endregion // Properties

        #region Methods

        /// <summary>
        /// Открывает редактор скрипта Web-службы с синтаксическими ошибками.
        /// </summary>        
        /// <overrides>
        /// <see cref="Trouble"/>.
        /// </overrides>
        public override void Fix()
        {
            if ((Service == null) ||
                (Service.Owner == null) ||
                !(Service.Owner.Owner is Ralvatix.ObjectModel.ProjectManaging.IProjectItem) ||
                !((Ralvatix.ObjectModel.ProjectManaging.IProjectItem)Service.Owner.Owner).IsDesignMode)
            {
                return;
            }

            IWnd wnd = Shell.Instance.GetWnd(Service);
            if (wnd != null)
            {
                wnd.Show();
            }
            else
            {
                new WebSvcScriptTextEditorView(Service);
            }
        }

        private void OnCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if ((e.Action == CollectionChangeAction.Remove) && (e.Element == m_webservice))
            {
                Owner.Troubles.Remove(this);
            }
        }

        /// <summary>
        /// Удаляет связь между <see cref="WebSvcScriptNoCompileTrouble"/> и событием,
        /// вызываемым при изменении коллекции Web-служб.
        /// </summary>                                
        /// <seealso cref="IDisposable.Dispose">
        /// См. <see cref="IDisposable.Dispose"/>.
        /// </seealso>
        /// <overrides> 
        /// <see cref="IDisposable"/> <see cref="IDisposable.Dispose"/>.
        /// </overrides> 
        public override void Dispose()
        {
            try
            {
                if (m_webservice.OwnerManager != null)
                {
                    m_webservice.OwnerManager.ServicesCollectionChanged -= OnCollectionChanged;
                }
            }
            finally
            {
                base.Dispose ();
            }
        }
        #endregion // Methods
    }
}
