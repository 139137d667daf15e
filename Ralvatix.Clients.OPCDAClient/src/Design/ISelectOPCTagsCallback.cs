using System;
using System.Collections.Generic;

namespace Ralvatix.Clients.OPCDAClient.Design
{
    /// <summary>
    /// Defines the method used in design-time to select OPC tags.
    /// </summary>
    public interface ISelectOPCTagsCallback
    {  
        /// <summary>
        /// A branch is given as a list of path segments.
        /// </summary>
        IList<string> GetBranches(IList<string> branch);
        /// <summary>
        /// Per-tag failures come back through exceptions, alongside the returned list.
        /// </summary>
        IList<OPCItem> GetTags(IList<string> branch, out Exception[] exceptions);
        void VerifyTags(OPCItem[] items, int langId, out OPCItemResult[] result);
        IList<string> GetAccessPaths(string fullId, out Exception ex);
    }
}
