/*
 * Checks the two first-run outcomes of the licence check: an empty serial starts a trial whose
 * message begins with its end date, and a serial with no reachable licence server is refused with
 * a non-empty message. LastLicenseCheckOk is read afterwards for each licence kind, so the result
 * of the check is kept between calls.
 */
using Xunit;

namespace VelsaDex.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void NewUserWithoutSerialRunsTheTrial()
        {
            string message;
            Assert.True(Licensing.InitialiseLicenceCheck("", Licensing.UPN, Licensing.WallboardLicense, "", out message));
            Assert.StartsWith("Trial running until: ", message);
            Assert.True(Licensing.LastLicenseCheckOk(Licensing.WallboardLicense));
        }

        [Fact]
        public void SerialWithoutLicenceServerIsRefusedWithItsMessage()
        {
            string message;
            Assert.False(Licensing.InitialiseLicenceCheck("SERIAL-1", Licensing.UPN, Licensing.APILicence, "", out message));
            Assert.False(string.IsNullOrEmpty(message));
            Assert.False(Licensing.LastLicenseCheckOk(Licensing.APILicence));
        }
    }
}
