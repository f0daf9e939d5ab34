/*
 * Switches a USB-connected Android device to ADB over Wi-Fi by running a fixed sequence of adb
 * commands through cmd. Main sends each command to StartProcess, which prints and returns the
 * command's standard output. The output of the wlan0 address query is parsed for its first "inet "
 * address, which is then passed to adb connect. The order matters, because the device must be in
 * TCP mode before its address is read and connected to.
 */
using System;
using System.Diagnostics;
using System.Net;

namespace AdbWifi
{
    class Program
    {
        /// <summary>
        /// Main Function
        /// </summary>
        /// <param name="args">Command line arguments (unused)</param>
        static void Main(string[] args)
        {
            // 1/ Adb playground
            // adb.exe tcpip 5555
            string adb_tcpip = "adb tcpip 5555";

            // 2/ Find android's IP 
            string adb_getip = "adb shell ip addr show wlan0";

            // 3/ Connect to Android using IP address
            string adb_connect = "adb connect ";

            Console.WriteLine("---- WIFI ADB ----");
            // 1/
            Console.WriteLine("1/ Adb devices ");
            StartProcess("adb devices");
            // 2/
            Console.WriteLine("2/ " + adb_tcpip);
            StartProcess(adb_tcpip);

            //wait a few seconds switching to tcp mode
            Console.WriteLine("... Waiting while switching to TcpIp mode....");
            DateTime start = DateTime.Now;
            // Gives the device three seconds to switch to TCP mode before it is queried again.
            while (DateTime.Now - start < TimeSpan.FromSeconds(3))
            {
                // Empty loop, just wait
            }

            // 3/
            Console.WriteLine("3/" + adb_getip);
            // The output is printed once inside StartProcess and again on the next line.
            string IpResult = StartProcess(adb_getip);
            Console.WriteLine(IpResult);

            //extract ip
            if (IpResult.Length > 0 && IpResult.IndexOf("inet ") >= 0 && IpResult.IndexOf("/", IpResult.IndexOf("inet ") + 5) >= 0)
            {
                //using string functions (IndexOf & Substring)
                int pos0 = IpResult.IndexOf("inet ") + 5;
                int pos1 = IpResult.IndexOf("/", pos0);
                IpResult = IpResult.Substring(pos0, pos1 - pos0);

                IPAddress address;
                // Only text that parses as an address reaches adb connect; anything else falls
                // through to the error message.
                if (IPAddress.TryParse(IpResult.Trim(), out address))
                {
                    IpResult = address.ToString();

                    Console.WriteLine("4/" + adb_connect + IpResult);
                    StartProcess(adb_connect + IpResult);
                    Console.WriteLine("5/ Adb devices ");
                    StartProcess("adb devices");

                    Console.WriteLine("\nDONE!");
                    Console.WriteLine("---- WIFI ADB: Done----");
                }
                else
                {
                    Console.WriteLine("Error: Could not get the device IP.");
                }
            }
            else
            {
                Console.WriteLine("Error: Could not get the device IP.");
            }
            // Keeps the console open until a key is pressed, on success and on error.
            Console.ReadKey();
        }

        /// <summary>
        /// Executes a process and returns the result
        /// </summary>
        /// <param name="command">Command line passed to cmd</param>
        /// <returns>The process's standard output</returns>
        private static string StartProcess(string command)
        {
            // "/c" makes cmd run the command line and then exit, so WaitForExit returns.
            var procStartInfo = new ProcessStartInfo("cmd", "/c " + command);
            procStartInfo.RedirectStandardOutput = true;
            // Output redirection requires UseShellExecute to be false.
            procStartInfo.UseShellExecute = false;
            procStartInfo.CreateNoWindow = true;
            using (Process proc = new Process())
            {
                proc.StartInfo = procStartInfo;
                proc.Start();
                proc.WaitForExit();

                var result = proc.StandardOutput.ReadToEnd();
                //Show results
                Console.WriteLine(result);
                return result;
            }
        }
    }
}
