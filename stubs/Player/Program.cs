// Stand-in for the Unity player, the host's part: it starts the app at StartScene, runs the player
// loop of the Unity stand-in, takes the user's clicks and typing as lines on standard input and
// prints what the screen shows after each. Commands: click NAME, toggle NAME, select NAME INDEX,
// type NAME TEXT, enter NAME, key KEY, wait SECONDS, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using App.Enums;
using App.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    static class Program
    {
        static void Main()
        {
            Engine.RegisterScene(EnumScenes.START, Scenes.BuildStart);
            Engine.RegisterScene(EnumScenes.HOME, Scenes.BuildHome);
            Engine.Start(typeof(StartScript).Assembly, "1.0.0");
            SceneManager.LoadScene(EnumScenes.START);
            Settle();

            // The end of the input ends the player at once, as a killed process ends.
            string line;
            while (Engine.IsRunning && (line = Console.ReadLine()) != null)
            {
                try
                {
                    Run(line.Trim().Split(' ', 3));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                Settle();
            }
        }

        static void Run(string[] words)
        {
            switch (words[0])
            {
                case "click":
                    Button button = Get<Button>(words);
                    if (!button.interactable)
                    {
                        throw new ArgumentException(words[1] + " is not interactable");
                    }
                    button.onClick.Invoke();
                    break;
                case "toggle":
                    Toggle toggle = Get<Toggle>(words);
                    toggle.isOn = !toggle.isOn;
                    break;
                case "select":
                    dynamic list = Get<MonoBehaviour>(words);
                    list.SelectedIndex = int.Parse(words.Length > 2 ? words[2] : "");
                    break;
                case "type":
                    TMP_InputField field = Get<TMP_InputField>(words);
                    field.text = words.Length > 2 ? words[2] : "";
                    field.ActivateInputField();
                    break;
                case "enter":
                    field = Get<TMP_InputField>(words);
                    field.onSubmit.Invoke(field.text);
                    break;
                case "key":
                    Input.Press(Enum.Parse<KeyCode>(words.Length > 1 ? words[1] : ""));
                    break;
                case "wait":
                    float until = Time.realtimeSinceStartup + float.Parse(words.Length > 1 ? words[1] : "", CultureInfo.InvariantCulture);
                    while (Engine.IsRunning && Time.realtimeSinceStartup < until)
                    {
                        Frame();
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + words[0]);
            }
        }

        /// <summary>
        /// The last active object of that name in the hierarchy, and its component of that type.
        /// </summary>
        static T Get<T>(string[] words) where T : class
        {
            string name = words.Length > 1 ? words[1] : "";
            GameObject found = Engine.Roots.SelectMany(Active).LastOrDefault(o => o.name == name);
            if (found == null)
            {
                throw new ArgumentException("No active object named " + name);
            }
            return found.GetComponent<T>() ?? throw new ArgumentException(name + " is not a " + typeof(T).Name);
        }

        static IEnumerable<GameObject> Active(GameObject gameObject)
        {
            if (!gameObject.activeSelf)
            {
                return Enumerable.Empty<GameObject>();
            }
            return new[] { gameObject }.Concat(Enumerable.Range(0, gameObject.transform.childCount)
                .SelectMany(i => Active(gameObject.transform.GetChild(i).gameObject)));
        }

        static void Frame()
        {
            Engine.RunFrame();
            Thread.Sleep(10);
        }

        /// <summary>
        /// Runs frames until no web request has been sent or in flight for a few frames, then
        /// prints the screen, followed by an empty line.
        /// </summary>
        static void Settle()
        {
            for (int quiet = 0, sent = -1; Engine.IsRunning && quiet < 5; sent = Engine.RequestsSent)
            {
                Frame();
                quiet = Engine.RequestInFlight || Engine.RequestsSent != sent ? 0 : quiet + 1;
            }
            if (!Engine.IsRunning)
            {
                return;
            }

            foreach (GameObject gameObject in Engine.Roots.SelectMany(Active))
            {
                int depth = 0;
                for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
                {
                    depth++;
                }
                Console.WriteLine(new string(' ', 2 * depth) + gameObject.name + State(gameObject));
            }
            Console.WriteLine();
        }

        static string State(GameObject gameObject)
        {
            string state = "";
            if (gameObject.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
            {
                state = ": " + text.text.Replace("\n", "\\n");
            }
            if (gameObject.GetComponent<TMP_InputField>() is TMP_InputField field)
            {
                state = " [" + field.text + "]" + (field.isFocused ? " (focused)" : "");
            }
            if (gameObject.GetComponent<Toggle>() is Toggle toggle)
            {
                state = toggle.isOn ? " (on)" : " (off)";
            }
            if (gameObject.GetComponent<Slider>() is Slider slider)
            {
                state = " " + slider.value + "/" + slider.maxValue;
            }
            if (gameObject.GetComponent<Selectable>() is Selectable selectable && !selectable.interactable)
            {
                state += " (not interactable)";
            }
            return state;
        }
    }
}
