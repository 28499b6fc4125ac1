using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new GameHost(Console.Out) { WallClock = true };
            host.Boot(args.Length > 0 ? args[0] : "Splash");

            // The game runs on while the next line is awaited, and after the last one, until it quits.
            var line = Task.Run(Console.ReadLine);
            while (!host.Quit)
            {
                if (!line.IsCompleted || line.Result == null)
                {
                    host.Wait(Time.fixedDeltaTime);
                    continue;
                }

                host.Execute(line.Result);
                line = Task.Run(Console.ReadLine);
            }

            return 0;
        }
    }
}
