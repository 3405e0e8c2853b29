using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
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
            info.EnvironmentVariables.Remove("http_proxy");
            info.EnvironmentVariables.Remove("HTTP_PROXY");
            if (httpProxy != null)
                info.EnvironmentVariables["http_proxy"] = httpProxy;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void DetectGPUsPrintsOneMarkedLinePerDisplayDevice()
        {
            string output = Run("DetectGPUs", null);
            foreach (string line in output.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
                Assert.Matches(new Regex(@"^\[[x ]\] \S.*$"), line.TrimEnd('\r'));
        }

        [Fact]
        public void GetSystemProxyPrintsTheProxyOrNull()
        {
            Assert.Equal("127.0.0.1:3128", Run("GetSystemProxy", "http://127.0.0.1:3128").Trim());
            Assert.Equal("null", Run("GetSystemProxy", null).Trim());
        }
    }
}
