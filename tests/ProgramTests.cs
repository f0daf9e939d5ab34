using System;
using System.Diagnostics;
using Xunit;

namespace AdbWifi.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Runs the built program in a terminal, as a user does, with the stand-ins on the PATH
        /// given to the tests; its standard input is closed so that the key wait ends.
        /// </summary>
        private static string Run(string wlanIp)
        {
            var info = new ProcessStartInfo("script", "-qec \"dotnet AdbWifi.dll\" /dev/null");
            info.WorkingDirectory = AppContext.BaseDirectory;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.Environment["ADB_WLAN_IP"] = wlanIp;
            using (Process proc = Process.Start(info))
            {
                proc.StandardInput.Close();
                string output = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void SwitchesDeviceToWifi()
        {
            string output = Run("127.0.0.5");
            Assert.Contains("4/adb connect 127.0.0.5", output);
            Assert.Contains("connected to 127.0.0.5:5555", output);
            Assert.Contains("---- WIFI ADB: Done----", output);
        }

        [Theory]
        [InlineData("")]
        [InlineData("bogus")]
        public void NoUsableAddressPrintsError(string wlanIp)
        {
            string output = Run(wlanIp);
            Assert.Contains("Error: Could not get the device IP.", output);
            Assert.DoesNotContain("adb connect", output);
        }
    }
}
