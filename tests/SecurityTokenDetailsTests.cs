/*
 * Checks how SecurityTokenDetails reads its expiry, either from a DateTime or from a UTC string in
 * two formats. It also checks how IsExpired treats past, unreadable and UTC times, and which
 * missing parts the constructor rejects.
 */
using System;
using Dradatix.Core.Services.Model;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")] // one of its tests changes the local time zone
    public class SecurityTokenDetailsTests
    {
        [Theory]
        [InlineData("yyyy-MM-ddTHH:mm:ss.fffZ")]
        [InlineData("yyyy-MM-ddTHH:mm:ssZ")]
        public void ExpiryString_IsReadInEitherFormat(string format)
        {
            DateTime expiry = DateTime.UtcNow.AddHours(1);
            var token = new SecurityTokenDetails(StandIn.Assertion(), "cHJvb2Y=", expiry.ToString(format));

            // Both sides are cut to whole seconds in UTC, so the format with milliseconds and the
            // one without compare equal to the same expiry.
            Assert.Equal(expiry.ToString("yyyy-MM-ddTHH:mm:ss"), token.ExpiryDateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss"));
            Assert.False(token.IsExpired());
        }

        [Fact]
        public void PastOrUnreadableExpiry_IsExpired()
        {
            Assert.True(new SecurityTokenDetails(StandIn.Assertion(), "cHJvb2Y=", DateTime.Now.AddSeconds(-1)).IsExpired());
            // An expiry string that cannot be parsed does not throw; the token is treated as
            // expired.
            Assert.True(new SecurityTokenDetails(StandIn.Assertion(), "cHJvb2Y=", "next week").IsExpired());
        }

        [Fact]
        public void UtcExpiry_IsComparedInUtcAwayFromUtc()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // Setting TZ and clearing TimeZoneInfo's cache makes the process use a local zone
                // hours away from UTC. Against a 30-minute margin, a UTC time misread as local
                // would flip each result.
                Environment.SetEnvironmentVariable("TZ", "Australia/Sydney");
                TimeZoneInfo.ClearCachedData();

                Assert.False(new SecurityTokenDetails(StandIn.Assertion(), "cHJvb2Y=", DateTime.UtcNow.AddMinutes(30)).IsExpired());
                Assert.True(new SecurityTokenDetails(StandIn.Assertion(), "cHJvb2Y=", DateTime.UtcNow.AddMinutes(-30)).IsExpired());
                Assert.False(new SecurityTokenDetails(StandIn.Assertion(), "cHJvb2Y=", DateTime.UtcNow.AddMinutes(30).ToString("yyyy-MM-ddTHH:mm:ssZ")).IsExpired());
            }
            finally
            {
                // The saved TZ is restored even when it was unset, and clearing the cache again
                // keeps the changed zone out of later tests.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void MissingParts_AreRejected()
        {
            // An empty proof token or an empty expiry string counts as missing, like a null
            // assertion, whereas a non-empty unreadable expiry is accepted.
            Assert.Throws<ArgumentNullException>(() => new SecurityTokenDetails(StandIn.Assertion(), "", DateTime.Now));
            Assert.Throws<ArgumentNullException>(() => new SecurityTokenDetails(null, "cHJvb2Y=", DateTime.Now));
            Assert.Throws<ArgumentNullException>(() => new SecurityTokenDetails(StandIn.Assertion(), "cHJvb2Y=", ""));
        }
    }
}
