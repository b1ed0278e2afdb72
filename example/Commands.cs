/*
 * Reads one typed line, splits it into words and picks a command by its first word and word count.
 * Move sets two input axes. Click turns a world point into a screen point and clicks there. Press
 * and menu find a live object by name and invoke a button or a ContextMenu method. Wait and show
 * run frames or print the tree of live objects. Click and press each step one frame so that their
 * effects run. Any other line gives false and leaves the state unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using ComponentSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Turns typed commands into the host's input: axes, clicks, button presses, game time, editor
    /// menu items, and a print of the screen.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Printed by Program for any line that Run rejects or that holds a word which is not a
        /// number.
        /// </summary>
        public const string Help = "Commands: move X Y | click X Y | press NAME | wait SECONDS | menu NAME ITEM | show";

        /// <summary>
        /// False for a line that is no command.
        /// </summary>
        public static bool Run(string line)
        {
            // Repeated spaces are dropped, so "move  1   2" still has three words and matches the
            // move case.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Parses on demand, so words that are not numbers fail only when their case reads
            // them. float.Parse then throws FormatException, which Program catches to print Help.
            // The invariant culture means "1.5" always uses a dot.
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            // An empty words array gives null here, which no case matches, so Run returns false.
            switch (words.FirstOrDefault())
            {
                // The when clauses check the word count, so "move 1" falls through to return false
                // instead of throwing on a missing word.
                case "move" when words.Length == 3:
                    Input.SetAxis("Horizontal", Number(1));
                    Input.SetAxis("Vertical", Number(2));
                    return true;
                case "click" when words.Length == 3:
                    // X and Y are world units on the z = 0 plane. The main camera maps them to the
                    // screen point the click needs.
                    Input.Click(Camera.main.WorldToScreenPoint(new Vector3(Number(1), Number(2))));
                    Host.Step();
                    return true;
                case "press" when words.Length == 2:
                    Press(words[1]);
                    return true;
                case "wait" when words.Length == 2:
                    // Seconds are turned into a whole number of frames by Host.Run.
                    Host.Run(Number(1));
                    return true;
                case "menu" when words.Length > 2:
                    // Only the object name must be one word; the item may hold spaces. "menu
                    // Healer Heal All" looks for the item "Heal All" on the object "Healer".
                    Menu(words[1], string.Join(' ', words.Skip(2)));
                    return true;
                case "show" when words.Length == 1:
                    // Walks every root and its children in creation order, indenting two spaces
                    // per level.
                    foreach (var root in Host.Roots)
                        Show(root.transform, "");
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The live object of that name, active and not scaled to zero where shown is asked.
        /// </summary>
        public static GameObject Find(string name, bool shown = false) =>
            Host.Roots.SelectMany(r => All(r.transform)).Select(t => t.gameObject)
                .FirstOrDefault(g => g.name == name && (!shown || IsShown(g.transform)));

        /// <summary>
        /// Yields the node first, then each child's subtree, so Find returns the first match in
        /// depth-first pre-order.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Transform> All(Transform t) =>
            Enumerable.Range(0, t.childCount).SelectMany(i => All(t.GetChild(i))).Prepend(t);

        /// <summary>
        /// An object counts as shown only if it is active and it and every ancestor have a scale
        /// other than zero. A panel with scale zero therefore hides all its buttons from Press.
        /// </summary>
        private static bool IsShown(Transform t) =>
            t.gameObject.activeInHierarchy && t.localScale != Vector3.zero && (t.parent == null || IsShown(t.parent));

        private static void Press(string name)
        {
            // Only shown objects qualify, so a button under a zero-scaled panel is reported as
            // missing, not pressed.
            var button = Find(name, shown: true)?.GetComponent<Button>();
            if (button == null)
            {
                Console.WriteLine($"No button {name} on the screen");
                return;
            }
            // Calls the listeners directly, without any pointer event, and then steps one frame so
            // that what they start gets to run.
            button.onClick.Invoke();
            Host.Step();
        }

        private static void Menu(string name, string item)
        {
            // Find is called without shown, so hidden objects still take menu commands. GetMethods
            // without flags lists only public methods, inherited ones included. The first method
            // on any MonoBehaviour of the object whose ContextMenu item text equals item wins.
            var method = Find(name)?.GetComponents<MonoBehaviour>().SelectMany(c => c.GetType().GetMethods().Select(m => (c, m)))
                .FirstOrDefault(x => x.m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(a => a.menuItem == item));
            // The result is a nullable tuple. It is null when no object has the name, or when no
            // method carries that item, and both cases give the same message.
            if (method?.m == null)
                Console.WriteLine($"No menu item {item} on {name}");
            else
                method.Value.m.Invoke(method.Value.c, null);
        }

        /// <summary>
        /// Prints one line per object with its world position and the state of the components it
        /// carries, then recurses into its children.
        /// </summary>
        private static void Show(Transform t, string indent)
        {
            var g = t.gameObject;
            // An object that is inactive itself is skipped with its whole subtree and prints
            // nothing.
            if (!g.activeSelf) return;
            // A zero-scaled object prints only its name and "hidden", and its children are not
            // listed.
            if (t.localScale == Vector3.zero)
            {
                Console.WriteLine($"{indent}{g.name} hidden");
                return;
            }
            var line = $"{indent}{g.name} {t.position}";
            // DeltaAngle maps the z euler angle into -180..180, so 350 prints as -10.
            float angle = Mathf.DeltaAngle(0, t.eulerAngles.z);
            // Angles within half a degree of zero are left out, so an unrotated object prints no
            // rot.
            if (Mathf.Abs(angle) > 0.5f) line += $" rot {angle:0}";
            if (g.GetComponent<TMP_Text>() is { } text) line += $" \"{text.text}\"";
            if (g.GetComponent<Image>() is { } image) line += $" {image.color} fill {image.fillAmount:0.##}";
            if (g.GetComponent<Slider>() is { } slider) line += $" slider {slider.value:0.###}";
            if (g.GetComponent<SpriteRenderer>() is { } sprite) line += $" {sprite.color} {sprite.material.name}{(sprite.flipX ? " flipX" : "")}";
            // A disabled LineRenderer prints nothing. Only its first two points are shown.
            if (g.GetComponent<LineRenderer>() is { enabled: true } laser) line += $" laser {laser.GetPosition(0)} -> {laser.GetPosition(1)}";
            // The first point is read only when the trail has points, so an empty trail prints "0
            // points" with no position.
            if (g.GetComponent<TrailRenderer>() is { } trail) line += $" trail {trail.positionCount} points" + (trail.positionCount > 0 ? $" from {trail.GetPosition(0)}" : "");
            // Health is printed only when the ComponentCar has Data set.
            if (g.GetComponent<ComponentCar>() is { Data: not null } module) line += $" hp {module.CurrentHealth}/{module.MaxHealth}";
            // Each AudioSource that is playing adds the name of its clip, so one object can print
            // several.
            foreach (var source in g.GetComponents<AudioSource>().Where(s => s.isPlaying))
                line += $" plays {source.clip.name}";
            Console.WriteLine(line);
            for (int i = 0; i < t.childCount; i++)
                Show(t.GetChild(i), indent + "  ");
        }
    }
}
