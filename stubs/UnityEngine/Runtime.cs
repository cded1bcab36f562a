// Stand-in for Unity's engine, not Unity: time, logging, input fed by the host, the screen, the
// application and the attributes that the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// The numbers here differ from Unity's, where A is 97, so an int cast to a KeyCode does not
    /// name the same key.
    /// </summary>
    public enum KeyCode
    {
        None,
        A,
        D,
        E,
        I,
        S,
        W,
        Tab,
        Escape,
        LeftShift,
        LeftControl,
        Mouse0,
        Mouse1
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static float scroll;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => Engine.MousePosition;

        /// <summary>
        /// In notches of the wheel, for the frame it was turned in.
        /// </summary>
        public static Vector2 mouseScrollDelta => new Vector2(0f, scroll);

        /// <summary>
        /// "Mouse ScrollWheel" gives a tenth of a notch each; no other axis is set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll * 0.1f : 0f;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        internal static int width = 1920, height = 1080;

        /// <summary>
        /// Echoes the window size here, while Unity's currentResolution reports the display's
        /// resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type requiredComponent) => types = new[] { requiredComponent };
        public RequireComponent(Type requiredComponent, Type requiredComponent2) => types = new[] { requiredComponent, requiredComponent2 };
    }
}
