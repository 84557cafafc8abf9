// Stand-in for Unity's value types and static services: vectors, colours, maths, random numbers, time,
// the screen, the log and the input that the host feeds.
using System.Collections.Generic;

namespace UnityEngine {

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public Vector2 normalized {
            get { float length = (float)System.Math.Sqrt(x * x + y * y); return length > 1e-5f ? this * (1 / length) : new Vector2(0, 0); }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));

        public static float Distance(Vector3 a, Vector3 b) =>
            (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect {
        public float width, height;
        public Rect(float width, float height) { this.width = width; this.height = height; }
    }

    public static class Mathf {
        public static float Abs(float f) => System.Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Lerp(float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);
    }

    public static class Random {
        internal static System.Random state = new System.Random(0);

        public static int Range(int min, int max) => state.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * state.Next(1 << 24) / ((1 << 24) - 1f);
    }

    public static class Time {
        /// <summary>
        /// Fixed at 0.02 s, so one second is always 50 frames; in Unity deltaTime changes from
        /// frame to frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Screen {
        static readonly Object screen = new Object { name = "Screen" };

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) =>
            Engine.Show(screen, $"{width}x{height}, {(fullscreen ? "full screen" : "windowed")}, {preferredRefreshRate} Hz");
    }

    public static class Debug {
        static readonly Object log = new Object { name = "Log" };

        public static void Log(object message, Object context = null) => Engine.Show(context ?? log, "" + message);
    }

    public static class Input {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> released = new HashSet<string>();

        /// <summary>
        /// Returns the set value at once, whereas Unity smooths keyboard axes toward their target
        /// over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButtonUp(string buttonName) => released.Contains(buttonName);

        /// <summary>The host holds an axis at a value until it sets another.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        /// <summary>The host releases a button: GetButtonUp answers true until the frame ends.</summary>
        public static void ReleaseButton(string buttonName) => released.Add(buttonName);
    }

    public class TooltipAttribute : System.Attribute {
        public TooltipAttribute(string tooltip) { }
    }
}
