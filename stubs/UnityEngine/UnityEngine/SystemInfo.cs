// Stand-in for UnityEngine.SystemInfo and UnityEngine.DeviceType (Unity engine): the machine's values where cheap, a stand-in graphics
// device whose name and vendor come from UNITY_GRAPHICS_DEVICE_NAME and UNITY_GRAPHICS_DEVICE_VENDOR (default: the stand-in renderer).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public sealed partial class SystemInfo
    {
        private static string s_DeviceModel;
        private static string s_DeviceUniqueIdentifier;

        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// Fixed to Desktop in this stub, whatever the machine. Unity reports the device's real
        /// kind, for example Handheld on phones and tablets.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        public static string deviceModel
        {
            get
            {
                if (s_DeviceModel == null)
                {
                    string product = ReadFirstLine("/sys/class/dmi/id/product_name");
                    string vendor = ReadFirstLine("/sys/class/dmi/id/sys_vendor");
                    s_DeviceModel = string.IsNullOrEmpty(product) ? "PC" : product + (string.IsNullOrEmpty(vendor) ? "" : " (" + vendor + ")");
                }
                return s_DeviceModel;
            }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceUniqueIdentifier == null)
                {
                    string seed = ReadFirstLine("/etc/machine-id") ?? Environment.MachineName;
                    using (SHA1 sha = SHA1.Create())
                    {
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(seed));
                        var sb = new StringBuilder();
                        foreach (byte b in hash)
                        {
                            sb.Append(b.ToString("x2"));
                        }
                        s_DeviceUniqueIdentifier = sb.ToString();
                    }
                }
                return s_DeviceUniqueIdentifier;
            }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }

        public static string processorType
        {
            get
            {
                try
                {
                    if (File.Exists("/proc/cpuinfo"))
                    {
                        foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
                        {
                            if (line.StartsWith("model name", StringComparison.Ordinal) && line.IndexOf(':') >= 0)
                            {
                                return line.Substring(line.IndexOf(':') + 1).Trim();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return "Unknown processor";
            }
        }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        // In megabytes.
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    if (File.Exists("/proc/meminfo"))
                    {
                        foreach (string line in File.ReadAllLines("/proc/meminfo"))
                        {
                            if (line.StartsWith("MemTotal:", StringComparison.Ordinal))
                            {
                                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                return (int)(long.Parse(parts[1]) / 1024);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // This stub gives a fixed 8192 MB when /proc/meminfo is missing or unreadable, as
                // on Windows or macOS. Unity reports the machine's real memory on every platform.
                return 8192;
            }
        }

        public static string graphicsDeviceName { get { return Environment.GetEnvironmentVariable("UNITY_GRAPHICS_DEVICE_NAME") ?? "Stand-in renderer"; } }
        public static string graphicsDeviceVendor { get { return Environment.GetEnvironmentVariable("UNITY_GRAPHICS_DEVICE_VENDOR") ?? "Stand-in"; } }
        /// <summary>
        /// This vendor ID, and the device ID, version string and video memory after it, are fixed
        /// values in this stub. Unity reports those of the actual graphics device.
        /// </summary>
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "Stand-in renderer 1.0"; } }
        public static int graphicsMemorySize { get { return 1024; } }

        private static string ReadFirstLine(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    string text = File.ReadAllText(path).Trim();
                    int newline = text.IndexOf('\n');
                    return newline >= 0 ? text.Substring(0, newline).Trim() : text;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
