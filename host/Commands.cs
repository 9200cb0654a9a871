// The host's command loop: runs frames and plays the user's part (touches, keys, UI items) on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public class Commands
    {
        /// <summary>
        /// Both the step size and `wait` use 60 frames a second, so "wait 1" runs exactly 60 steps
        /// of this length.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// Every echoed command, report and error message goes to this writer, in the order the
        /// commands run.
        /// </summary>
        readonly TextWriter output;

        public Commands(TextWriter output = null)
        {
            // A null writer falls back to standard output.
            this.output = output ?? Console.Out;
        }

        /// <summary>
        /// Mirrors the engine's quit flag; RunAll and Frames both check it so nothing runs after
        /// the game asks to quit.
        /// </summary>
        public bool Done { get { return Engine.QuitRequested; } }

        // Runs every line of the reader until its end or until the game quits.
        public void RunAll(TextReader reader)
        {
            // Done is tested before each read, so once the game quits no further line is consumed;
            // ReadLine's null marks the end of input.
            string line;
            while (!Done && (line = reader.ReadLine()) != null) Run(line);
        }

        public void Frames(int n)
        {
            // Steps up to n frames and stops as soon as the game quits; zero or a negative n steps
            // nothing.
            for (int i = 0; i < n && !Done; i++) Engine.Step(FrameTime);
        }

        // Runs one command line; input commands are followed by one frame so the game sees them.
        public void Run(string line)
        {
            // "#" starts a comment at the start of a line or after a space (not in `type`); "PATH#N" picks a match.
            string text = line.Trim();
            // Only " #" (a space then a hash) starts a trailing comment, so "click Menu/play
            // #main" becomes "click Menu/play", while "click Menu/play#2" keeps its suffix for
            // Find to read as the second match.
            int hash = text.IndexOf(" #");
            if (text.StartsWith("#")) return;
            // For `type` the whole line is kept, so typed text may itself contain " #".
            if (hash >= 0 && !text.StartsWith("type ")) text = text.Substring(0, hash).Trim();
            // A line that was blank or only a trailing comment runs nothing, not even a frame.
            if (text.Length == 0) return;
            // The echo comes before any report, so each reply in the transcript follows its
            // command.
            output.WriteLine("> " + text);
            // A null separator splits on any whitespace; words[0] always exists because the text
            // is non-empty here.
            string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Everything after the command word with inner spacing kept; paths, key names and
            // typed text are read from it rather than from words.
            string rest = text.Substring(words[0].Length).Trim();
            // A FormatException (bad number) and an IndexOutOfRangeException (too few words) print
            // a short message and return without a frame; any other exception prints in full and
            // still falls through to the frame below.
            try
            {
                // The command word is matched case-insensitively; cases that return skip the
                // trailing frame, cases that break get it.
                switch (words[0].ToLowerInvariant())
                {
                    // Seconds become frames by rounding: "wait 0.5" runs 30 frames and "wait 0.01"
                    // (0.6 frames) runs 1.
                    case "wait": Frames((int)Math.Round(Number(words, 1) * 60)); return;
                    // The cast truncates, so "frames 2.9" runs 2 frames.
                    case "frames": Frames((int)Number(words, 1)); return;
                    // Show returns at once, so it reports the screen without advancing time.
                    case "show": Show(); return;
                    // Click, press and release share Item, which reports when the found item's
                    // Simulate call returns false.
                    case "click": Item(rest, "click", i => i.SimulateClick()); break;
                    case "press": Item(rest, "press", i => i.SimulatePress()); break;
                    case "release": Item(rest, "release", i => i.SimulateRelease()); break;
                    // Takes four numbers, x and y for touch 0 then for touch 1, in screen pixels;
                    // fewer than four reach the missing-argument message.
                    case "touch":
                        Engine.SetTouch(0, new Vector2(Number(words, 1), Number(words, 2)));
                        Engine.SetTouch(1, new Vector2(Number(words, 3), Number(words, 4)));
                        break;
                    case "lift": Engine.LiftTouches(); break;
                    // Aliases are mapped first by KeyName; a name the engine rejects with
                    // ArgumentException is reported and no frame runs.
                    case "key":
                        try { Engine.PressKey(KeyName(rest)); }
                        catch (ArgumentException) { output.WriteLine("  no key named '" + rest + "'"); return; }
                        break;
                    case "scroll":
                        {
                            // The value is the last word, so the path before it may contain
                            // spaces: "scroll Settings/musicVolume 0.3" splits before "0.3".
                            int cut = rest.LastIndexOf(' ');
                            if (cut < 0) throw new FormatException("scroll needs PATH and a value");
                            // Parsed with the invariant culture, so the decimal separator is "."
                            // whatever the machine's locale.
                            float v = float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture);
                            var bar = Find<tk2dUIScrollbar>(rest.Substring(0, cut).Trim(), "scrollbar");
                            if (bar == null) return;
                            bar.Value = v;
                            // Prints Value read back from the scrollbar, not v, so the report
                            // shows what the scrollbar holds after the set.
                            output.WriteLine("  " + PathOf(bar.gameObject) + " = " + bar.Value.ToString("0.###", CultureInfo.InvariantCulture));
                            break;
                        }
                    case "toggle":
                        {
                            var toggle = Find<tk2dUIToggleControl>(rest, "toggle");
                            if (toggle == null) return;
                            // Each toggle command flips the current state; two in a row leave it
                            // as it was.
                            toggle.IsOn = !toggle.IsOn;
                            output.WriteLine("  " + PathOf(toggle.gameObject) + " is " + (toggle.IsOn ? "on" : "off"));
                            break;
                        }
                    case "type":
                        {
                            // The path is the first word and the text is everything after it:
                            // "type ShareDialogue hello world" sets "hello world".
                            int cut = rest.IndexOf(' ');
                            var input = Find<tk2dUITextInput>(cut < 0 ? rest : rest.Substring(0, cut), "text input");
                            if (input == null) return;
                            // With no text after the path the field is set to an empty string.
                            input.Text = cut < 0 ? "" : rest.Substring(cut + 1);
                            break;
                        }
                    default: output.WriteLine("  unknown command: " + words[0]); return;
                }
            }
            catch (FormatException e) { output.WriteLine("  bad command: " + e.Message); return; }
            catch (IndexOutOfRangeException) { output.WriteLine("  bad command: missing argument"); return; }
            catch (Exception e) { output.WriteLine("  error: " + e); }
            // The frame lets the game react to the input before the next command or a later
            // `show`.
            Frames(1);
        }

        static float Number(string[] words, int i)
        {
            // Throws FormatException or IndexOutOfRangeException, both of which Run turns into a
            // "bad command" report.
            return float.Parse(words[i], CultureInfo.InvariantCulture);
        }

        static string KeyName(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            // Lower-cases and trims the name, then maps "back" to "escape" and "enter" to
            // "return"; other names pass through unchanged.
            return n == "back" ? "escape" : n == "enter" ? "return" : n;
        }

        void Item(string path, string verb, Func<tk2dUIItem, bool> act)
        {
            var item = Find<tk2dUIItem>(path, "button");
            // A false result from the action means the item refused input; nothing is printed when
            // no item was found, because Find has already reported that.
            if (item != null && !act(item))
                output.WriteLine("  " + PathOf(item.gameObject) + " takes no input, nothing to " + verb);
        }

        // The active component whose object path ends with PATH; "PATH#N" picks the Nth of several.
        public T Find<T>(string path, string what) where T : Component
        {
            // Stays 0 when there is no usable "#N" suffix, which means "no explicit pick".
            int pick = 0;
            int cut = path.LastIndexOf('#');
            // cut > 0 ignores a leading "#". A non-numeric suffix leaves the path whole: "a/b#x"
            // is searched literally. With "Menu/play#2" the path becomes "Menu/play" and pick is
            // 2.
            if (cut > 0 && int.TryParse(path.Substring(cut + 1), out pick)) path = path.Substring(0, cut);
            // Outer slashes are dropped, so "/MainMenu/playButton/" and "MainMenu/playButton"
            // match the same objects.
            string[] want = path.Trim('/').Split('/');
            // Matches are kept in Objects' parent-first order, and only objects that carry a T
            // count; GetComponent takes the first T on each object.
            var found = Objects().Where(g => EndsWith(Names(g), want)).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
            if (found.Count == 0)
            {
                output.WriteLine("  no active " + what + " at a path ending with '" + path + "'");
                return null;
            }
            // The pick is 1-based; "#0" or a negative number behaves as if no pick was given.
            if (pick > 0)
            {
                if (pick <= found.Count) return found[pick - 1];
                output.WriteLine("  only " + found.Count + " " + what + "(s) match '" + path + "'");
                return null;
            }
            if (found.Count > 1)
            {
                // With several matches and no pick, the first one that is not a UI item, or is one
                // that takes input, wins; if none qualifies the first match is used.
                var item = found.FirstOrDefault(c => !(c is tk2dUIItem) || ((tk2dUIItem)(object)c).TakesInput) ?? found[0];
                output.WriteLine("  " + found.Count + " match '" + path + "', using " + PathOf(item.gameObject) + " (add #N to pick)");
                return item;
            }
            return found[0];
        }

        static bool EndsWith(List<string> names, string[] want)
        {
            // A wanted path longer than the object's full path cannot match.
            if (want.Length > names.Count) return false;
            // Names are compared from the end, exactly and case-sensitively: [Scene, UIManager,
            // MainMenu, playButton] ends with [MainMenu, playButton] but not with [Menu,
            // playButton].
            for (int i = 1; i <= want.Length; i++)
                if (names[names.Count - i] != want[want.Length - i]) return false;
            return true;
        }

        // Every active scene object, parents before children, in creation order.
        public static IEnumerable<GameObject> Objects()
        {
            // A depth-first walk with an explicit stack, so large trees need no recursion.
            var stack = new Stack<Transform>();
            // Roots are pushed in reverse so the first root is popped first.
            foreach (var root in Engine.RootObjects.Reverse()) stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                // An inactive object is skipped with its whole subtree, because its children are
                // never pushed; checking activeSelf on each visited object therefore gives
                // activity in the hierarchy. Destroyed transforms compare equal to null and are
                // skipped.
                if (t == null || !t.gameObject.activeSelf) continue;
                yield return t.gameObject;
                // Children are pushed last-first so child 0 comes out next, keeping sibling order.
                for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
            }
        }

        static string Clean(string name)
        {
            // Removes "(Clone)" wherever it appears, so instantiated copies match the prefab's
            // name in paths.
            return name.Replace("(Clone)", "");
        }

        static List<string> Names(GameObject g)
        {
            var names = new List<string>();
            // Walks up from the object and inserts at the front, so the list runs root first.
            for (Transform t = g.transform; t != null; t = t.parent) names.Insert(0, Clean(t.gameObject.name));
            return names;
        }

        public static string PathOf(GameObject g)
        {
            // Produces the same slash-joined form that Find's paths are matched against.
            return string.Join("/", Names(g));
        }

        // The screen: every active text, button, bar, slider, toggle, text field and star row, with the tween event last played on it,
        // after a line on the game's state.
        public void Show()
        {
            // The status line is always printed first, even when no object qualifies.
            output.WriteLine("  " + Status());
            foreach (var g in Objects())
            {
                // Annotations are appended per component found; objects with none of the listed
                // components are not printed.
                string line = "";
                var text = g.GetComponent<tk2dTextMesh>();
                // Newlines are escaped so each object stays on one output line; the colour is
                // printed only when the text is not white.
                if (text != null) line += "  \"" + (text.text ?? "").Replace("\n", "\\n") + "\"" + (text.color == Color.white ? "" : " " + Colour(text.color));
                var item = g.GetComponent<tk2dUIItem>();
                if (item != null) line += item.TakesInput ? "  [button]" : "  [button, no input]";
                var bar = g.GetComponent<HUDStatBar>();
                // The ratio comes from the bar's tracked value; a bar with none is still listed.
                if (bar != null) line += bar.trackValue == null ? "  [bar, no value]" : "  [bar " + F(bar.trackValue.GetRatio()) + "]";
                var slider = g.GetComponent<tk2dUIScrollbar>();
                if (slider != null) line += "  [slider " + F(slider.Value) + "]";
                var toggle = g.GetComponent<tk2dUIToggleControl>();
                if (toggle != null) line += toggle.IsOn ? "  [toggle on]" : "  [toggle off]";
                if (g.GetComponent<PoolObject>() != null) line += "  [pooled]";
                var input = g.GetComponent<tk2dUITextInput>();
                if (input != null) line += "  [text field \"" + input.Text + "\"]";
                var stars = g.GetComponent<StarDisplay>();
                // Each star is shown as the top-right y clip of its partial sprite, so 0.00 is an
                // empty star and 1.00 a full one (Scene builds them at 0).
                if (stars != null) line += "  [stars" + string.Concat(stars.stars.Select(x => " " + F(x.partialStar.clipTopRight.y))) + "]";
                var hud = g.GetComponent<TimeAttackModeHUD>();
                if (hud != null)
                {
                    // The HUD's star sprites sit in a non-public field read by reflection; each
                    // one's x scale is printed.
                    var sprites = (tk2dSprite[])typeof(TimeAttackModeHUD).GetField("stars", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hud);
                    line += "  [star sizes" + string.Concat(sprites.Select(x => " " + F(x.scale.x))) + "]";
                }
                // Objects with no annotations were skipped; the tween note goes on the end of the
                // line.
                if (line.Length > 0) output.WriteLine("  " + PathOf(g) + line + Tween(g));
            }
        }

        // The tween event that the object, or its nearest ancestor holding tween events, played last ("In", "Out" …), if any.
        static string Tween(GameObject g)
        {
            // Walks up from the object to the first transform that has any tween event.
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                var events = t.GetComponents<iTweenEvent>();
                // Only the nearest holder decides: if none of its events has played, the result is
                // empty and ancestors further up are not consulted.
                if (events.Length == 0) continue;
                // The event with the highest playOrder is the last played; a playOrder of 0 means
                // none has played yet.
                var last = events.OrderBy(e => e.playOrder).Last();
                return last.playOrder > 0 ? "  [tween " + last.tweenName + "]" : "";
            }
            return "";
        }

        // Where the drawn line crosses the screen height y, in pixels (viewport points times the screen size).
        static string LineX(float y)
        {
            // Points are in viewport units (0 to 1) and are scaled by the screen size below.
            var points = Line.Instance.mainLine.drawnPoints;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                float y0 = points[i].y * Screen.height, y1 = points[i + 1].y * Screen.height;
                // A segment crosses y when its ends lie on opposite sides or on it (product ≤ 0);
                // horizontal segments are skipped to avoid dividing by zero. With y0 900, y1 1000
                // and y 960 the fraction is 0.6, so x = x0 + 0.6·(x1 − x0), times the screen
                // width.
                if ((y0 - y) * (y1 - y) <= 0 && y0 != y1)
                    return (Screen.width * (points[i].x + (points[i + 1].x - points[i].x) * (y - y0) / (y1 - y0))).ToString("0", CultureInfo.InvariantCulture);
            }
            // Returned when no segment reaches that height, including when fewer than two points
            // were drawn.
            return "?";
        }

        static string F(float v)
        {
            // Two decimals with the invariant culture, so output does not depend on locale.
            return v.ToString("0.00", CultureInfo.InvariantCulture);
        }

        static string Colour(Color c)
        {
            // Alpha is printed only when it is not exactly 1, so opaque colours show three
            // numbers.
            return "(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + (c.a == 1f ? "" : "," + F(c.a)) + ")";
        }

        // What the player would read off the whole screen at once: state, clock, charge, speed, connection, line.
        static string Status()
        {
            // Without a GameManager none of the other parts are reported.
            if (!GameManager.Exists) return "game: no GameManager";
            var gm = GameManager.Instance;
            // The charge is reported as a ratio and the speed as its current value.
            string s = "game: " + gm.currentState + ", time " + F(gm.time) + ", charge " + F(gm.charge.GetRatio()) + ", speed " + F(gm.speed.Get())
                + ", timeScale " + F(Time.timeScale);
            if (Loop.Exists)
            {
                // The joining beam is a non-public field read by reflection; its colour is added
                // only while it is active and the track type is not None.
                var beam = (Vectrosity.VectorLine)typeof(Loop).GetField("joiningLine", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Loop.Instance);
                s += ", connection " + Loop.Instance.currentTrackType + (beam != null && beam.active && Loop.Instance.currentTrackType != TrackType.None ? " beam " + Colour(beam.color) : "");
            }
            // Samples the line at height 960, the centre of the main camera Scene builds (placed
            // at y 960 with half-height 960).
            if (Line.Exists) s += ", line " + Line.Instance.state + " " + Colour(Line.Instance.mainLine.material.color) + " at x " + LineX(960f);
            if (!Lighting.Exists) s += ", lighting switched off";
            else
            {
                // The light counts as on only when its object is active in the hierarchy, not just
                // active itself.
                var light = (GameObject)typeof(Lighting).GetField("lightObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Lighting.Instance);
                s += ", light " + (light != null && light.activeInHierarchy ? "on" : "off") + (Lighting.Instance.doScale ? " (scaled)" : "");
            }
            return s;
        }
    }
}
