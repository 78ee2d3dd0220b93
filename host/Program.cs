// The start of the game: `dotnet run --project host [-- --data DIR]`, then commands on standard input.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "save";
            // The loop stops one short of the end so args[i + 1] always exists; a trailing
            // "--data" with no value is ignored, and a later pair overrides an earlier one.
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            GameHost.Boot(data);
            // With piped input, each non-blank command is echoed so the transcript shows what was
            // read.
            bool echo = Console.IsInputRedirected;
            string line;
            while (!GameHost.Quit && (line = Console.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line.Trim());
                }
                Console.Write(GameHost.Command(line));
            }
            // At end of input without a quit, "quit" is still sent; its output is dropped.
            if (!GameHost.Quit)
            {
                GameHost.Command("quit");
            }
            return 0;
        }
    }
}
