/*
 * The start: sets up the phone from the options, builds the scene, runs a few frames, then reads commands from
 * standard input, one a line, until quit, the end of the input or the app quitting.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Parses every option into Screen, Application, SystemInfo or Host before the scene exists, so
    /// the scripts see these settings from their first Awake.
    /// </summary>
    public static class Program
    {
        const string Usage = "options: --width N --height N --dpi N --lang LANGUAGE --data DIR --resources DIR --offline " +
            "--apps PACKAGE,... --deny (storage permission) --memory MB --web HOST=ADDRESS:PORT --price PRODUCT=TEXT";

        public static int Main(string[] args)
        {
            string data = "data", resources = "Resources";
            try
            {
                // An option that takes a value reads args[i + 1] and steps i past it, while
                // --offline and --deny do not. A missing value leaves value null, so the parse or
                // Split throws and is reported below.
                for (int i = 0; i < args.Length; i++)
                {
                    string value = i + 1 < args.Length ? args[i + 1] : null;
                    switch (args[i])
                    {
                        case "--width": Screen.width = int.Parse(value); i++; break;
                        case "--height": Screen.height = int.Parse(value); i++; break;
                        case "--dpi": Screen.dpi = float.Parse(value, CultureInfo.InvariantCulture); i++; break;
                        case "--lang": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), value, true); i++; break;
                        case "--data": data = value; i++; break;
                        case "--resources": resources = value; i++; break;
                        case "--offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                        // The list is split on commas, so "--apps a,b" adds two names to the
                        // installed set.
                        case "--apps": Host.InstalledApps.UnionWith(value.Split(',')); i++; break;
                        case "--deny": Host.PermissionDenied = true; break;
                        case "--memory": SystemInfo.systemMemorySize = int.Parse(value); i++; break;
                        // "--web H=A:P" maps H to "A:P" by splitting on '='; --price below does
                        // the same for a product and its text.
                        case "--web": Host.WebHosts[value.Split('=')[0]] = value.Split('=')[1]; i++; break;
                        case "--price": Host.Prices[value.Split('=')[0]] = value.Split('=')[1]; i++; break;
                        default: throw new ArgumentException(args[i]);
                    }
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                // Any failure, including an unknown option, ends the run here with exit code 2
                // before anything is built. The message is the exception's own.
                Console.Error.WriteLine("bad option " + e.Message + "\n" + Usage);
                return 2;
            }

            // Relative folders, including the defaults "data" and "Resources", are resolved
            // against the working directory.
            Driver.Load(System.IO.Path.GetFullPath(data), System.IO.Path.GetFullPath(resources));
            // Ten frames run before the first command, so Start and the first updates have already
            // happened.
            Driver.Frames(10);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // The trimmed line is echoed with "> " so that output and errors follow the
                // command that caused them.
                Console.WriteLine("> " + line.Trim());
                // Run returns false on "quit" or once the app has asked to quit; either way the
                // program exits with 0.
                if (!Driver.Run(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
