// Part of the start (Host/): the typed commands that stand in for a player's touches and keys.
// One command a line; between commands a few frames run so the game reacts. The tests drive the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns one typed line into a simulated player action, then advances the game through
    /// Engine.Frame. The only state it keeps is the output writer and Finished, so a caller passes
    /// lines to Execute until Finished turns true.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Time handed to Engine.Frame for each simulated frame. Wait divides by it, so "wait 1"
        /// runs 10 frames and "wait 0.25" runs Math.Ceiling(2.5) = 3.
        /// </summary>
        public const float FrameStep = 0.1f;
        /// <summary>
        /// After any command but wait, three frames of FrameStep each (0.3 seconds of game time)
        /// let listeners and animations react before the next line.
        /// </summary>
        public const int FramesBetweenCommands = 3;

        /// <summary>
        /// Receives every line look prints and every "!" or "?" message, because commands report
        /// their failures here instead of throwing past Execute.
        /// </summary>
        private readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// True after "quit", or after any other line once Engine.QuitRequested is set, for example
        /// by a game button that asks to quit.
        /// </summary>
        public bool Finished { get; private set; }

        // Runs one typed line and a few frames after it.
        public void Execute(string line)
        {
            // Trimming keeps an indent or trailing newline out of the verb. Blank lines and lines
            // starting with # are skipped without running any frames.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return;

            // The first space splits verb from argument: "click Start Back" gives verb "click" and
            // rest "Start Back". A bare "look" gives an empty rest, which look treats as no
            // filter.
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            // Any exception from a command becomes one "!" line, and the frames still run
            // afterwards. Examples are a bad number, an unknown key name or a name that matches
            // nothing.
            try
            {
                switch (verb)
                {
                    case "look": Look(rest); break;
                    case "click": Click(rest); break;
                    case "type": Type(rest); break;
                    case "toggle": Toggle(rest); break;
                    case "scroll": Scroll(rest); break;
                    // Parsing ignores case, so "key escape" and "key Escape" press the same
                    // KeyCode.
                    case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                    // InvariantCulture makes "0.5" parse the same under any system locale.
                    case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    // Returns before the frames and before Finished is overwritten from
                    // Engine.QuitRequested, so Finished stays true.
                    case "quit": Finished = true; return;
                    default: output.WriteLine("? unknown command: " + verb + " (look, click, type, toggle, scroll, key, wait, quit)"); break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("! " + e.GetType().Name + ": " + e.Message);
            }
            // Wait has already run its own frames; three more would stretch every wait by 0.3
            // seconds.
            if (verb != "wait")
                Frames(FramesBetweenCommands);
            Finished = Engine.QuitRequested;
        }

        /// <summary>
        /// Stops as soon as the game requests to quit, so no frame runs after that point.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitRequested; i++)
                Engine.Frame(FrameStep);
        }

        private void Wait(float seconds)
        {
            // Rounds up so that a partial step still runs a whole frame; zero seconds runs none.
            Frames((int)Math.Ceiling(seconds / FrameStep));
        }

        // Prints what a player sees: texts, buttons (with their sprite and whether they can be pressed), inputs,
        // toggles, scroll views and the pictures that show a state.
        public void Look(string under)
        {
            // In the order the objects were made, which is the scenes' hierarchy order.
            var order = UnityEngine.Object.FindObjectsOfType<Transform>().Select((t, i) => (t, i)).ToDictionary(e => e.t, e => e.i);
            // Button labels and texts inside an input are dropped, since the button and input
            // lines already show them. Images on buttons are dropped because the button line shows
            // their sprite. Names come from Named separately for each kind, so two kinds may share
            // a name.
            var entries = Named(FindShown<Text>().Where(t => !IsLabel(t) && !Inside<InputField>(t.transform))).Select(e => (e.Key, (Component)e.Value))
                .Concat(Named(FindShown<Button>()).Select(e => (e.Key, (Component)e.Value)))
                .Concat(Named(FindShown<InputField>()).Select(e => (e.Key, (Component)e.Value)))
                .Concat(Named(FindShown<UnityEngine.UI.Toggle>()).Select(e => (e.Key, (Component)e.Value)))
                .Concat(Named(FindShown<ScrollRect>()).Select(e => (e.Key, (Component)e.Value)))
                .Concat(Named(FindShown<Image>().Where(i => i.sprite != null && i.GetComponent<Button>() == null)).Select(e => (e.Key, (Component)e.Value)))
                .OrderBy(e => order[e.Item2.transform]);
            foreach (var entry in entries)
            {
                // With an argument, only entries whose own object or some ancestor is named
                // exactly that are printed, so "look Shop" limits output to the shop panel.
                if (under.Length > 0 && !IsUnder(entry.Item2.transform, under))
                    continue;
                string name = entry.Item1;
                var c = entry.Item2;
                if (c is Button button)
                {
                    var label = Label(button);
                    var image = button.GetComponent<Image>();
                    // A pressable button named Duel with label L and sprite S prints: [button]
                    // Duel "L" <S>. An empty label or a missing sprite drops that part, and "
                    // (disabled)" is appended when CanPress fails.
                    output.WriteLine("[button] " + name + (label != null && label.text != "" ? " \"" + label.text + "\"" : "")
                        + (image != null && image.sprite != null ? " <" + image.sprite.name + ">" : "")
                        + (CanPress(button) ? "" : " (disabled)"));
                }
                else if (c is InputField input)
                    output.WriteLine("[input] " + name + " = \"" + input.text + "\"");
                else if (c is UnityEngine.UI.Toggle toggle)
                    output.WriteLine("[toggle] " + name + (toggle.isOn ? " on" : " off"));
                else if (c is ScrollRect scroll)
                    output.WriteLine("[scroll] " + name + " at " + scroll.normalizedPosition.x.ToString("0.##", CultureInfo.InvariantCulture)
                        + " " + scroll.normalizedPosition.y.ToString("0.##", CultureInfo.InvariantCulture));
                else if (c is Image shown)
                    output.WriteLine("[image] " + name + ": " + shown.sprite.name);
                else if (c is Text text && text.text != "")
                    output.WriteLine("[text] " + name + ": " + text.text.Replace("\n", " / "));
            }
        }

        /// <summary>
        /// Looks the button up by its listed name first and by its label text second, then calls
        /// its onClick listeners directly, without pointer events.
        /// </summary>
        private void Click(string name)
        {
            var button = Find<Button>(name, b => Label(b)?.text);
            // A button that is not interactable, is hidden, or sits under a non-interactable
            // CanvasGroup is only reported, as a player's tap would do nothing.
            if (!CanPress(button))
            {
                output.WriteLine("! " + name + " cannot be pressed now");
                return;
            }
            button.onClick.Invoke();
        }

        private void Type(string rest)
        {
            // The name may hold spaces: the longest known input name that starts the line wins.
            var inputs = Named<InputField>(FindShown<InputField>());
            // With inputs "Answer 1 Text" and "Question Text", the line "type Answer 1 Text Paris"
            // matches "Answer 1 Text". Preferring the longest key stops a shorter name that begins
            // the line from taking words that belong to a longer one.
            var match = inputs.Where(e => rest == e.Key || rest.StartsWith(e.Key + " ")).OrderByDescending(e => e.Key.Length).FirstOrDefault();
            // When nothing matches, FirstOrDefault leaves the default pair, whose Value is null.
            if (match.Value == null)
                throw new ArgumentException("no input named in: " + rest);
            // Whatever follows the name, trimmed, becomes the text; a line with only the name sets
            // an empty string.
            string text = rest.Substring(match.Key.Length).Trim();
            match.Value.text = text;
            // Setting text does not fire onEndEdit, so its listeners are invoked by hand with the
            // same text. Unlike click, no interactable check is made.
            match.Value.onEndEdit.Invoke(text);
        }

        private void Toggle(string name)
        {
            // Toggles are found by listed name only, since no label function is passed.
            var toggle = Find<UnityEngine.UI.Toggle>(name, null);
            if (!CanPress(toggle))
            {
                output.WriteLine("! " + name + " cannot be pressed now");
                return;
            }
            // Changing isOn raises the toggle's onValueChanged, so its listeners run as after a
            // tap.
            toggle.isOn = !toggle.isOn;
        }

        // A drag of the scroll view to the normalized position X Y, as a finger would do it.
        private void Scroll(string rest)
        {
            // The last two words are X and Y, and everything before them is the name. "scroll Home
            // Inventory Scroll 0 1" finds "Home Inventory Scroll" and targets (0, 1). With fewer
            // than two words the index goes negative, and the exception is reported.
            var parts = rest.Split(' ');
            string name = string.Join(" ", parts.Take(parts.Length - 2));
            var scroll = Find<ScrollRect>(name, null);
            var to = new Vector2(float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture), float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture));
            // One event object is shared by every handler for the whole gesture.
            var data = new PointerEventData();
            // Begin and a first drag go out before the position changes, one frame passes, and
            // then the position is set. A second drag and the end follow, so end-of-drag handlers
            // read the new position.
            foreach (var h in scroll.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            foreach (var h in scroll.GetComponents<IDragHandler>()) h.OnDrag(data);
            Engine.Frame(FrameStep);
            scroll.normalizedPosition = to;
            foreach (var h in scroll.GetComponents<IDragHandler>()) h.OnDrag(data);
            foreach (var h in scroll.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        }

        /// <summary>
        /// Checks the selectable's own flag, that it is shown, and every CanvasGroup from its own
        /// object up to the root, since any of them with interactable off blocks input below it.
        /// </summary>
        private static bool CanPress(Selectable s)
        {
            if (!s.interactable || !Shown(s))
                return false;
            for (var t = s.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return false;
            }
            return true;
        }

        private static bool Shown(Behaviour b)
        {
            // A disabled component on an active object counts as hidden, as does an enabled one
            // under an inactive parent.
            return b.enabled && b.gameObject.activeInHierarchy;
        }

        // A button's label: a Text on one of its children.
        private static Text Label(Button button)
        {
            // Only a shown Text that is a direct child counts, and the first one found wins; a
            // button without one gets a null label.
            return FindShown<Text>().FirstOrDefault(t => t.transform.parent == button.transform);
        }

        // A button's label is shown on the button's own line; its other texts (counters, prices) on their own.
        private static bool IsLabel(Text text)
        {
            // Only the Text that Label picks for the parent button is folded into the button line;
            // other child texts, such as counters, print on their own.
            var button = text.transform.parent != null ? text.transform.parent.GetComponent<Button>() : null;
            return button != null && Label(button) == text;
        }

        private static bool Inside<T>(Transform t) where T : Component
        {
            // Starts at the parent, so a T on the object itself does not count.
            for (t = t.parent; t != null; t = t.parent)
                if (t.GetComponent<T>() != null)
                    return true;
            return false;
        }

        private static bool IsUnder(Transform t, string name)
        {
            for (; t != null; t = t.parent)
                if (t.name == name)
                    return true;
            return false;
        }

        private static IEnumerable<T> FindShown<T>() where T : Behaviour
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Where(Shown);
        }

        // T by its name in the list that look prints, else by the label it shows.
        private static T Find<T>(string name, Func<T, string> label) where T : Behaviour
        {
            // An exact listed key wins, including the path and #N forms. The label fallback
            // applies only when a label function is given, which only click does.
            var named = Named(FindShown<T>());
            if (named.TryGetValue(name, out var found))
                return found;
            var byLabel = label == null ? null : named.Values.FirstOrDefault(c => label(c) == name);
            if (byLabel != null)
                return byLabel;
            throw new ArgumentException("nothing named " + name + " (try look)");
        }

        // Names unique among the objects of one kind: the GameObject's name, else the path from a parent
        // that tells them apart, else with #N after it.
        private static Dictionary<string, T> Named<T>(IEnumerable<T> items) where T : Component
        {
            // Objects are grouped by GameObject name, and each key grows by parent names until
            // only one object in its group ends with it. Two Texts named Price under "Product
            // gloves5" and "Product gloves10" become "Product gloves5/Price" and "Product
            // gloves10/Price".
            var result = new Dictionary<string, T>();
            foreach (var group in items.GroupBy(c => c.name))
            {
                foreach (var c in group)
                {
                    string key = c.name;
                    for (var p = c.transform.parent; p != null && group.Count(o => Suffix(o.transform, key)) > 1; p = p.parent)
                        key = p.name + "/" + key;
                    // Copies that share their whole path (rows a script instantiates) go by their name and #N.
                    if (group.Count(o => Suffix(o.transform, key)) > 1)
                        key = c.name;
                    Add(result, key, c);
                }
            }
            return result;
        }

        /// <summary>
        /// The first copy keeps the key, the next gets #2, then #3, and so on.
        /// </summary>
        private static void Add<T>(Dictionary<string, T> result, string key, T c)
        {
            string unique = key;
            for (int i = 2; result.ContainsKey(unique); i++)
                unique = key + "#" + i;
            result[unique] = c;
        }

        private static bool Suffix(Transform t, string path)
        {
            // The leading slash makes matches cover whole segments, so a path ending in "XCircle"
            // does not match "Circle".
            return Path(t).EndsWith("/" + path) || Path(t) == path;
        }

        private static string Path(Transform t)
        {
            // Builds the path from the root down, with names joined by slashes.
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
