// The start: does the engine's part for the game's scripts. It registers a builder for every scene the code
// loads, builds "boot", then obeys the commands of a script file or of standard input (see README).
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool debug = false;
            int seed = 1;
            string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "data");
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--debug":
                        debug = true;
                        break;
                    case "--seed":
                        seed = int.Parse(args[++i]);
                        break;
                    case "--data":
                        dataFolder = Path.GetFullPath(args[++i]);
                        break;
                    default:
                        script = args[i];
                        break;
                }
            }
            Game.Start(dataFolder, debug, seed);
            TextReader input = script == null ? Console.In : new StreamReader(script);
            Commands commands = new Commands(Console.Out);
            string line;
            while (!UnityEngine.Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                commands.Run(line);
            }
            return 0;
        }
    }
}
