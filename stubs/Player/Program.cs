// The host's part (stand-in for Unity's player): starts the game's Main scene and runs its frames, then takes
// typed commands from standard input, one a line:
//   frames N | wait S | sleep S | call TYPE METHOD [ARG...] | click PATH | type PATH TEXT | drag X Y DIR | tap X Y | back | show | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Garvibex;
using Garvibex.Core;
using UnityEngine;
using UnityEngine.EventSystems;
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
            // Unity seeds its random numbers anew at each launch (the tests keep the engine stand-in's fixed seed).
            UnityEngine.Random.InitState(Environment.TickCount);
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

        // Points the game's hosts at the server, sets the data folder (and the device id it stands for), loads the Main
        // scene and runs a second of it.
        public static void Start(string server, string dataFolder)
        {
            Uri uri = new Uri(server);
            foreach (string host in GameHosts)
            {
                EngineHost.HostMap[host] = uri.Host + ":" + uri.Port;
            }
            Directory.CreateDirectory(dataFolder);
            EngineHost.PersistentDataPath = dataFolder;
            // A data folder is a device of its own: two Players on one machine are two players to the server.
            EngineHost.DeviceUniqueIdentifier = EngineHost.MakeDeviceId(Path.GetFullPath(dataFolder));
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
                    case "sleep":
                        EngineHost.Sleep(float.Parse(parts[1], CultureInfo.InvariantCulture));
                        return "slept " + parts[1] + " s";
                    case "call":
                        return Call(parts[1], parts[2]);
                    case "click":
                        return Click(parts[1]);
                    case "type":
                        return Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                    case "drag":
                    case "tap":
                        return Touch(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    case "back":
                        EngineHost.PressKey(KeyCode.Escape);
                        return "pressed back";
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
            string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Type type = SceneTable.FindType(typeName);
            UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
            if (target == null)
            {
                return "no live " + typeName;
            }
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == parts[0] && m.GetParameters().Count(p => !p.IsOptional) < parts.Length && m.GetParameters().Length >= parts.Length - 1
                    && m.GetParameters().Take(parts.Length - 1).All(p => p.ParameterType.IsPrimitive || p.ParameterType.IsEnum || p.ParameterType == typeof(string)))
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
            {
                return "no method " + typeName + "." + parts[0];
            }
            object[] values = method.GetParameters()
                .Select(p => p.Position + 1 < parts.Length ? Convert(parts[p.Position + 1], p.ParameterType) : p.DefaultValue).ToArray();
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
            if (!button.interactable)
            {
                return "the button at " + path + " is disabled";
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

        // The board's directions of a drag: one cell left, right, up or down (y grows upwards, as on the board).
        private static readonly Dictionary<string, Vector2> Directions = new Dictionary<string, Vector2>
        {
            { "left", new Vector2(-1f, 0f) }, { "right", new Vector2(1f, 0f) }, { "up", new Vector2(0f, 1f) }, { "down", new Vector2(0f, -1f) },
        };

        // A finger on the board's block at (X, Y), as Unity's EventSystem sends it to the block's handlers: "drag X Y DIR"
        // presses, moves one cell towards DIR and lets go; "tap X Y" presses, lets go and clicks. The game's screen lock,
        // a full-screen blocker when it shows, stops it.
        private static string Touch(string[] args)
        {
            PuzzlePanScene scene = UnityEngine.Object.FindObjectOfType<PuzzlePanScene>();
            int x = int.Parse(args[1], CultureInfo.InvariantCulture);
            int y = int.Parse(args[2], CultureInfo.InvariantCulture);
            CoreBlock block = scene == null || scene.Pan == null ? null : scene.Pan[new Coordinate(x, y)];
            if (block == null || block.Wrapper == null)
            {
                return "no block at " + x + "," + y;
            }
            Garvibex.UI.GameUIManager ui = UnityEngine.Object.FindObjectOfType<Garvibex.UI.GameUIManager>();
            if (ui != null && ui.m_ScreenLock.activeInHierarchy)
            {
                return "the screen is locked";
            }
            GameObject go = block.Wrapper.gameObject;
            Vector2 press = new Vector2(x, y) * CoreDefine.BLOCKLENTH;
            PointerEventData data = new PointerEventData { pressPosition = press, position = press };
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (args[0] == "drag")
            {
                data.delta = Directions[args[3]] * CoreDefine.BLOCKLENTH;
                data.position = press + data.delta;
                Send<IDragHandler>(go, h => h.OnDrag(data));
            }
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            if (args[0] == "tap")
            {
                Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            }
            EngineHost.RunFrame();
            return (args[0] == "drag" ? "dragged " : "tapped ") + string.Join(" ", args.Skip(1));
        }

        private static void Send<T>(GameObject go, Action<T> handler) where T : class
        {
            foreach (T target in go.GetComponents<Component>().OfType<T>().ToList())
            {
                handler(target);
            }
        }

        // The board as a grid, its top row first: each block's match type and the mark of what its explosion clears
        // (- row, | column, x the diagonals, o a 5x5 square, * a colour), "~" a block under a buff (ice, chain, ...),
        // "." an empty cell, "#" no cell.
        private static void ShowBoard(StringBuilder sb)
        {
            PuzzlePanScene scene = UnityEngine.Object.FindObjectOfType<PuzzlePanScene>();
            if (scene == null || scene.Pan == null)
            {
                return;
            }
            sb.Append("\nboard (").Append((PSState)scene.Fsm.CurrentStateID).Append("):");
            for (int y = CoreDefine.PANHEIGHT - 1; y >= 0; y--)
            {
                sb.Append("\n").Append(y).Append(' ');
                for (int x = 0; x < CoreDefine.PANWIDTH; x++)
                {
                    sb.Append(Cell(scene.Pan, new Coordinate(x, y)).PadLeft(4));
                }
            }
            sb.Append("\n  ");
            for (int x = 0; x < CoreDefine.PANWIDTH; x++)
            {
                sb.Append(x.ToString(CultureInfo.InvariantCulture).PadLeft(4));
            }
        }

        private static string Cell(CoreBlockPan pan, Coordinate coord)
        {
            if (!pan.IsValidCoord(coord))
            {
                return "#";
            }
            CoreBlock block = pan[coord];
            if (block == null)
            {
                return ".";
            }
            string color = (CoreDefine.IsMatchable(block.MatchType) ? block.MatchType.ToString().Substring(0, 2) : "")
                + (block.IsBuffEffected ? "~" : "");
            switch (block.Data.ExplodeData.ExplodeType)
            {
                case FindBlockMethods.Row: return color + "-";
                case FindBlockMethods.Column: return color + "|";
                case FindBlockMethods.X: return color + "x";
                case FindBlockMethods.SquareBig: return color + "o";
                case FindBlockMethods.SameColor: return color + "*";
                default: return color.Length > 0 ? color : block.ID.ToString(CultureInfo.InvariantCulture);
            }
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
            ShowBoard(sb);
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
