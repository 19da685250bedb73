// The host's part (stand-in for Unity's player): starts the game's Main scene and runs its frames, then takes
// typed commands from standard input, one a line:
//   frames N | wait S | call TYPE METHOD [ARG] | click PATH | type PATH TEXT | show | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.Player
{
    public static class Program
    {
        // The hosts that the game's URL constants name; the host map sends them to the server stand-in.
        private static readonly string[] GameHosts =
        {
            "game-release.example:443", "pay-release.example:443", "update.example:443", "log.example:8066",
        };

        public static int Main(string[] args)
        {
            string server = "http://127.0.0.1:5080";
            string data = Path.Combine(Environment.CurrentDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--server")
                {
                    server = args[i + 1];
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            Start(server, data);
            Console.WriteLine(Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                Console.WriteLine(Run(line));
            }
            return 0;
        }

        // Points the game's hosts at the server, sets the data folder, loads the Main scene and runs a second of it.
        public static void Start(string server, string dataFolder)
        {
            Uri uri = new Uri(server);
            foreach (string host in GameHosts)
            {
                EngineHost.HostMap[host] = uri.Host + ":" + uri.Port;
            }
            Directory.CreateDirectory(dataFolder);
            EngineHost.PersistentDataPath = dataFolder;
            SceneTable.Install();
            EngineHost.LoadScene("Main");
            EngineHost.RunSeconds(1f);
        }

        // Runs one typed command and says what it did.
        public static string Run(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            try
            {
                switch (parts[0])
                {
                    case "frames":
                        EngineHost.RunFrames(int.Parse(parts[1], CultureInfo.InvariantCulture));
                        return "ran " + parts[1] + " frames";
                    case "wait":
                        EngineHost.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
                        return "ran " + parts[1] + " s";
                    case "call":
                        return Call(parts[1], parts[2]);
                    case "click":
                        return Click(parts[1]);
                    case "type":
                        return Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                    case "show":
                        return Show();
                    default:
                        return "unknown command: " + parts[0];
                }
            }
            catch (Exception e)
            {
                return "error: " + (e.InnerException ?? e);
            }
        }

        private static string Call(string typeName, string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            Type type = SceneTable.FindType(typeName);
            UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
            if (target == null)
            {
                return "no live " + typeName;
            }
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == parts[0] && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
            if (method == null)
            {
                return "no method " + typeName + "." + parts[0];
            }
            object[] values = parts.Length > 1 ? new[] { Convert(parts[1], method.GetParameters()[0].ParameterType) } : new object[0];
            method.Invoke(target, values);
            EngineHost.RunFrame();
            return "called " + typeName + "." + parts[0];
        }

        private static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string Click(string path)
        {
            GameObject go = GameObject.Find(path);
            Button button = go == null ? null : go.GetComponent<Button>();
            if (button == null)
            {
                return "no button at " + path;
            }
            button.onClick.Invoke();
            EngineHost.RunFrame();
            return "clicked " + path;
        }

        private static string Type(string path, string text)
        {
            GameObject go = GameObject.Find(path);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null)
            {
                return "no input field at " + path;
            }
            field.text = text;
            return "typed into " + path;
        }

        // The screen as text: the scene, then each active object, with its visible texts, images, buttons, sliders and panels.
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene: ").Append(EngineHost.ActiveScene);
            foreach (GameObject root in EngineHost.RootObjects)
            {
                Walk(root.transform, root.name, sb);
            }
            return sb.ToString();
        }

        private static void Walk(Transform t, string path, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            sb.Append('\n').Append(path);
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                Text text = c as Text;
                Slider slider = c as Slider;
                Image image = c as Image;
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    sb.Append(" \"").Append(text.text).Append('"');
                }
                else if (image != null && image.enabled && image.sprite != null)
                {
                    sb.Append(" [image ").Append(image.sprite.name).Append(']');
                }
                else if (slider != null)
                {
                    sb.Append(" [slider ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(']');
                }
                else if (c is Button)
                {
                    sb.Append(" [button]");
                }
                else if (c != null && c.GetType().BaseType != null && c.GetType().BaseType.Name == "UIPanelBase")
                {
                    sb.Append(" [panel ").Append(c.GetType().Name).Append(']');
                }
            }
            foreach (Transform child in t)
            {
                Walk(child, path + "/" + child.name, sb);
            }
        }
    }
}
