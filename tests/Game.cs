// The shared start of every test: a fresh data folder, the host's scene driven by the host's commands, the log captured.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class Game : IDisposable
    {
        static readonly TextWriter console = Console.Out;
        static readonly string[] tutorials = { "GameStart", "Movement", "LineHit", "StayTogether" };
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Log = new StringWriter();
        protected Commands Host;

        // Most tests start past the first-run tutorials; Launch(tutorials: true) brings them back.
        protected Game()
        {
            Console.SetOut(Log);
            Program.Open(Dir);
            foreach (var t in tutorials) SecurePrefs.SaveBool("tut" + t, true);
            Launch();
        }

        public void Dispose()
        {
            Engine.Reset();
            Console.SetOut(console);
            Directory.SetCurrentDirectory(Path.GetTempPath());
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        // Starts (or starts again) the program on the same data folder, as Program.Main does.
        protected void Launch(bool tutorials = false)
        {
            if (tutorials) foreach (var t in Game.tutorials) SecurePrefs.Delete("tut" + t);
            Engine.Reset();
            UnityEngine.Random.seed = 1;
            Scene.Build();
            Host = new Commands(Log);
            Host.Frames(1);
        }

        // Runs host commands and returns what they printed.
        protected string Do(params string[] lines)
        {
            int mark = Log.GetStringBuilder().Length;
            foreach (var line in lines) Host.Run(line);
            return Log.ToString().Substring(mark);
        }

        // Runs the game's own code and returns what it printed.
        protected string During(Action act)
        {
            int mark = Log.GetStringBuilder().Length;
            act();
            return Log.ToString().Substring(mark);
        }

        protected void Wait(float seconds) { Host.Frames((int)Math.Round(seconds * 60)); }

        // Runs frames until the condition holds (at most the given seconds).
        protected void Until(Func<bool> done, float seconds = 30)
        {
            for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frames(1);
        }

        protected string Show() { return Do("show"); }

        // What `show` prints after the path of each object whose path ends with PATH.
        protected string[] All(string path)
        {
            return Show().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("  ") && !l.StartsWith("  game:") && ("/" + ShownPath(l)).EndsWith("/" + path))
                .Select(l => l.Substring(ShownPath(l).Length + 2).Trim()).ToArray();
        }

        // The same for the first such object, or null if none is shown.
        protected string At(string path) { return All(path).FirstOrDefault(); }

        // The ratio of the bar at PATH.
        protected float Bar(string path) { return float.Parse(At(path).Split(' ', ']')[1], CultureInfo.InvariantCulture); }

        // The status line: state, clock, charge, speed, connection, line, light.
        protected string Status() { return Show().Split('\n')[1].Trim(); }

        static string ShownPath(string line)
        {
            string l = line.Trim();
            int cut = l.IndexOf("  ");
            return cut < 0 ? l : l.Substring(0, cut);
        }

        // A clock (TimeText) as shown: "mm:ss.hh".
        protected string Clock(string path)
        {
            Func<string, string> part = p => (At(path + "/" + p) ?? "").Split('"').ElementAtOrDefault(1);
            return part("minutes") + ":" + part("seconds") + "." + part("hundredths");
        }

        protected static GameState State { get { return GameManager.Instance.currentState; } }

        // Both pads held on the game-start screen (the mode is already chosen).
        protected void StartPlay() { Do("press startPad1", "press startPad2"); }

        // The player's two fingers held for some seconds: at the given x (height 960), or else each side of the line, following it.
        protected void Hold(float seconds, float x1 = float.NaN, float x2 = float.NaN)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n && !Host.Done; i++)
                if (float.IsNaN(x1)) Touch(Math.Max(20, LineX() - 300), Math.Min(1060, LineX() + 300), 960);
                else Touch(x1, x2, 960);
        }

        // Where the line crosses the middle of the screen.
        static float LineX()
        {
            var hit = Physics2D.Linecast(new Vector2(0, 960), new Vector2(1080, 960), LayerMask.GetMask("Line"));
            return hit.collider != null ? hit.point.x : 540;
        }

        // Holds the fingers across the line until the run ends.
        protected void HoldToEnd()
        {
            for (int i = 0; i < 3600 && State != GameState.GameOver; i++) Hold(1 / 60f);
        }

        // Lets go and waits until the run ends.
        protected void WaitToEnd()
        {
            Do("lift");
            Until(() => State == GameState.GameOver, 60);
        }

        int jitter;

        // One frame of both fingers, each a pixel off from the frame before.
        void Touch(float x1, float x2, float y)
        {
            jitter ^= 1;
            Host.Run(string.Format(CultureInfo.InvariantCulture, "touch {0} {1} {2} {1}", x1 + jitter, y, x2 + jitter));
        }

        // Slides the first finger towards the line until the line hits it.
        protected void HitLine()
        {
            float x = Math.Max(20, LineX() - 300);
            for (int i = 0; i < 120 && global::Line.Instance.state != LineState.Hit; i++)
            {
                x = Math.Min(x + 10, LineX());
                Touch(x, Math.Min(1060, LineX() + 300), 960);
            }
        }

        // Changes a saved value in the prefs file, as someone editing it outside the game would.
        protected void Tamper(string key, string value)
        {
            string file = Path.Combine(Dir, "playerprefs.txt");
            File.WriteAllLines(file, File.ReadAllLines(file).Select(l => l.Split('\t')[1] == key ? l.Substring(0, l.LastIndexOf('\t') + 1) + value : l));
        }
    }
}
