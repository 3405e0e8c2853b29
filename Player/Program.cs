using System;
using System.IO;

namespace Player
{
    // The Player's start: `Player.exe [script]` reads commands, one a line, from the file or from standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "quit")
                    break;
                Console.WriteLine("[Error] unknown command: " + line);
            }
            return 0;
        }
    }
}
