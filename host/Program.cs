using System;
using System.Globalization;

namespace GohanPanHost
{
    /// <summary>dotnet run --project host -- [--data DIR] [--seed N]; commands one a line on standard input.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "data";
            int seed = 0;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--seed") seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
            }
            Game.Boot(data, seed);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!Game.Execute(line)) break;
            return 0;
        }
    }
}
