/*
 * Supplies the general property sheet for one web service descriptor. CreateParentSheet creates
 * the WebServiceControl on demand, and a change to the descriptor's Name raises
 * NotifySheetChanged. The Icon getter turns the descriptor's small image-list picture into an
 * Icon, caches it by image index, and frees the temporary native handle. Switching away from a tab
 * is allowed only when CheckSheet accepts it.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using ResLoader = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServiceBase.Design.ServiceEditor;

#endregion

namespace Ralvatix.ObjectModel.WebServiceBase.Editors
{
    public class WebServiceSheetController :
        BaseSheetController, IWebServiceSheetController, ITabPropertyController
    {
        #region Private members

        private ServiceDescriptor    m_Service;
        private WebServiceControl m_WebServiceControl;
        private System.Drawing.Icon m_Icon;
        /// <summary>
        /// -1 matches no image index, so the first Icon read that finds a view controller builds
        /// the icon.
        /// </summary>
        private int m_IconIndex = -1;

        /// <summary>
        /// Frees the native icon handle that Bitmap.GetHicon creates, which the Icon wrapper made
        /// from it does not release.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        #endregion

        #region Construct

        public WebServiceSheetController(
            ServiceDescriptor service, bool isReadOnly) : base(isReadOnly)
        {
            Constraints.CheckNotNull(service, "service");

            m_Service = service;
            // Removed in Dispose.
            m_Service.PropertyChanged += Service_PropertyChanged;
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            m_Service.PropertyChanged -= Service_PropertyChanged;
            m_WebServiceControl = null;
            base.Dispose();
        }

        #endregion

        #region Service events handlers

        /// <summary>
        /// Only a Name change on a service descriptor triggers NotifySheetChanged; other properties
        /// and other senders are ignored.
        /// </summary>
        public void Service_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (! (sender is IWebSvcServiceDescriptor))
                return;

            if (! e.PropertyName.Equals(@"Name"))
                return;

            this.NotifySheetChanged();
        }

        #endregion

        #region BaseSheetController overrides

        public override string Description
        {
            get
            {
                return Resources.Strings.WebService;
            }
        }

        public override Icon Icon
        {
            get
            {
                // When the descriptor has no view controller, a fixed resource icon is returned,
                // and nothing is cached.
                ViewController vc = ViewController.GetViewController(m_Service);
                if (vc != null)
                {
                    // The icon is built once per icon index and reused on later reads.
                    if (m_Icon == null || m_IconIndex != vc.SmallIconIndex)
                    {
                        // The using disposes the bitmap once its icon handle has been made.
                        using (Bitmap bmp = (Bitmap)ViewController.SmallImageList.Images[vc.SmallIconIndex])
                        {
                            IntPtr hIcon = bmp.GetHicon();
                            try
                            {
                                // Icon.FromHandle does not take ownership of hIcon, so a clone is
                                // kept and the temporary wrapper is disposed before the handle is
                                // destroyed.
                                using (System.Drawing.Icon tmp = System.Drawing.Icon.FromHandle(hIcon))
                                    m_Icon = (System.Drawing.Icon)tmp.Clone();
                            }
                            finally
                            {
                                // The copy owns its own handle. Under Mono the handle is no user32
                                // icon, and user32 has no DestroyIcon there.
                                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                                    DestroyIcon(hIcon);
                            }
                        }
                        // Recorded only after a successful build, so if the build throws, the next
                        // read tries again.
                        m_IconIndex = vc.SmallIconIndex;
                    }
                    return m_Icon;
                }
                else
                {
                    return ResLoader.GetIcon("WebSvcService.ico");
                }
            }
        }

        public override ISheetObject SheetObject
        {
            get
            {
                return m_Service as ISheetObject;
            }
        }

        protected override Control SheetObjectControl
        {
            get
            {
                return m_WebServiceControl;
            }
        }

        /// <summary>
        /// The created control is kept so that SheetObjectControl returns it; until this method
        /// runs, that property is null.
        /// </summary>
        public override ISheet CreateParentSheet()
        {
            m_WebServiceControl = new WebServiceControl(m_Service, this);
            return m_WebServiceControl;
        }

        #region ITabPropertyController Members

        /// <summary>
        /// Switching to a tab is always allowed; switching away depends on CheckSheet for the
        /// control being left.
        /// </summary>
        public bool BeforeSelectTabProperty(bool isSelecting,  ObjectTabData data, System.Windows.Forms.Control sheet)
        {
            if (isSelecting) 
                return true;

            return CheckSheet(sheet);
        }

        public void AfterSelectTabProperty(bool isSelected, ObjectTabData data, System.Windows.Forms.Control control)
        {
        }
        #endregion

        #endregion
    }
}
