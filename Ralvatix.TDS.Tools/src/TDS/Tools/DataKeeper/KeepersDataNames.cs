/*
 * Gives the keeper's setting, tag and tag-attribute names their values from EDefault, so each
 * entry equals the EDefault member it is assigned.
 */
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.DataKeeper
{
    /// <summary>
    /// Tags of the keeper settings.
    /// </summary>
    internal enum Tag
    {
        KeeperTag = EDefault.Tag,
        KeeperTagAttribute = EDefault.Attribute
    }

    /// <summary>
    /// Attributes of the keeper settings, of its tags and of their attributes.
    /// </summary>
    internal enum Attribute
    {
        DataProvider = EDefault.DBProvider,
        ConnectionString = EDefault.ConnectionString,
        RetryConnectionInterval = EDefault.KeeperRetryConnectionInterval,
        RetryOperationExecutingInterval = EDefault.KeeperRetryOperationExecutingInterval,
        OverflowBorder = EDefault.KeeperOverflowBorder,
        InputsInquiryInterval = EDefault.KeeperInputsInquiryInterval,
        StorageVersionNumber = EDefault.KeeperStorageVersionNumber,
        StorageSettings = EDefault.KeeperStorageSettings,

        /// <summary>
        /// The entries from here down name parts of a keeper tag and of its attributes, not the
        /// keeper's connection settings.
        /// </summary>
        ID = EDefault.ID,
        Name = EDefault.Name,
        InputName = EDefault.sInputName,
        Code = EDefault.Code,
        DataType = EDefault.vDataTypeID,
        /// <summary>
        /// IsSaveTag and IsSave take two different EDefault members, one for a tag and one for a
        /// tag attribute.
        /// </summary>
        IsSaveTag = EDefault.IsSave,

        Type = EDefault.Type,
        OrderNumber = EDefault.SortOrder,
        IsSave = EDefault.KeeperTagAttributeIsSave,
        IsTrend = EDefault.KeeperTagAttributeIsTrend
    }
}
