using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Does the Unity player's part: taps, drags, presses and keys as typed commands, frames of
    /// game time, and what the screen shows.
    /// </summary>
    public static class Player
    {
        const float settle = 0.2f;

        /// <summary>Runs one command line and returns what it prints.</summary>
        public static string Command(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string arg = parts.Length > 1 ? parts[1] : null;
            switch (parts[0])
            {
                case "tap": return Tap(arg) ? "tapped " + arg : "refused: no active, interactable button " + arg;
                case "drag": return Drag(arg, parts.Length > 2 ? parts[2] : null);
                case "hold": Input.Press(new Vector2(Screen.width / 2f, Screen.height / 2f)); EngineLoop.Step(); return "holding";
                case "release": Input.Release(); EngineLoop.Step(); return "released";
                case "key":
                    if (!Enum.TryParse(arg, out KeyCode key)) return "unknown key " + arg;
                    Input.PressKey(key);
                    EngineLoop.Run(settle);
                    return "key " + arg;
                case "wait":
                    EngineLoop.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    return "waited " + arg + " s";
                case "show": return Show();
                default: return "unknown command " + parts[0];
            }
        }

        /// <summary>Taps the top-most active button of that name (or path end), if it takes the tap.</summary>
        public static bool Tap(string name)
        {
            var button = Object.FindObjectsOfType<Button>().Where(b => Matches(b.transform, name))
                .OrderByDescending(b => b.IsInteractable()).ThenByDescending(b => Depth(b.transform), new PathOrder()).FirstOrDefault();
            if (button == null || !button.Press()) return false;
            EngineLoop.Run(settle);
            return true;
        }

        /// <summary>Drags FROM onto the position of TO over a few frames, as a finger would.</summary>
        public static string Drag(string from, string to)
        {
            var src = Find(from);
            var dst = Find(to);
            if (src == null || dst == null) return "refused: nothing named " + (src == null ? from : to);
            var handlers = src.GetComponents<MonoBehaviour>();
            Vector2 start = src.transform.position, end = dst.transform.position;
            var data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start, pointerDrag = src.gameObject };
            Input.Press(start);
            foreach (var h in handlers.OfType<IBeginDragHandler>()) Handle(() => h.OnBeginDrag(data));
            EngineLoop.Step();
            const int steps = 10;
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector2.Lerp(start, end, i / (float)steps);
                data.delta = p - data.position;
                data.position = p;
                Input.Move(p);
                foreach (var h in handlers.OfType<IDragHandler>()) Handle(() => h.OnDrag(data));
                EngineLoop.Step();
            }
            foreach (var h in handlers.OfType<IEndDragHandler>()) Handle(() => h.OnEndDrag(data));
            Input.Release();
            EngineLoop.Run(settle);
            return "dragged " + from + " to " + to;
        }

        /// <summary>A handler's exception is logged and the drag goes on, as Unity's event system does.</summary>
        static void Handle(Action handler)
        {
            try { handler(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>The open panels under the Canvas, top last, with their active texts and buttons (a group faded out to alpha 0 is not seen).</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            // The Canvas first, then the scene's other canvases (the share-bonus panels' manager).
            foreach (var canvas in Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null).OrderBy(c => c.name != "Canvas"))
            foreach (Transform panel in canvas.transform)
            {
                if (!panel.gameObject.activeInHierarchy) continue;
                sb.AppendLine("[" + panel.name.Replace("(Clone)", "") + "]");
                Walk(panel, sb);
            }
            return sb.ToString().TrimEnd();
        }

        static void Walk(Transform t, StringBuilder sb)
        {
            foreach (Transform child in t)
            {
                if (!child.gameObject.activeSelf || child.GetComponent<CanvasGroup>()?.alpha == 0) continue;
                var text = child.GetComponent<Text>()?.text ?? child.GetComponent<TMPro.TMP_Text>()?.text;
                if (!string.IsNullOrEmpty(text)) sb.AppendLine("  " + child.name + ": " + text.Replace("\n", " "));
                var button = child.GetComponent<Button>();
                if (button != null) sb.AppendLine("  <" + child.name + ">" + (button.IsInteractable() ? "" : " (off)"));
                Walk(child, sb);
            }
        }

        static GameObject Find(string path)
        {
            return Object.FindObjectsOfType<GameObject>().Where(g => Matches(g.transform, path))
                .OrderByDescending(g => Depth(g.transform), new PathOrder()).FirstOrDefault();
        }

        static bool Matches(Transform t, string path)
        {
            foreach (var part in path.Split('/').Reverse())
            {
                if (t == null || t.name.Replace("(Clone)", "") != part) return false;
                t = t.parent;
            }
            return true;
        }

        /// <summary>Sibling indices from the root: later siblings are drawn on top.</summary>
        static int[] Depth(Transform t)
        {
            var list = new List<int>();
            for (; t != null; t = t.parent) list.Insert(0, t.GetSiblingIndex());
            return list.ToArray();
        }

        class PathOrder : IComparer<int[]>
        {
            public int Compare(int[] a, int[] b)
            {
                for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
                    if (a[i] != b[i]) return a[i].CompareTo(b[i]);
                return a.Length.CompareTo(b.Length);
            }
        }
    }
}
