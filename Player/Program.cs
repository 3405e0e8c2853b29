using System;
using System.IO;
using System.Linq;

namespace Player
{
    // The Player's start: `Player.exe [script] [app arguments]` reads commands, one a line, from the script file or from
    // standard input, and runs the player loop between them. Arguments starting with '-' are the app's own.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = args.FirstOrDefault(a => !a.StartsWith("-"));
            Console.Out.Flush();
            using (TextReader input = script != null ? new StreamReader(script) : Console.In)
                new Interpreter(Console.Out).RunScript(input);
            return 0;
        }
    }
}
