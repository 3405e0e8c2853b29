/*
 * Queries WMI for each video controller and prints one line per adapter, checked when it reports a
 * current colour depth, then its description.
 */
using System;
using System.Management;

namespace ConsoleApplication2
{
    class Program
    {
        static void Main(string[] args)
        {
            ManagementObjectSearcher searcher =
    new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");

            foreach (ManagementObject share in searcher.Get())
            {
                bool active = false;
                string name = "";
                foreach (PropertyData PC in share.Properties)
                {
                    if (PC.Name == "CurrentBitsPerPixel")
                    {
                        // Only a non-null CurrentBitsPerPixel counts as active; the number itself
                        // is not used.
                        active = PC.Value != null;
                    }
                    if (PC.Name == "Description")
                    {
                        // A null Description prints as the text "null", while a missing property
                        // leaves the name empty.
                        name = PC.Value != null ? PC.Value.ToString() : "null";
                    }
                }

                // For example, an active adapter prints "[x] " followed by its description, and an
                // inactive one prints "[ ] " followed by its description.
                String content = "[" + (active? "x":" ") + "] " + name;
                System.Console.WriteLine(content);
            }
        }
    }
}
