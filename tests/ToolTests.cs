/*
 * Starts the app's tool executables from the test output's Tools folder under mono and checks what
 * they print. Run launches one tool with a chosen http_proxy, reads all its output and requires
 * exit code 0. The GPU test writes a temporary PCI device tree and publishes its folder through
 * WMI_PCI_DEVICES in the test process's environment. The started tool inherits that variable, and
 * the test clears both the variable and the folder afterwards.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    // J1, J2: the app's two tools, started as the app starts them: Tools/<name>.exe under Mono.
    public class ToolTests
    {
        internal static string Run(string tool, string httpProxy)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Tools", tool + ".exe"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Both spellings are removed so the tool sees only the proxy passed here; null leaves
            // it with none.
            info.EnvironmentVariables.Remove("http_proxy");
            info.EnvironmentVariables.Remove("HTTP_PROXY");
            if (httpProxy != null)
                info.EnvironmentVariables["http_proxy"] = httpProxy;
            using (Process process = Process.Start(info))
            {
                // Output is read to the end before waiting, so a full output pipe cannot block the
                // tool while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        // A PCI device folder as sysfs lays it out, for the WMI stand-in (WMI_PCI_DEVICES): an Intel display controller that
        // drives a display, a sound device, and an NVIDIA display controller that drives none.
        internal static string PciDevices(string folder)
        {
            // Each row is a device folder name followed by pairs of a relative file path and its
            // content, so the loop below steps by two from index 1.
            string[][] devices =
            {
                new[] { "0000:00:02.0", "class", "0x030000", "label", "Intel(R) UHD Graphics 630", "drm/card0/card0-HDMI-A-1/status", "connected" },
                new[] { "0000:00:1f.3", "class", "0x040300", "uevent", "DRIVER=snd_hda_intel" },
                new[] { "0000:01:00.0", "class", "0x030200", "uevent", "DRIVER=nvidia\nPCI_SLOT_NAME=0000:01:00.0", "vendor", "0x10de", "device", "0x1c8d",
                    "drm/card1/card1-DP-1/status", "disconnected" },
            };
            foreach (string[] device in devices)
                for (int i = 1; i < device.Length; i += 2)
                {
                    string path = Path.Combine(folder, device[0], device[i]);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // Every file ends with a newline; a uevent content with an embedded newline
                    // gives two lines.
                    File.WriteAllText(path, device[i + 1] + "\n");
                }
            return folder;
        }

        [Fact]
        public void DetectGPUsPrintsOneMarkedLinePerDisplayDevice()
        {
            string folder = Path.Combine(Path.GetTempPath(), "albevex-tests", Path.GetRandomFileName());
            System.Environment.SetEnvironmentVariable("WMI_PCI_DEVICES", PciDevices(folder));
            try
            {
                // The second expected line carries the uevent DRIVER value with the vendor and
                // device file contents.
                Assert.Equal("[x] Intel(R) UHD Graphics 630\n[ ] nvidia (0x10de:0x1c8d)\n", Run("DetectGPUs", null));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("WMI_PCI_DEVICES", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GetSystemProxyPrintsTheProxyOrNull()
        {
            Assert.Equal("127.0.0.1:3128", Run("GetSystemProxy", "http://127.0.0.1:3128").Trim());
            Assert.Equal("null", Run("GetSystemProxy", null).Trim());
        }
    }
}
