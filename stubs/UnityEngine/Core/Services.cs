// Stand-ins for Unity's engine services (Unity engine): Time on the loop's own clock, Input fed by the host, a fixed Screen,
// Application (paths, platform, language, scene loading through the host), Debug to standard output, Cursor and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledTime, unscaled, scaledDelta;
        internal static bool inFixedStep;
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return EngineLoop.FrameTime; } }
        public static float unscaledTime { get { return unscaled; } }
        public static float realtimeSinceStartup { get { return unscaled; } }
        internal static void Advance()
        {
            frameCount++;
            scaledDelta = EngineLoop.FrameTime * timeScale;
            scaledTime += scaledDelta;
            unscaled += EngineLoop.FrameTime;
        }
        internal static void Reset() { scaledTime = unscaled = scaledDelta = 0; frameCount = 0; timeScale = 1f; inFixedStep = false; }
    }

    public enum KeyCode
    {
        None, Space, Escape, Return, LeftControl, LeftAlt, LeftShift,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int fingerId;
    }

    // Buttons ("Fire1", "Fire2", ...) and keys are pressed and released by the host between frames.
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), pendingDown = new HashSet<string>(), pendingUp = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which gives the number of fingers on the screen, so
        /// touch input never reaches the game.
        /// </summary>
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// Throws for every index in this stub, unlike Unity, which gives the touch at an index
        /// below touchCount.
        /// </summary>
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        public static void Press(string button) { if (held.Add(button)) pendingDown.Add(button); }
        public static void Release(string button) { if (held.Remove(button)) pendingUp.Add(button); }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }
        internal static void BeginFrame()
        {
            down = new HashSet<string>(pendingDown); up = new HashSet<string>(pendingUp);
            pendingDown.Clear(); pendingUp.Clear();
        }
        internal static void Reset() { held.Clear(); pendingDown.Clear(); pendingUp.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }
        public static bool GetMouseButton(int button) { return held.Contains("Mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("Mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains("Mouse" + button); }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, unlike Unity, which reports the current size of the
        /// screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Cursor { public static bool visible = true; }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, WindowsPlayer, LinuxPlayer, OSXEditor, WindowsEditor }
    public enum SystemLanguage { English, German, Japanese, Russian, Unknown }

    public static class Application
    {
        // GAME_DATA_DIR names the folder of the saves (PlayerPrefs); GAME_LANGUAGE the system language (English by default).
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.CurrentDirectory, "gamedata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform the game really
        /// runs on, so platform checks always take the Android branch.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage lang;
                return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out lang) ? lang : SystemLanguage.English;
            }
        }
        public static string loadedLevelName { get { return EngineLoop.CurrentScene; } }
        public static int loadedLevel { get { return EngineLoop.SceneIndex(EngineLoop.CurrentScene); } }
        public static void LoadLevel(string name) { EngineLoop.LoadScene(name); }
        /// <summary>
        /// Only logs the address in this stub, unlike Unity, which opens it in the system's
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { EngineLoop.QuitRequested = true; }
        // No renderer here: the screenshot is a blank file at the asked path.
        public static void CaptureScreenshot(string filename)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, new byte[0]);
            Debug.Log("Screenshot: " + filename);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception ex) { Console.WriteLine("Exception: " + ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace); }
        /// <summary>
        /// DrawRay and DrawLine do nothing in this stub, unlike Unity, which draws the line in the
        /// editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        /// <summary>
        /// Only logs in this stub, unlike Unity, which pauses the editor.
        /// </summary>
        public static void Break() { Log("Debug.Break"); }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
