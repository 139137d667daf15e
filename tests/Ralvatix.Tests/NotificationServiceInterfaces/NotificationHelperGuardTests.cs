using System;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Xunit;

namespace Ralvatix.Tests.NotificationServiceInterfaces
{
    // The facades forward to the helper that 027's initializer installs; before that, each call is refused
    // with the localized text, and a null helper is never taken.
    public class NotificationHelperGuardTests
    {
        [Fact]
        public void EmailCallsBeforeInitializeAreRefused()
        {
            var e = Assert.Throws<NotificationException>(() => EmailNotificationHelper.ClearEmailMessages(null));
            Assert.Equal("Email sending helper is not initialized.", e.Message);
            Assert.ThrowsAny<ArgumentException>(() => EmailNotificationHelper.Initialize(null));
        }

        [Fact]
        public void SmsCallsBeforeInitializeAreRefused()
        {
            var e = Assert.Throws<NotificationException>(() => SmsNotificationHelper.GetModemNames(null));
            Assert.Equal("SMS sending helper is not initialized.", e.Message);
            Assert.ThrowsAny<ArgumentException>(() => SmsNotificationHelper.Initialize(null));
        }
    }
}
