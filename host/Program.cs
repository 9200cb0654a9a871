// The start: loads the scene and runs frames on commands from a file or standard input (DESIGN.md section 7).
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("GAME_DATA");
            Directory.CreateDirectory(string.IsNullOrEmpty(data) ? "gamedata" : data);
            Application.persistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(data) ? "gamedata" : data);
            Engine.Reset();
            Scene.Build();
            var commands = new Commands();
            commands.Frames(1);
            if (args.Length > 0)
            {
                if (!File.Exists(args[0]))
                {
                    Console.Error.WriteLine("no command file " + args[0]);
                    return 1;
                }
                using (var reader = new StreamReader(args[0])) commands.RunAll(reader);
            }
            else commands.RunAll(Console.In);
            if (commands.Done) Console.WriteLine("(the game quit)");
            return 0;
        }
    }
}
