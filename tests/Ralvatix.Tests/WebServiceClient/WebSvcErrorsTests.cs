using Ralvatix.Clients.WebServiceClient;
using Xunit;

namespace Ralvatix.Tests.WebServiceClient
{
    // The severity of a status code comes from its top two bits, through 041's WtWebSvcErrors as
    // the WideTrack web service reports its codes.
    public class WebSvcErrorsTests
    {
        [Fact]
        public void SeverityComesFromTheTopTwoBits()
        {
            var errors = (WebSvcErrors)typeof(Ralvatix.ObjectModel.WebServiceWideTrack.AssemblyInitializer).Assembly
                .GetType("Ralvatix.ObjectModel.WebServiceWideTrack.Errors.WtWebSvcErrors").GetField("Instance").GetValue(null);
            Assert.Equal(WebSvcErrorSeverity.Information, errors.GetSeverity(0x40000001));
            Assert.True(errors.IsSucceeded(0x40000001));
            Assert.Equal(WebSvcErrorSeverity.Warning, errors.GetSeverity(unchecked((int)0x80040001)));
            Assert.True(errors.IsFailed(unchecked((int)0x80040001)));
            Assert.Equal("Error", errors.GetSeverityName(unchecked((int)0xC0040001)));
            Assert.Equal("http://plant01/", WebSvcUtilities.ConvertToUriString("plant01"));
        }
    }
}
