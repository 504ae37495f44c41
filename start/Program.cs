/*
 * Drives the game from the console: Main builds and loads the scenes through Scenes.Start, then
 * passes each input line to Execute until input ends or quit arrives. Commands find UI objects by
 * object name among active ones and call their handlers directly. The screen command prints what
 * Visible judges shown: active, not faded out, not slid off the top and, in a carousel, centred.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The console start: builds the game's scenes, loads the home screen, then reads one command
    /// a line (wait, tap, type, swipe, stick, screen, quit) and runs the frames.
    /// </summary>
    public static class Program
    {
        /// <summary>Panels at this height or above have slid off the top of the screen.</summary>
        public const float OFF_SCREEN_TOP = 300f;

        public static void Main(string[] args)
        {
            Scenes.Start();
            Console.WriteLine("Commands: wait <seconds> | tap <button> [index] | type <field> <text> | swipe <scroll view> <dx> | stick <x> <y> | screen | quit");
            string line;
            while ((line = Console.ReadLine()) != null && Execute(line, Console.Out))
            {
            }
        }

        /// <summary>Runs one command; false on quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // Splits into at most three pieces, so the last keeps its spaces: "type Pseudo my
            // name" sets the text "my name".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            // Missing arguments, bad numbers and objects Find cannot see are reported and the loop
            // goes on; any other exception escapes and ends Main.
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        // Number parses with the invariant culture, so decimals are written with a
                        // dot whatever the machine's locale.
                        EngineLoop.Run(Number(words[1]));
                        break;
                    case "tap":
                        Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0, output);
                        break;
                    case "type":
                        InputField field = Find<InputField>(words[1], 0);
                        string text = words.Length > 2 ? words[2] : string.Empty;
                        field.text = text;
                        // onEndEdit is invoked by hand because setting text alone does not count
                        // as the user finishing an edit.
                        field.onEndEdit.Invoke(text);
                        break;
                    case "swipe":
                        Swipe(Find<ScrollRect>(words[1], 0), Number(words[2]));
                        break;
                    case "stick":
                        // Re-splitting the remaining words yields both axes from "stick 0.5 -1"; a
                        // missing y reads past the array and lands in the catch.
                        string[] axes = words.Skip(1).SelectMany(w => w.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
                        CnControls.CnInputManager.SetAxis("Horizontal", Number(axes[0]));
                        CnControls.CnInputManager.SetAxis("Vertical", Number(axes[1]));
                        break;
                    case "screen":
                        Screen(output);
                        break;
                    default:
                        output.WriteLine($"unknown command: {words[0]}");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                output.WriteLine($"cannot {line.Trim()}: {e.Message}");
            }
            return true;
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        private static T Find<T>(string name, int index) where T : Component
        {
            // Matches by object name among active objects; index picks the nth match in the order
            // the engine returns them.
            List<T> found = UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.name == name && c.gameObject.activeInHierarchy).ToList();
            if (index >= found.Count)
                throw new ArgumentException($"no visible {typeof(T).Name} named {name}" + (index > 0 ? $" #{index}" : ""));
            return found[index];
        }

        private static void Tap(string name, int index, TextWriter output)
        {
            Button button = Find<Button>(name, index);
            // A disabled button is reported rather than thrown, so it never reaches Execute's
            // catch.
            if (!button.interactable)
            {
                output.WriteLine($"{name} is not interactable");
                return;
            }
            button.onClick.Invoke();
        }

        /// <summary>A drag over the carousel: begin drag, content moved by dx, end drag.</summary>
        private static void Swipe(ScrollRect view, float dx)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (IBeginDragHandler handler in view.GetComponents<IBeginDragHandler>())
                handler.OnBeginDrag(data);
            // Between begin and end the content jumps by dx; ScrollRect itself implements both
            // handlers, so it and any other handler on the same object receive the calls.
            view.content.anchoredPosition += new Vector2(dx, 0);
            foreach (IEndDragHandler handler in view.GetComponents<IEndDragHandler>())
                handler.OnEndDrag(data);
        }

        /// <summary>
        /// The display: every visible text (with its colour when not white), image with art (with
        /// its fill when not full) and hole skin, each with its object's name.
        /// </summary>
        public static void Screen(TextWriter output)
        {
            foreach (Component shown in Visible())
            {
                // InputField is tested before Text so a field prints its own text; an image
                // without a sprite yields null and is skipped; the last arm, a HoleSkin, prints
                // its name without "(Clone)".
                string line = shown switch
                {
                    InputField field => Shown(field.text, field.textComponent.color),
                    Text text => Shown(text.text, text.color),
                    Image image => image.sprite == null ? null : $"[{image.sprite.name}]" + (image.fillAmount < 1f ? $" fill {image.fillAmount:0.00}" : ""),
                    _ => $"[{shown.name.Replace("(Clone)", "")}]",
                };
                // A skin is labelled with its parent's name.
                if (!string.IsNullOrEmpty(line))
                    output.WriteLine($"{(shown is HoleSkin ? shown.transform.parent.name : shown.name)}: {line}");
            }
        }

        private static string Shown(string text, Color color)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            text = text.Replace("\n", " / ");
            // Alpha is ignored and only pure white omits the suffix: red "GO" prints "GO
            // (#FF0000)".
            return color.r == 1f && color.g == 1f && color.b == 1f ? text : $"{text} (#{ColorUtility.ToHtmlStringRGB(color)})";
        }

        public static IEnumerable<Component> Visible()
        {
            // Every condition must hold: a Text inside an InputField is skipped since the field
            // prints it, each CanvasGroup from the object up needs alpha above 0, and each
            // RectTransform from the object up must sit below OFF_SCREEN_TOP.
            return UnityEngine.Object.FindObjectsOfType<Component>()
                .Where(c => (c is Text || c is InputField || c is Image || c is HoleSkin) && c.gameObject.activeInHierarchy
                            && !(c is Text && c.GetComponentInParent<InputField>() != null)
                            && c.GetComponentsInParent<CanvasGroup>().All(g => g.alpha > 0f) && InView(c)
                            && c.GetComponentsInParent<RectTransform>().All(t => t.anchoredPosition.y < OFF_SCREEN_TOP));
        }

        /// <summary>A carousel shows only the element its content is centred on.</summary>
        private static bool InView(Component c)
        {
            SnapScrollViewElement element = c.GetComponentInParent<SnapScrollViewElement>();
            ScrollRect view = element == null ? null : element.GetComponentInParent<ScrollRect>();
            // Outside a carousel everything counts as in view; inside, an element 50 from the
            // content's x shows and one 150 away does not.
            return view == null || Mathf.Abs(element.XPosition - view.content.anchoredPosition.x) < 100f;
        }
    }
}
