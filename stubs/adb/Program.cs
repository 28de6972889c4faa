// Stand-in for an Android device on adb: it is not adb and talks to no device. It answers the
// commands that PluginDeviceWindow runs from device.prop beside adb.exe (lines key=value; a line
// su=PATH makes the device rooted). Without device.prop no device is attached.
using System;
using System.IO;

namespace AdbStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string prop = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.prop");
            string command = string.Join(" ", args);

            if (command == "devices")
            {
                Console.WriteLine("List of devices attached");
                if (File.Exists(prop))
                    Console.WriteLine("STANDIN\tdevice");
                Console.WriteLine();
                return 0;
            }
            if (!File.Exists(prop))
            {
                Console.Error.WriteLine("error: no devices/emulators found");
                return 1;
            }
            if (args.Length == 3 && args[0] == "shell" && args[1] == "getprop")
            {
                Console.WriteLine(Read(prop, args[2]) ?? "");
                return 0;
            }
            if (command == "shell which su")
            {
                string su = Read(prop, "su");
                if (su == null)
                    return 1;
                Console.WriteLine(su);
                return 0;
            }
            Console.Error.WriteLine("adb stand-in: unsupported command: " + command);
            return 1;
        }

        static string Read(string prop, string key)
        {
            foreach (string line in File.ReadAllLines(prop))
            {
                int equals = line.IndexOf('=');
                if (equals > 0 && line.Substring(0, equals).Trim() == key)
                    return line.Substring(equals + 1).Trim();
            }
            return null;
        }
    }
}
