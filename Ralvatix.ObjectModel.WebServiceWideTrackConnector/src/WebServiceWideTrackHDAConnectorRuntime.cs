/*
 * Runtime side of the connector: it copies the design object's settings at construction, seeds the
 * system tag and hands out history readers for single tags through a WideTrack web service runtime
 * service. The connection to that service is bound when the project enters the Starting state, and
 * the reader queries use it afterwards. Both queries lock the instance, return null while the
 * system tag's Enabled attribute is false, and otherwise build a WtTagItem from the tag's
 * descriptor.
 */
using System;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    internal sealed class WebServiceWideTrackHDAConnectorRuntime : TaggedObjectRuntime, ICustomHistorySource2
    {
        #region Constants
        /// <summary>
        /// The design object installs a tag under this name and SetupSystemTag fills it, so both
        /// sides refer to this one constant.
        /// </summary>
        internal const string SYSTEM_TAG_NAME = "System";
        #endregion Constants

        #region Data Members
        /// <summary>
        /// Snapshots taken in the constructor; changes made to the design object afterwards do not
        /// reach this instance.
        /// </summary>
        private readonly WebServiceWideTrackHDAConnectorObject _connector;
        private readonly Guid _webServiceId;
        private readonly Guid _historicalEndPointId;
        private readonly TimeSpan _wideTrackProjectHolderTime;
        private readonly bool _writeDataRequired;

        /// <summary>
        /// Both stay null until SetupWTConnection runs on the Starting state.
        /// </summary>
        private IWtWebServiceConfiguration _wtWebServiceConfiguration = null;
        private IWtWebSvcRuntimeService _wtWebSvcRuntimeService = null;
        #endregion Data Members

        #region Constructor and Destructor
        /// <summary>
        /// Throws WebServiceWideTrackException when the node's stored object is null; a stored
        /// object of another type makes the cast throw instead.
        /// </summary>
        public WebServiceWideTrackHDAConnectorRuntime(Trees.TaggedObjectPrimaryTreeNode node) : base(node)
        {
            #region PreConditions
            Constraints.ParameterNotNull(node, "node");
            #endregion

            #region Prepare the accessible data members
            WebServiceWideTrackHDAConnectorObject connector = (WebServiceWideTrackHDAConnectorObject)(node.StoredObject);
            if (connector == null)
            {
                throw new WebServiceWideTrackException(Strings.FailedToGetWebServiceGroup);
            }

            _connector = connector;
            _webServiceId = _connector.WebServiceId;          
            _historicalEndPointId = _connector.HistoricalEndPointId;
            _wideTrackProjectHolderTime = _connector.WideTrackProjectHolderTime;
            _writeDataRequired = _connector.WriteDataRequired;
            #endregion Prepare the accessible data members

            this.IsAsyncSupported = true; /// Set true so that we can be called by ICustomHistorySource2

            SetupSystemTag();
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Only Starting does any work, and it runs before the base handler, so an exception from
        /// SetupWTConnection leaves base.OnDesignModeChanging uncalled.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            switch (state)
            {
                case ProjectItemState.Starting:
                    SetupWTConnection();
                    break;
                case ProjectItemState.Binding:
                    /// do nothing
                    break;
                case ProjectItemState.Clearing:
                    /// do nothing
                    break;
                case ProjectItemState.Creating:
                    /// do nothing
                    break;
                case ProjectItemState.Stopping:
                    /// do nothing
                    break;
                default:
                    /// do nothing
                    break;
            }

            base.OnDesignModeChanging(state);
        }       
        #endregion Public Methods

        #region ICustomHistorySource2 Members

        /// <summary>
        /// Example: with Enabled false on the system tag, the call returns null without touching
        /// the service. Otherwise it passes the descriptor's WideTrack id and full path, the
        /// attribute, the historical endpoint id, the write flag and the holder time to the
        /// service.
        /// </summary>
        public IHistorySyncReader QueryHistorySyncReader(string tag, string attribute)
        {
            lock(this)
            {
                // When the connector is disabled, return null
                if(!this.GetValue(WebServiceWideTrackHDAConnectorRuntime.SYSTEM_TAG_NAME, "Enabled").AsBoolean)
                {
                    return(null);
                }

                WebServiceWideTrackHDATagDescriptor tagDescriptor = 
                    (WebServiceWideTrackHDATagDescriptor)_connector.TagDescriptors[tag];

                WtTagItem item = new WtTagItem(
                    tagDescriptor.WideTrackTagId,
                    tagDescriptor.FullPath);
                return(_wtWebSvcRuntimeService.QueryEndpointHistoricalSyncReader(_historicalEndPointId, item, attribute, _writeDataRequired, _wideTrackProjectHolderTime));
            }
        }

        /// <summary>
        /// Always True for the WebService connector type
        /// </summary>
        public Boolean IsAsyncSupported
        {
            get;
            private set;
        }

        /// <summary>
        /// Same steps as QueryHistorySyncReader, but it asks the service for an async reader.
        /// </summary>
        public IHistoryAsyncReader QueryHistoryAsyncReader(string tag, string attribute)
        {
            lock (this)
            {
                // When the connector is disabled, return null
                if (!this.GetValue(WebServiceWideTrackHDAConnectorRuntime.SYSTEM_TAG_NAME, "Enabled").AsBoolean)
                {
                    return (null);
                }

                WebServiceWideTrackHDATagDescriptor tagDescriptor =
                    (WebServiceWideTrackHDATagDescriptor)_connector.TagDescriptors[tag];

                WtTagItem item = new WtTagItem(
                    tagDescriptor.WideTrackTagId,
                    tagDescriptor.FullPath);
                return (_wtWebSvcRuntimeService.QueryEndpointHistoricalAsyncReader(_historicalEndPointId, item, attribute, _writeDataRequired, _wideTrackProjectHolderTime));
            }
        }

        #endregion ICustomHistorySource2 Members
        
        #region Private Methods

        /// <summary>
        /// Initial system tag values: Enabled comes from the design object, ConnectorName from its
        /// full name, and the error message starts empty with IsError false.
        /// </summary>
        private void SetupSystemTag()
        {
            SetValueInternal(
                SYSTEM_TAG_NAME,
                "Enabled",
                new AttributeValue(
                    _connector.Enabled),
                false);
            SetValueInternal(
                SYSTEM_TAG_NAME,
                "ConnectorName",
                new AttributeValue(
                    _connector.FullName),
                false);
            SetValueInternal(
                SYSTEM_TAG_NAME,
                "ErrorMessage",
                new AttributeValue(
                    String.Empty),
                false);
            SetValueInternal(
                SYSTEM_TAG_NAME,
                "IsError",
                new AttributeValue(
                    false),
                false);
        }

        /// <summary>
        /// Throws WebServiceWideTrackException when the manager or the runtime service for
        /// _webServiceId is missing; a service of another kind makes the cast throw.
        /// </summary>
        private void SetupWTConnection()
        {
            IWebSvcManager webSvcManager = _connector.GetWebServiceManager();
            if (webSvcManager == null)
            {
                throw (new WebServiceWideTrackException(Strings.WebServiceManagerNotFound));
            }

            _wtWebSvcRuntimeService = (IWtWebSvcRuntimeService)webSvcManager.Runtime.Services[_webServiceId];

            if (_wtWebSvcRuntimeService == null)
            {
                throw (new WebServiceWideTrackException(String.Format(Strings.WebServiceNotFound, _webServiceId)));
            }

            // A configuration left from an earlier start is disposed before it is replaced.
            if (_wtWebServiceConfiguration != null)
            {
                _wtWebServiceConfiguration.Dispose();
            }

            _wtWebServiceConfiguration = (IWtWebServiceConfiguration)webSvcManager.Services[_webServiceId].GetService(typeof(IWtWebServiceConfiguration));

        }

        #endregion
    }
}
