using System;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Tools;
using Xunit;

namespace Ralvatix.Tests.OPCDAClient
{
    // No OPC DA server object can be created under Mono here (COM activation), so the server, group
    // and shared-client jobs are not tested; see the notes file.
    public class OPCDAClientTests
    {
        [Fact]
        public void ItemTypesMapToAttributeValueCodesAndBack()
        {
            Assert.Equal(AttributeValue.TypeCode.Single, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.Single));
            Assert.Equal(AttributeValue.TypeCode.Byte, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.Byte));
            Assert.Equal(AttributeValue.TypeCode.Int32, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.UInt16));
            Assert.Equal(AttributeValue.TypeCode.Undefined, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.Empty));
            Assert.Equal(OPCItemType.Single, OPCItemTypeHelper.GetTypeIdFromAttributeValueTypeId(AttributeValue.TypeCode.Single));
            Assert.Equal(OPCItemType.Byte, OPCItemTypeHelper.GetTypeIdFromAttributeValueTypeId(AttributeValue.TypeCode.Byte));
            Assert.Equal(OPCItemType.Empty, OPCItemTypeHelper.GetTypeIdFromAttributeValueTypeId(AttributeValue.TypeCode.Decimal));
            Assert.Equal("Float", OPCItemTypeHelper.GetDisplayName(OPCItemType.Single));
        }

        [Fact]
        public void ServerThatCannotBeCreatedGivesOPCException()
        {
            Assert.Throws<OPCException>(() => new OPCServer(Guid.NewGuid()));
        }
    }
}
