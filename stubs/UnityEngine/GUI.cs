// Stand-in for Unity's immediate-mode GUI (not Unity's code). Each OnGUI pass records what it
// draws as text lines for the host; a button is clicked when mouse button 0 goes up inside it.
// GUI coordinates run top-down from the top-left corner; scroll views offset and clip them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill }

    public static class GUI
    {
        static List<string> drawn = new List<string>();
        static readonly Stack<(Vector2 offset, Rect clip)> scrollViews = new Stack<(Vector2, Rect)>();

        internal static void BeginPass()
        {
            drawn = new List<string>();
            scrollViews.Clear();
        }

        internal static IReadOnlyList<string> EndPass() { return drawn; }

        static Rect Place(Rect r)
        {
            if (scrollViews.Count == 0) return r;
            Vector2 o = scrollViews.Peek().offset;
            return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
        }

        static void Record(string kind, Rect r, string text) { drawn.Add(kind + " " + Place(r) + " " + text); }

        public static void Label(Rect position, string text) { Record("Label", position, text); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }

        public static bool Button(Rect position, string text)
        {
            Record("Button", position, text);
            if (!Input.GetMouseButtonUp(0)) return false;
            Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (scrollViews.Count > 0 && !scrollViews.Peek().clip.Contains(mouse)) return false;
            return Place(position).Contains(mouse);
        }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            Record("Texture", position, image == null ? "(none)" : image.name);
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Rect p = Place(position);
            scrollViews.Push((new Vector2(p.x - scrollPosition.x, p.y - scrollPosition.y), p));
            return scrollPosition;
        }

        public static void EndScrollView() { scrollViews.Pop(); }
    }
}
