// The host's player: typed commands that click, hold, press, steer, touch and wait, each reporting
// what changed on screen. Program reads them from standard input; tests call them directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Each command acts on the live scene. Click, Down, Up, Key and Touch run frames themselves.
    /// Type and Stick only change state and leave it to the next command that runs frames. Execute
    /// reads one text line, calls the matching method and reports the Screen entries that differ
    /// afterwards.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Command key names, matched in any case; Jump is the space bar. Key throws
        /// KeyNotFoundException for any other name, before any key is pressed.
        /// </summary>
        private static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
        {
            { "J", KeyCode.J }, { "K", KeyCode.K }, { "Escape", KeyCode.Escape }, { "Jump", KeyCode.Space },
            { "Left", KeyCode.LeftArrow }, { "Right", KeyCode.RightArrow }, { "Up", KeyCode.UpArrow }, { "Down", KeyCode.DownArrow }
        };

        /// <summary>Registers the scenes and opens the first one.</summary>
        public void Start(string scene = "Intro")
        {
            // Registration comes first so that names such as "Intro", "Menu" and "1" to "30" have
            // builders when LoadScene is asked for one.
            Scenes.Register();
            Engine.LoadScene(scene);
        }

        public void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        /// <summary>Clicks the active button on the object of that name, then runs the frame.</summary>
        public bool Click(string name)
        {
            GameObject go = GameObject.Find(name);
            Button button = go == null ? null : go.GetComponent<Button>();
            // A button counts only when it is found, interactable and enabled; otherwise its
            // listeners are not invoked and Click reports false.
            bool done = button != null && button.interactable && button.enabled;
            if (done)
            {
                button.onClick.Invoke();
            }
            // The frame runs whether or not the click happened, so a failed click still advances
            // time by one step.
            Engine.Step();
            return done;
        }

        public bool Down(string name)
        {
            return Hold(name, true);
        }

        public bool Up(string name)
        {
            return Hold(name, false);
        }

        /// <summary>
        /// Down and Up share this method: the object's HeldButton gets onDown or onUp, then one
        /// frame runs either way. The result says only whether a HeldButton was found.
        /// </summary>
        private bool Hold(string name, bool down)
        {
            GameObject go = GameObject.Find(name);
            HeldButton held = go == null ? null : go.GetComponent<HeldButton>();
            if (held != null)
            {
                (down ? held.onDown : held.onUp).Invoke();
            }
            Engine.Step();
            return held != null;
        }

        /// <summary>Holds a key (J, K, Escape, Jump, Left, Right, Up, Down) for the given time.</summary>
        public void Key(string name, float seconds)
        {
            KeyCode key = Keys[name];
            // The press spans one Step and then Run for the rest, so the key is down for the whole
            // time asked. When seconds is no longer than FixedStep, the key is still down for that
            // one frame.
            Input.SetKey(key, true);
            Engine.Step();
            Engine.Run(seconds - Engine.FixedStep);
            Input.SetKey(key, false);
        }

        /// <summary>Types the text into the input field on the object of that name (the name panel).</summary>
        public bool Type(string name, string text)
        {
            GameObject go = GameObject.Find(name);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field != null)
            {
                // No frame runs here, unlike Click; the text replaces the field's contents rather
                // than adding to them.
                field.text = text;
            }
            return field != null;
        }

        /// <summary>Puts the on-screen joystick's stick at (x, y); (0, 0) lets it go.</summary>
        public bool Stick(float x, float y)
        {
            GameObject joystick = GameObject.Find("CNJoystick");
            Transform stick = joystick == null ? null : joystick.transform.Find("Stick");
            if (stick != null)
            {
                // Only the stick's local position changes and no frame runs, so the effect shows
                // from the next command that steps; 0, 0 puts the stick back at the joystick's
                // origin.
                stick.localPosition = new Vector3(x, y, 0f);
            }
            return stick != null;
        }

        /// <summary>One touch at (x, y) moved by (dx, dy) for one frame, then lifted at the next.</summary>
        public void Touch(float x, float y, float dx, float dy)
        {
            // The touch exists for exactly one frame, in the Moved phase, with a deltaTime of one
            // fixed step. SetTouches with no arguments clears it, and a second frame runs with no
            // touches.
            Input.SetTouches(new UnityEngine.Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), deltaTime = Engine.FixedStep, phase = TouchPhase.Moved });
            Engine.Step();
            Input.SetTouches();
            Engine.Step();
        }

        /// <summary>What a player sees: the scene, the texts on screen, score, coins, HP and energy.</summary>
        public SortedDictionary<string, string> Screen()
        {
            // Sorted by key, so show and the Execute diff list entries in a fixed order.
            SortedDictionary<string, string> state = new SortedDictionary<string, string>();
            state["scene"] = SceneManager.GetActiveScene().name;
            state["coins"] = AllValues.TotalScore.ToString(CultureInfo.InvariantCulture);
            state["score"] = AllValues.CurrentScore.ToString(CultureInfo.InvariantCulture);
            DinoController dino = UnityEngine.Object.FindObjectOfType<DinoController>();
            if (dino != null)
            {
                // DinoHP is static on DinoController but an instance field on PterController. When
                // both controllers exist, the pterodactyl's HP and energy overwrite the dino's.
                state["HP"] = DinoController.DinoHP.ToString("0.#", CultureInfo.InvariantCulture);
                state["energy"] = dino.Energy.ToString("0.#", CultureInfo.InvariantCulture);
                state["dino"] = Format(dino.MoveOBJ.position);
            }
            PterController pter = UnityEngine.Object.FindObjectOfType<PterController>();
            if (pter != null)
            {
                state["HP"] = pter.DinoHP.ToString("0.#", CultureInfo.InvariantCulture);
                state["energy"] = pter.Energy.ToString("0.#", CultureInfo.InvariantCulture);
                state["pterodactyl"] = Format(pter.transform.position);
            }
            // FindObjectsOfTypeAll also returns inactive objects, hence the filter. Texts that
            // share a name share one key, and the last one enumerated wins. Newlines become " | "
            // so that each value stays on one output line.
            foreach (Text text in UnityEngine.Object.FindObjectsOfTypeAll<Text>())
            {
                if (text.gameObject.activeInHierarchy && text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    state["text " + text.name] = text.text.Replace("\n", " | ");
                }
            }
            return state;
        }

        private static string Format(Vector3 v)
        {
            // One optional decimal: (1.26, 2, 0.5) prints as "(1.3, 2, 0.5)".
            return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#})", v.x, v.y, v.z);
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Execute(string line)
        {
            // Runs of spaces count as one separator. A blank line returns an empty string without
            // reading the screen or running a frame.
            string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            // Taken before the command so that the output can list only what the command changed.
            SortedDictionary<string, string> before = Screen();
            string result;
            switch (parts[0].ToLowerInvariant())
            {
                case "wait":
                    // A missing argument throws IndexOutOfRangeException and a non-number throws
                    // FormatException; Execute catches neither.
                    Wait(Number(parts[1]));
                    result = "waited " + parts[1] + " s";
                    break;
                case "click":
                    result = Click(parts[1]) ? "clicked " + parts[1] : "no active button " + parts[1];
                    break;
                case "down":
                    result = Down(parts[1]) ? "holding " + parts[1] : "no held button " + parts[1];
                    break;
                case "up":
                    result = Up(parts[1]) ? "let go " + parts[1] : "no held button " + parts[1];
                    break;
                case "key":
                    Key(parts[1], Number(parts[2]));
                    result = "held key " + parts[1] + " for " + parts[2] + " s";
                    break;
                case "type":
                    // Words after the field name are rejoined with single spaces, so extra spaces
                    // are lost. With no words, the field is set to an empty string.
                    string text = parts.Length > 2 ? string.Join(" ", parts, 2, parts.Length - 2) : string.Empty;
                    result = Type(parts[1], text) ? "typed \"" + text + "\" into " + parts[1] : "no input field " + parts[1];
                    break;
                case "stick":
                    result = Stick(Number(parts[1]), Number(parts[2])) ? "stick at " + parts[1] + " " + parts[2] : "no joystick here";
                    break;
                case "touch":
                    Touch(Number(parts[1]), Number(parts[2]), Number(parts[3]), Number(parts[4]));
                    result = "touched";
                    break;
                // show and quit return before the diff: show lists every entry, and quit only
                // confirms.
                case "show":
                    StringBuilder all = new StringBuilder();
                    foreach (KeyValuePair<string, string> pair in Screen())
                    {
                        all.Append(pair.Key).Append(": ").Append(pair.Value).Append('\n');
                    }
                    return all.ToString();
                case "quit":
                    Engine.Quit();
                    return "quit\n";
                default:
                    // An unknown command runs no frame and reports no changes.
                    return "unknown command: " + parts[0] + "\n";
            }
            // Entries that are new or changed are printed indented, and entries that vanished are
            // printed as (gone). For example, HP going from 3 to 2.5 adds "  HP: 2.5".
            StringBuilder output = new StringBuilder(result).Append('\n');
            SortedDictionary<string, string> after = Screen();
            foreach (KeyValuePair<string, string> pair in after)
            {
                string old;
                if (!before.TryGetValue(pair.Key, out old) || old != pair.Value)
                {
                    output.Append("  ").Append(pair.Key).Append(": ").Append(pair.Value).Append('\n');
                }
            }
            foreach (string key in before.Keys)
            {
                if (!after.ContainsKey(key))
                {
                    output.Append("  ").Append(key).Append(": (gone)\n");
                }
            }
            return output.ToString();
        }

        /// <summary>
        /// Invariant culture, so "0.5" reads the same in any locale.
        /// </summary>
        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
