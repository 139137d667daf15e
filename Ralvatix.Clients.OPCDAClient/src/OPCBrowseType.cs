namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    /// A bitmask that files are used to filter the output of a browse function.
    /// </summary>
    public enum OPCBrowseType
    {
        /// <summary>
        /// The browse has not been started yet.
        /// </summary>
        None = 0,

        /// <summary>
        /// Returns branches that also match the optional filter criteria. If no other fields are set all branches in the current position are returned.
        /// </summary>
        Branch = 1,

        /// <summary>
        /// Returns leafs that match the accessRights and vtType filter and the optional filter criteria. If no other fields are set
        /// all leafs in the current position are returned.
        /// </summary>
        Leaf = 2,

        /// <summary>
        /// Returns branches and leafs that match the accessRights and vtType filter and the optional filter criteria.
        /// </summary>
        Flat = OPCBrowseType.Branch | OPCBrowseType.Leaf,
    };
}
