// The game's start: the host that the engine would be. It applies the settings, opens the intro
// scene and runs the commands read from standard input, one a line.
//   settings: --data DIR (save folder; or DINO_DATA), --screen WxH (or DINO_SCREEN), --dpi N (or DINO_DPI),
//   --network off (no network: web requests fail at once; or DINO_NETWORK)
using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("DINO_DATA");
            string screen = Environment.GetEnvironmentVariable("DINO_SCREEN");
            string dpi = Environment.GetEnvironmentVariable("DINO_DPI");
            string network = Environment.GetEnvironmentVariable("DINO_NETWORK");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data":
                        data = args[i + 1];
                        break;
                    case "--screen":
                        screen = args[i + 1];
                        break;
                    case "--dpi":
                        dpi = args[i + 1];
                        break;
                    case "--network":
                        network = args[i + 1];
                        break;
                }
            }
            if (!string.IsNullOrEmpty(data))
            {
                Application.persistentDataPath = data;
            }
            if (!string.IsNullOrEmpty(screen))
            {
                string[] size = screen.Split('x');
                Screen.displayWidth = Screen.width = int.Parse(size[0], CultureInfo.InvariantCulture);
                Screen.displayHeight = Screen.height = int.Parse(size[1], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(dpi))
            {
                Screen.dpi = float.Parse(dpi, CultureInfo.InvariantCulture);
            }
            if (network == "off")
            {
                Application.internetReachability = NetworkReachability.NotReachable;
            }
            Session session = new Session();
            session.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = session.Execute(line);
                Console.Write(output);
                if (line.Trim() == "quit")
                {
                    return 0;
                }
            }
            Engine.Quit();
            return 0;
        }
    }
}
