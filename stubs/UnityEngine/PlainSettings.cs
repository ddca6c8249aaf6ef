// Stand-in for the Unity engine: Screen, QualitySettings, LayerMask, GUI/GUIStyle (immediate GUI draws nothing; keeps the last frame's labels), EventSystem. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { LandscapeLeft, AutoRotation }

    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() => level;
    }

    // Unity's built-in layers plus the project's own layer names the code asks for.
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "tile", 8 }, { "bgstage", 9 }, { "npc", 10 }, { "3DUILayer", 11 },
        };
        public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1;
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    // Immediate GUI: draws nothing, but keeps the labels each object's OnGUI drew in the last frame (what `screen` prints); a toggle reads the Player's press.
    public static class GUI
    {
        internal static readonly List<KeyValuePair<GameObject, string>> drawn = new List<KeyValuePair<GameObject, string>>();
        internal static GameObject drawing;

        public static void Label(Rect position, string text, GUIStyle style) { if (drawing != null) drawn.Add(new KeyValuePair<GameObject, string>(drawing, text)); }
        // Flips when a press ends inside its rect (GUI rects count y from the top of the screen).
        public static bool Toggle(Rect position, bool value, string text)
        {
            float x = Input.mouse.x, y = Screen.height - Input.mouse.y;
            bool hit = Input.up[0] && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
            return hit ? !value : value;
        }
    }
}

namespace UnityEngine.EventSystems
{
    // The input module's view of the pointer: the Player's taps never land on immediate-mode UI.
    public class EventSystem : Behaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null) currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentSystem;
            }
        }
        public bool IsPointerOverGameObject() => false;
    }
}
