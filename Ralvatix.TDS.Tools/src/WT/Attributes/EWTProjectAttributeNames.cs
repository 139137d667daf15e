using Ralvatix.WT.Tools;

namespace Ralvatix.WT.Attributes
{
    /// <summary>
    /// Names of the tags and attributes of project items (web values, change polling), as numbers
    /// of the <see cref="DefaultNamespace"/> name table.
    /// </summary>
    public enum EWTProjectAttributeNames
    {
        Name = EDefault.Name,
        Value = EDefault.Value,
        Tag = EDefault.Tag,
        Attribute = EDefault.Attribute,
        ErrorCode = EDefault.ErrorCode,
        IsReadOnly = EDefault.FlagIsReadOnly,
        DataType = EDefault.DataType,
        TagSystemId = EDefault.TagSystemId,
        TagValue = EDefault.WTWebValue,
        TagValueId = EDefault.TagValueId,
        TagValueError = EDefault.TagValueError,
        TimeStamp = EDefault.TimeStamp,
        AttributeValue = EDefault.WTWebTagAttributeValue,
        AttributeValueWrite = EDefault.WTWebTagAttributeValueWrite,

        FromCommand = EDefault.FromCommand,
        TransactionGetState = EDefault.TransactionGetState,
        TransactionGetTree = EDefault.TransactionGetTree,
        StateLast = EDefault.StateLast,
        LastModified = EDefault.LastModified,
        File = EDefault.File,
        UpdateUser = EDefault.UpdateUser
    }
}
