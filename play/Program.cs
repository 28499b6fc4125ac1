using System;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new GameHost(Console.Out);
            host.Boot(args.Length > 0 ? args[0] : "Splash");
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                host.Execute(line);
            }

            while (!host.Quit)
            {
                host.Execute("wait 1");
            }

            return 0;
        }
    }
}
