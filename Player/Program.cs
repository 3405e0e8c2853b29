using System;
using System.IO;

namespace Player
{
    // The Player's start: `Player.exe [script] [app arguments]` reads commands, one a line, from the script file (the first
    // argument, when it does not start with '-') or from standard input, and runs the player loop between them. The other
    // arguments are the app's own.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = args.Length > 0 && !args[0].StartsWith("-") ? args[0] : null;
            Console.Out.Flush();
            using (TextReader input = script != null ? new StreamReader(script) : Console.In)
                new Interpreter(Console.Out).RunScript(input);
            return 0;
        }
    }
}
