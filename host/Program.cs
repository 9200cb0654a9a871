// The start: loads the scene and runs frames on commands from a file or standard input.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string file = args.Length > 0 ? Path.GetFullPath(args[0]) : null;
            string data = Environment.GetEnvironmentVariable("GAME_DATA");
            Open(string.IsNullOrEmpty(data) ? "gamedata" : data);
            Engine.Reset();
            Scene.Build();
            var commands = new Commands();
            commands.Frames(1);
            if (file != null)
            {
                if (!File.Exists(file))
                {
                    Console.Error.WriteLine("no command file " + args[0]);
                    return 1;
                }
                using (var reader = new StreamReader(file)) commands.RunAll(reader);
            }
            else commands.RunAll(Console.In);
            if (commands.Done) Console.WriteLine("(the game quit)");
            return 0;
        }

        // The data folder is the one place the game writes: its saved values under persistentDataPath and, as the working
        // folder, the screenshots it names relative to it.
        public static void Open(string data)
        {
            Directory.CreateDirectory(data);
            Application.persistentDataPath = Path.GetFullPath(data);
            Directory.SetCurrentDirectory(Application.persistentDataPath);
        }
    }
}
