/*
 * Declares the calls a controller needs to build a client from a typed address: reset, sheet
 * change, address checking and conversion, listing binding and behavior names, and generation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Clients.WebServiceClient.Resources;

namespace Ralvatix.Clients.WebServiceClient.Design
{
    #region Interfaces

#pragma warning disable 1591

    public interface IUriBuilderController
    {
        void OnDataUriReset();

        void OnDataUriSheetChanged();

        bool ValidateUriAddress(string address);

        string ConvertToUriAddress(string text);

        /// <summary>
        /// Names are keyed by Guid, so two entries may share a display name.
        /// </summary>
        IDictionary<Guid, string> GetBindingNames();

        IDictionary<Guid, string> GetBehaviorNames();

        bool GenerateByUri();
    }

    #endregion Interfaces
}
