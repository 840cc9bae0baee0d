/*
 * Drives the game from typed commands. Start reads the optional arguments, resets the engine,
 * registers the scenes and queues the first scene to load. Execute then turns each command line
 * into engine frames of FrameTime each. Mouse commands keep a world point, convert it to screen
 * space through the main camera and hold it for one frame. press invokes a named button directly,
 * and show prints the active hierarchy of every loaded scene.
 */
using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Starts the game as Unity's player would (scenes registered, the first one loaded) and runs the
    /// frames that typed commands ask for.
    /// </summary>
    public sealed class Runner
    {
        /// <summary>
        /// Length of every simulated frame: wait 1 runs 60 frames and wait 0.5 runs 30.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        private readonly TextWriter output;
        /// <summary>
        /// Last world point given to a mouse command, starting at (0, 0). move starts from it and
        /// up releases there.
        /// </summary>
        private Vector2 mouse;

        private Runner(TextWriter output)
        {
            this.output = output;
        }

        internal GameScenes Scenes { get; private set; }

        /// <summary>Starts from the arguments (--seed N, --level NAME); null when they are wrong.</summary>
        public static Runner Start(string[] args, TextWriter output, string playerPrefsFile = "playerprefs.txt")
        {
            Engine.Reset(playerPrefsFile);
            string level = null;
            // Arguments are read in pairs. A lone trailing argument fails the i + 1 check and is
            // ignored. An unknown flag, or a seed that is not an int, prints the usage and gives
            // null.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed" && int.TryParse(args[i + 1], out int seed)) UnityEngine.Random.InitState(seed);
                else if (args[i] == "--level") level = args[i + 1];
                else
                {
                    output.WriteLine("usage: [--seed N] [--level NAME]");
                    return null;
                }
            }
            var runner = new Runner(output) { Scenes = new GameScenes() };
            if (!runner.Scenes.Register(level))
            {
                output.WriteLine($"unknown level: {level}");
                return null;
            }
            // With no level, build index 0 is queued. A named level is taken to be the last
            // registered scene.
            SceneManager.LoadSceneAsync(level == null ? 0 : SceneManager.sceneCountInBuildSettings - 1);
            return runner;
        }

        /// <summary>Runs one command; false once the program should end.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line runs no frame and only reports whether the game has asked to quit.
            if (words.Length == 0) return !Engine.QuitRequested;
            switch (words[0])
            {
                case "wait" when words.Length == 2 && TryNumber(words[1], out float seconds):
                    // Seconds are rounded to whole frames, so 0.1 s is 6 frames. A very small or
                    // negative value gives zero or fewer frames, and Run then does nothing.
                    Run((int)Math.Round(seconds / FrameTime));
                    break;
                // A click takes two frames, held then released at the same point, so the game sees
                // both a press and a release.
                case "click" when Point(words, out Vector2 at):
                    Mouse(at, true);
                    Mouse(at, false);
                    break;
                case "down" when Point(words, out Vector2 at):
                    Mouse(at, true);
                    break;
                case "move" when Point(words, out Vector2 to):
                    Vector2 from = mouse;
                    // The path is cut into steps of at most 0.1 world units, one held frame each.
                    // From (0,0) to (0,0.35) that is 4 steps, and a zero-length move still takes
                    // one step.
                    int steps = Math.Max(1, (int)Math.Ceiling(Vector2.Distance(from, to) / 0.1f));
                    // The button is held for the whole move whatever its state before, so move
                    // drags; the loop stops early once the game quits.
                    for (int i = 1; i <= steps && !Engine.QuitRequested; i++) Mouse(Vector2.Lerp(from, to, (float)i / steps), true);
                    break;
                case "up" when words.Length == 1:
                    Mouse(mouse, false);
                    break;
                case "press" when words.Length == 2:
                    Press(words[1]);
                    break;
                case "show" when words.Length == 1:
                    Show();
                    break;
                case "quit" when words.Length == 1:
                    return false;
                default:
                    output.WriteLine($"unknown command: {line.Trim()} (wait S, click X Y, down X Y, move X Y, up, press NAME, show, quit)");
                    break;
            }
            // Every command except quit returns whether the game has asked to quit, so an
            // Application.Quit inside a frame also ends the input loop.
            return !Engine.QuitRequested;
        }

        private static bool TryNumber(string word, out float value) =>
            float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        private static bool Point(string[] words, out Vector2 point)
        {
            point = default;
            if (words.Length != 3 || !TryNumber(words[1], out float x) || !TryNumber(words[2], out float y)) return false;
            point = new Vector2(x, y);
            return true;
        }

        private static void Run(int frames)
        {
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame(FrameTime);
        }

        /// <summary>Puts the mouse at a world point, seen through the main camera, for one frame.</summary>
        private void Mouse(Vector2 at, bool pressed)
        {
            mouse = at;
            Camera camera = Camera.main;
            // The world point is kept even with no main camera; the screen position then falls
            // back to (0, 0).
            Vector3 screen = camera != null ? camera.WorldToScreenPoint(at) : Vector3.zero;
            Engine.SetMouse(screen, pressed);
            Run(1);
        }

        private void Press(string name)
        {
            // Invokes onClick of the first button, in FindObjectsOfType order, whose name matches
            // and that is active and interactable. This skips the mouse entirely, and no frame
            // runs.
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                if (button.name == name && button.isActiveAndEnabled && button.interactable)
                {
                    button.onClick.Invoke();
                    return;
                }
            }
            output.WriteLine($"no button to press: {name}");
        }

        private void Show()
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                output.WriteLine($"[{scene.name}]");
                foreach (GameObject root in scene.GetRootGameObjects()) Show(root.transform, 1);
            }
        }

        private void Show(Transform t, int depth)
        {
            // An inactive object is left out together with its whole subtree, even children that
            // are active themselves.
            if (!t.gameObject.activeSelf) return;
            var line = new System.Text.StringBuilder(new string(' ', depth * 2));
            line.Append(t.name).Append(' ').Append(((Vector2)t.position).ToString());
            // TMP text takes precedence over TextMesh when both exist; with neither, no text field
            // is printed.
            string text = t.GetComponent<TMP_Text>()?.text ?? t.GetComponent<TextMesh>()?.text;
            if (text != null) line.Append(" text=\"").Append(text).Append('"');
            Slider slider = t.GetComponent<Slider>();
            if (slider != null) line.Append(" value=").Append(slider.value.ToString("F2", CultureInfo.InvariantCulture));
            Image image = t.GetComponent<Image>();
            if (image != null) line.Append(" fill=").Append(image.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
            SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
            if (sprite != null) line.Append(" color=").Append(sprite.color);
            if (sprite != null && sprite.material != null && sprite.material.HasColor("_ColorOverlay"))
                line.Append(" _ColorOverlay=").Append(sprite.material.GetColor("_ColorOverlay"));
            output.WriteLine(line);
            foreach (Transform child in t) Show(child, depth + 1);
        }
    }
}
