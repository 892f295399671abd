// The player: stands in for the Unity player. It loads a scene, runs the frames and applies
// typed commands (show, click, hover, type, key, wait, quit), printing the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    public class PlayerHost
    {
        private static bool s_installed;
        private GameObject m_hovered;

        /// <summary>Seconds of game time still to pass before the next command (set by "wait").</summary>
        public float WaitLeft { get; private set; }

        public PlayerHost()
        {
            if (s_installed) return;
            s_installed = true;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Win32.Win32Library.Install(typeof(UserFobidden.PlatformAPI_WIN32).Assembly);
        }

        /// <summary>A fresh engine with the scene loaded and awake.</summary>
        public void Start(string scene)
        {
            Engine.Reset();
            Engine.LoadScene(scene);
        }

        public void Frame(float dt)
        {
            Engine.Tick(dt);
            WaitLeft = Math.Max(0f, WaitLeft - dt);
        }

        /// <summary>Applies one command and returns what it prints.</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return "";
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "show": return Show();
                    case "click": return Click(Find(rest, true));
                    case "hover": return Hover(Find(rest, true));
                    case "type": return Type(rest);
                    case "key":
                        Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                        return "";
                    case "wait":
                        WaitLeft = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
                        return "";
                    case "quit":
                        Application.Quit();
                        return "";
                    default:
                        return "player: unknown command '" + verb + "' (show, click, hover, type, key, wait, quit)";
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                return "player: " + e.Message;
            }
        }

        /// <summary>The object at a path ("A/B/C") or ending with it, or with that unique name; "path#2" is the second of several.</summary>
        public GameObject Find(string path, bool activeOnly)
        {
            if (path.Length == 0) throw new ArgumentException("a path is needed");
            int hash = path.LastIndexOf('#');
            int nth = hash > 0 && int.TryParse(path.Substring(hash + 1), out int n) ? n : 0;
            if (nth > 0) path = path.Substring(0, hash);
            List<GameObject> found = Engine.AllObjects().Where(g => (!activeOnly || g.activeInHierarchy) && Matches(g, path)).ToList();
            if (found.Count == 0) throw new ArgumentException("no " + (activeOnly ? "active " : "") + "object '" + path + "'");
            if (nth > 0) return nth <= found.Count ? found[nth - 1] : throw new ArgumentException("no object '" + path + "' #" + nth);
            if (found.Count > 1) throw new ArgumentException("'" + path + "' is ambiguous: " + string.Join(", ", found.Select(Engine.PathOf)));
            return found[0];
        }

        private static bool Matches(GameObject go, string path)
        {
            string full = Engine.PathOf(go);
            return full == path || full.EndsWith("/" + path);
        }

        private string Click(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            if (c == null || !c.enabled) return "player: '" + Engine.PathOf(go) + "' takes no clicks";
            // The messages go straight to the found object, whatever lies over it, while a real
            // NGUI click reaches only the collider that UICamera's raycast finds under the
            // pointer.
            Input.Press(KeyCode.Mouse0);
            go.SendMessage("OnPress", true);
            if (go) go.SendMessage("OnPress", false);
            if (go) go.SendMessage("OnClick");
            return "";
        }

        private string Hover(GameObject go)
        {
            if (m_hovered != null && m_hovered != go) m_hovered.SendMessage("OnHover", false);
            m_hovered = go;
            go.SendMessage("OnHover", true);
            return "";
        }

        private string Type(string rest)
        {
            int space = rest.IndexOf(' ');
            string path = space < 0 ? rest : rest.Substring(0, space);
            string text = space < 0 ? "" : rest.Substring(space + 1);
            UIInput input = Find(path, true).GetComponent<UIInput>();
            if (input == null) return "player: '" + path + "' is no input";
            input.isSelected = true;
            // The whole text is set in one assignment, not character by character from the
            // keyboard as UIInput receives it in a running game.
            input.value = text;
            return "";
        }

        /// <summary>The active objects, one a line, with what they show.</summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene ").Append(Engine.ActiveSceneName).Append('\n');
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                sb.Append(Engine.PathOf(go));
                foreach (Component c in go.GetComponents<Component>()) sb.Append(Describe(c));
                UIRect widget = go.GetComponent<UIRect>();
                if (widget != null && widget.alpha < 1f) sb.Append(" alpha=").Append(widget.alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                sb.Append('\n');
            }
            return sb.ToString();
        }

        private static string Describe(Component c)
        {
            switch (c)
            {
                case UILabel label: return " label=\"" + label.text.Replace("\n", "\\n") + "\"";
                case UIInput input: return " input=\"" + input.value + "\"" + (input.isSelected ? " selected" : "");
                case UISprite sprite: return sprite.spriteName.Length > 0 ? " sprite=" + sprite.spriteName : "";
                case UITexture texture: return texture.mainTexture != null ? " texture=" + texture.mainTexture.width + "x" + texture.mainTexture.height : "";
                case UIToggle toggle: return " toggle=" + (toggle.value ? "on" : "off");
                case UIButton button: return button.isEnabled ? "" : " disabled";
                case Collider collider: return collider.enabled ? " [click]" : "";
                case AudioSource audio: return audio.isPlaying ? " playing=" + audio.clip.name : "";
                default: return "";
            }
        }
    }
}
