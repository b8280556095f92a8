// Stand-in for the phone: starts the app from its launcher and reads the user's commands from standard input or a script.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Device
{
    public static class Program
    {
        /// <summary>
        /// Options: --set KEY=VALUE (an app setting written before start, repeatable), --data DIR (the
        /// phone's storage, kept between runs; default: data next to the program), --script FILE
        /// (commands to run instead of standard input), --log FILE (the system log, as logcat shows it),
        /// --network on|off|wifi|mobile|both (the phone's network when it starts; default Wi-Fi).
        /// </summary>
        public static int Main(string[] args)
        {
            List<KeyValuePair<string, string>> settings = new List<KeyValuePair<string, string>>();
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            string script = null;
            string network = "on";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--set":
                        int equals = args[i + 1].IndexOf('=');
                        settings.Add(new KeyValuePair<string, string>(args[i + 1].Substring(0, Math.Max(equals, 0)), args[i + 1].Substring(equals + 1)));
                        break;
                    case "--data":
                        data = args[i + 1];
                        break;
                    case "--script":
                        script = args[i + 1];
                        break;
                    case "--network":
                        network = args[i + 1];
                        break;
                    case "--log":
                        Trace.Listeners.Add(new TextWriterTraceListener(args[i + 1]));
                        Trace.AutoFlush = true;
                        break;
                    default:
                        Console.Error.WriteLine("usage: Device [--set KEY=VALUE]... [--data DIR] [--script FILE] [--log FILE] [--network on|off|wifi|mobile|both]");
                        return 2;
                }
            }
            Phone phone = new Phone(Assembly.Load(new AssemblyName(Phone.AppAssembly)), Path.Combine(AppContext.BaseDirectory, "app"), data);
            Console.WriteLine(phone.Start(settings, network));
            TextReader input = script == null ? Console.In : File.OpenText(script);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (script != null)
                {
                    Console.WriteLine("> " + line);
                }
                if (line == "quit")
                {
                    break;
                }
                Console.WriteLine(phone.Execute(line));
            }
            return 0;
        }
    }
}
