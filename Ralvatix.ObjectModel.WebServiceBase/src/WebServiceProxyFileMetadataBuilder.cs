/*
 * Sheet controller that lets the user edit common metadata and proxy file settings, then imports
 * the proxy file through the provider. One provider object serves as three views, so it must
 * implement the import and common-metadata interfaces as well as IWebMetadataProvider.
 * CreateParentSheet builds and links the two controls that GenerateByProxyFile and
 * SheetObjectControl rely on, so it must run before an import. Validate adds proxy and contract
 * checks to the base rules.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Ralvatix.Clients.WebServiceClient.Design;
using Ralvatix.Clients.WebServiceClient.Metadata.Builder;
using Ralvatix.Clients.WebServiceClient.Metadata.Import;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;


namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Sheet controller for edit common meta-information for system and proxy file loader.
    /// </summary>
    public class WebServiceProxyFileMetadataBuilder : BaseSheetController, IWebMetadataBuilder, IProxyFileMetadata, IMetadataBuilderController, IProxyFileBuilderController
    {
        #region ==[ Fields ]===============================================

        IWebMetadataProvider m_Provider;
        IProxyFileImportSupport m_Importer;
        ICommonMetadata m_CommonMetadata;
        WebMetadataBuilderControl m_MainControl;
        ProxyFileBuilderControl m_BuilderControl;

        string m_FileName;
        string m_ConfigFileName;
        /// <summary>
        /// Starts as UTF-8 until CodePage is set. GenerateByProxyFile turns this value into an
        /// Encoding with Encoding.GetEncoding.
        /// </summary>
        int m_FileCodePage = Encoding.UTF8.CodePage;

        #endregion

        #region ==[ Construction ]=========================================

        /// <summary>
        /// <para>Paramater must be instance of <see cref="IProxyFileImportSupport"/> and <see cref="ICommonMetadata"/>.</para>
        /// </summary>
        /// <param name="provider"><see cref="IWebMetadataProvider"/></param>
        public WebServiceProxyFileMetadataBuilder(IWebMetadataProvider provider)
            : base(false)
        {
            Constraints.CheckNotNull(provider, "provider");
            // The casts yield null when the provider lacks an interface, and that null is what
            // gets checked, under the interface's label rather than "provider".
            Constraints.CheckNotNull(provider as IProxyFileImportSupport, "importer");
            Constraints.CheckNotNull(provider as ICommonMetadata, "CommonMetadata");

            m_Provider = provider;
            m_Importer = provider as IProxyFileImportSupport;
            m_CommonMetadata = provider as ICommonMetadata;
        }

        /// <summary>
        /// Factory that also sets tracing and disables undo, so builders made here skip undo
        /// recording.
        /// </summary>
        public static IWebMetadataBuilder Create(IWebMetadataProvider provider)
        {
            var builder = new WebServiceProxyFileMetadataBuilder(provider);
            builder.TraceSource = WebServiceClientLog.Trace;
            builder.UndoPolicy = Ralvatix.Tools.UndoServices.UndoPolicy.Disabled;
            return builder;
        }
        #endregion
        
        #region ==[ IMetadataCommon and IProxyFileMetadata ]================

        public override void Dispose()
        {
            // After these references are cleared, SheetObjectControl returns null, and
            // GenerateByProxyFile can no longer reach the controls.
            m_BuilderControl = null;
            m_MainControl = null;
 	        base.Dispose();
        }
        /// <summary>
        /// <see cref="IProxyFileMetadata.FileName"/>
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        /// <summary>
        /// <see cref="IProxyFileMetadata.ConfigFileName"/>
        /// </summary>
        public string ConfigFileName
        {
            get { return m_ConfigFileName; }
            set { m_ConfigFileName = value; }
        }
        /// <summary>
        /// <see cref="IProxyFileMetadata.CodePage"/>
        /// <seealso cref="System.Text.Encoding.GetEncoding(int)" />
        /// </summary>
        public int CodePage
        {
            get { return m_FileCodePage; }
            set { m_FileCodePage = value; }
        }

        #endregion

        #region ==[ BaseSheetController ]==================================

        public override ISheetObject SheetObject
        {
            // Uses "as", so this returns null unless the instance implements ISheetObject.
            get { return this as ISheetObject; }
        }

        /// <summary>
        /// Top information control, created by <see cref="CreateParentSheet"/>.
        /// </summary>
        protected override Control SheetObjectControl
        {
            get
            {
                return m_MainControl;
            }
        }

        public override ISheet CreateParentSheet()
        {
            // The steps run in order: the builder control is created, then placed inside the main
            // control, and only then do both receive their metadata. The builder control gets this
            // object, whose FileName, ConfigFileName and CodePage it edits.
            m_MainControl = new WebMetadataBuilderControl(this);
            m_BuilderControl = new ProxyFileBuilderControl(this);
            m_MainControl.SetControl(m_BuilderControl);
            m_MainControl.SetMetadata(m_CommonMetadata, true);
            m_BuilderControl.SetMetadata(this);

            return m_MainControl;
        }

        /// <summary>
        /// Checks that proxy is set and that the current web service has contracts.
        /// </summary>
        public override bool Validate(ISheet sheet, bool isShowErrors)
        {
            // A failure in the base rules returns false at once, before the proxy and contract
            // checks.
            if (!base.Validate(sheet, isShowErrors))
                return false;

            var msgs = new List<string>();
            if (string.IsNullOrEmpty(m_CommonMetadata.Proxy))
                msgs.Add(Strings.MetaProxyNeeded);

            // Needs m_Provider.CurrentWebService to be set and to expose a ContractsCollection.
            if (m_Provider.CurrentWebService.ContractsCollection.Count == 0)
                msgs.Add(Strings.NoContracts);


            // Messages are collected so that a missing proxy and a missing contract are reported
            // together. When isShowErrors is false, the method just returns false.
            if (msgs.Count > 0)
            {
                if (isShowErrors)
                    ShowMessage(msgs, Strings.CheckDataCorrectness);

                return false;
            }
            else
                return true;
        }
        #endregion

        #region ==[ IProxyFileBuilderController, IMetadataBuilderController ]=====

        public void OnDataProxyFileReset()
        {
            m_Importer.Reset();
        }

        public void OnDataProxyFileSheetChanged()
        {
            NotifySheetChanged();
        }

        public bool ValidateFilePath(string path)
        {
            return PathUtilities.CheckPath(path, true);
        }

        /// <summary>
        /// Start information probing from proxy file to <see cref="IProxyFileImportSupport"/>.
        /// </summary>        
        /// <returns>true if loading succeed</returns>
        public bool GenerateByProxyFile()
        {
            // retrieve data from ProxyLoader sheet
            m_BuilderControl.GetMetadata(this);

            // An unsupported CodePage makes GetEncoding throw here, before the try, so that
            // exception reaches the caller unlogged and no Before or After hooks run.
            Encoding encoding = Encoding.GetEncoding(CodePage);
            bool isSucceed = false;
            try
            {
                // The common metadata is pushed with false before the import and pushed again with
                // true in the finally block.
                m_MainControl.SetMetadata(m_CommonMetadata, false);
                m_MainControl.BeforeGenerate();
                m_BuilderControl.BeforeGenerate();
                // Uses the file name, config file name and code page that GetMetadata has just
                // copied from the builder control.
                m_Importer.Import(m_FileName, m_ConfigFileName, encoding);
                isSucceed = true;
            }
            catch (Exception e)
            {
                // An exception from the Before hooks or from the import is logged and turns into a
                // false result.
                Log.TraceError(TraceSource, e, m_MainControl);
            }
            finally
            {
                // Runs even after a failure. The After hooks run in reverse order of the Before
                // hooks and receive the outcome.
                m_BuilderControl.AfterGenerate(isSucceed);
                m_MainControl.AfterGenerate(isSucceed);
                m_MainControl.SetMetadata(m_CommonMetadata, true);
            }

            // The sheet-changed notification is sent whether the import succeeded or failed.
            OnDataProxyFileSheetChanged();
            return isSucceed;
        }
        

        #endregion
        
    }

}
