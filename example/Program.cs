using System;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game as Unity would and plays it from typed commands.
    /// Options: --data &lt;folder&gt; (where PlayerPrefs are kept), --language &lt;SystemLanguage&gt; (the device language).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataPath = Path.Combine(Environment.CurrentDirectory, "PersistentData");
            var language = SystemLanguage.English;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    dataPath = Path.GetFullPath(args[i + 1]);
                }
                else if (args[i] == "--language")
                {
                    language = Enum.Parse<SystemLanguage>(args[i + 1], true);
                }
            }

            var host = new GameHost(dataPath, language);
            string line;
            while (Prompt() && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(host.Execute(line));
            }

            host.Execute("quit");
        }

        private static bool Prompt()
        {
            if (!Console.IsInputRedirected)
            {
                Console.Write("> ");
            }

            return true;
        }
    }
}
