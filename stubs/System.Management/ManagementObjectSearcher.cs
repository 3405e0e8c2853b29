// Stand-in for WMI's System.Management (Mono does not implement it): only what DetectGPUs calls.
// It answers "SELECT * FROM Win32_VideoController" from this machine's display devices, read from Linux sysfs
// (PCI devices of class 0x03xx, in the folder WMI_PCI_DEVICES names, else /sys/bus/pci/devices), in address order;
// other queries yield no objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        static string PciDevicesFolder { get { return Environment.GetEnvironmentVariable("WMI_PCI_DEVICES") ?? "/sys/bus/pci/devices"; } }
        readonly string _sQuery;

        public ManagementObjectSearcher(string queryString)
        {
            _sQuery = queryString;
        }

        public IEnumerable<ManagementObject> Get()
        {
            List<ManagementObject> result = new List<ManagementObject>();
            if (_sQuery == null || _sQuery.IndexOf("Win32_VideoController", StringComparison.OrdinalIgnoreCase) < 0 || !Directory.Exists(PciDevicesFolder))
                return result;
            string[] devices = Directory.GetDirectories(PciDevicesFolder);
            Array.Sort(devices, StringComparer.Ordinal);
            foreach (string device in devices)
            {
                string pciClass = ReadValue(device, "class");
                if (pciClass == null || !pciClass.StartsWith("0x03"))
                    continue;
                // Each object carries only Description and CurrentBitsPerPixel, while WMI's
                // Win32_VideoController has many more properties.
                ManagementObject videoController = new ManagementObject();
                videoController.Properties.Add(new PropertyData("Description", Describe(device)));
                // a controller that drives a display has a connected DRM connector
                videoController.Properties.Add(new PropertyData("CurrentBitsPerPixel", DrivesDisplay(device) ? (object)32u : null));
                result.Add(videoController);
            }
            return result;
        }

        static string ReadValue(string folder, string name)
        {
            string path = Path.Combine(folder, name);
            try { return File.Exists(path) ? File.ReadAllText(path).Trim() : null; }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        static string Describe(string device)
        {
            string label = ReadValue(device, "label");
            if (!string.IsNullOrEmpty(label))
                return label;
            string driver = null;
            foreach (string line in (ReadValue(device, "uevent") ?? "").Split('\n'))
                if (line.StartsWith("DRIVER="))
                    driver = line.Substring("DRIVER=".Length);
            string id = ReadValue(device, "vendor") + ":" + ReadValue(device, "device");
            return driver != null ? driver + " (" + id + ")" : "PCI display controller " + id;
        }

        static bool DrivesDisplay(string device)
        {
            string drm = Path.Combine(device, "drm");
            if (!Directory.Exists(drm))
                return false;
            foreach (string card in Directory.GetDirectories(drm, "card*"))
                foreach (string connector in Directory.GetDirectories(card, "card*-*"))
                    if (ReadValue(connector, "status") == "connected")
                        return true;
            return false;
        }
    }

    public class ManagementObject
    {
        /// <summary>
        /// Unlike System.Management's ManagementObject, which also reads properties by name through
        /// an indexer, this stub gives only this collection.
        /// </summary>
        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();
    }

    public class PropertyDataCollection : IEnumerable
    {
        readonly List<PropertyData> _properties = new List<PropertyData>();

        internal void Add(PropertyData property) { _properties.Add(property); }

        public IEnumerator GetEnumerator() { return _properties.GetEnumerator(); }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
