// Stand-in for the Unity engine: time, input, logging, gizmos, the attributes that src/ uses, and the
// serialization callback.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every frame is a fixed 0.02 s.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static int _clickFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        public static float GetAxisRaw(string axisName) => _axes.GetValueOrDefault(axisName);

        /// <summary>
        /// True during the one frame after a click.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _clickFrame == Time.frameCount;

        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        /// <summary>
        /// Presses the left button at a screen point in the next frame.
        /// </summary>
        public static void Click(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            _clickFrame = Time.frameCount + 1;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Draws nothing.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    /// <summary>
    /// An editor menu item that runs the method it marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) => menuItem = itemName;

        public string menuItem { get; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static string _active;

        /// <summary>
        /// Host side: registers the code that sets a scene up.
        /// </summary>
        public static void AddScene(string name, Action setup) => _scenes[name] = setup;

        public static Scene GetActiveScene() => new Scene { name = _active };

        /// <summary>
        /// Destroys the objects of the scene that runs and sets the named one up afresh.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            _active = sceneName;
            Host.Load(_scenes[sceneName]);
        }
    }
}
