// Stand-in for UnityEngine's static services: Time, Debug, Input (keys the host holds), Screen, Resources
// (host prefabs by name), and SceneManagement's SceneManager/Scene (the host's build list).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        // During FixedUpdate, time is the fixed-step time and deltaTime the fixed step, as in Unity.
        public static float time => (float)(StandIn.inFixed ? StandIn.fixedTime : StandIn.time);
        public static float deltaTime => StandIn.inFixed ? StandIn.fixedDeltaTime : StandIn.deltaTime;
        public static float unscaledDeltaTime => StandIn.unscaledDeltaTime;

        public static float timeScale
        {
            get => StandIn.timeScale;
            set => StandIn.timeScale = Math.Max(0f, value);
        }

        public static float fixedDeltaTime
        {
            get => StandIn.fixedDeltaTime;
            set => StandIn.fixedDeltaTime = value;
        }
    }

    public static class Debug
    {
        static string Text(object m) => m?.ToString() ?? "Null";

        public static void Log(object message) => StandIn.Log(Text(message));
        /// <summary>
        /// The context is dropped in this stub, while Unity uses it to highlight the object when
        /// the console message is selected.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);

        public static void LogError(object message)
        {
            StandIn.ErrorCount++;
            StandIn.Log("ERROR: " + Text(message));
        }

        public static void LogError(object message, Object context) => LogError(message);

        /// <summary>
        /// Empty in this stub; Unity draws the line, and DrawRay the ray, in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => StandIn.held.Contains(key);

        static float Axis(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2) =>
            (GetKey(plus) || GetKey(plus2) ? 1f : 0f) - (GetKey(minus) || GetKey(minus2) ? 1f : 0f);

        // "Horizontal": D/right arrow minus A/left arrow; "Vertical": W/up minus S/down.
        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow),
            _ => throw new ArgumentException("Input Axis " + axisName + " is not setup.")
        };
    }

    public static class Screen
    {
        /// <summary>
        /// Settable in this stub so the host can pick a size, which StandIn.Reset sets back; in
        /// Unity, Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Resources
    {
        // The host prefab named like the last path segment, without case ("Prefab/Player/FireBall" -> "Fireball").
        public static Object Load(string path)
        {
            StandIn.resources.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out var g);
            return g is null || g.destroyed ? null : g;
        }

        public static Object Load(string path, Type type)
        {
            var o = Load(path);
            return type.IsInstanceOfType(o) ? o : (o as GameObject)?.GetComponent(type);
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }
        public string name { get; }
    }

    // Loads take effect at the end of the frame (StandIn.Step).
    public static class SceneManager
    {
        public static Scene GetActiveScene() => StandIn.activeScene;

        public static void LoadScene(int sceneBuildIndex) => StandIn.RequestScene(sceneBuildIndex);

        public static void LoadScene(string sceneName)
        {
            foreach (var s in StandIn.scenes)
            {
                if (s.Value.name == sceneName)
                {
                    StandIn.RequestScene(s.Key);
                    return;
                }
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in the build list.");
        }
    }
}
