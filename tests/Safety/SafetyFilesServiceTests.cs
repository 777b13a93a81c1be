/*
 * Checks that the safety module's files service returns the id 46 only for CfgSafetyCustomVar, and
 * null for any other file name or when no argument is given.
 */
using Xunit;

namespace OpalDtm.Tests.Safety
{
    // J50: the safety module's file ids (005).
    public class SafetyFilesServiceTests
    {
        [Fact]
        public void OnlyTheCustomVariablesFileHasAnId()
        {
            var host = TestHost.Start();

            Assert.Equal(new object[] { 46 }, host.Run("Drive/OB3", "SafetyFilesService", "CfgSafetyCustomVar"));
            Assert.Null(host.Run("Drive/OB3", "SafetyFilesService", "CfgSafetyConfigurationVar"));
            Assert.Null(host.Run("Drive/OB3", "SafetyFilesService"));
        }
    }
}
