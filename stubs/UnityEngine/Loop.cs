// A stand-in for Unity, not the engine: time, the screen, the mouse, and the frame loop that calls the behaviours.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        // Stand-in only: the left button goes down or up in the next frame.
        public static bool mouseButtonPressed { get; set; }
        public static bool mouseButtonReleased { get; set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonPressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseButtonReleased;
    }

    // Stand-in only: what Unity's player does with a loaded scene, a frame at a time, and at its end.
    public static class PlayerLoop
    {
        private static readonly List<Component> components = new List<Component>();

        internal static void Add(Component component)
        {
            components.Add(component);
        }

        internal static IEnumerable<T> All<T>() => components.OfType<T>();

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = All<MonoBehaviour>().ToArray();
            // Awake waits for the next frame here; Unity calls it as soon as an active object is
            // created.
            foreach (var behaviour in behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }

            foreach (var behaviour in behaviours.Where(b => b.awoken && !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }

            foreach (var behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }

            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.RunCoroutines();
            }

            Input.mouseScrollDelta = Vector2.zero;
            Input.mouseButtonPressed = false;
            Input.mouseButtonReleased = false;
        }

        // The scene goes: OnDestroy on every behaviour, then all its objects are forgotten.
        public static void Unload()
        {
            foreach (var behaviour in All<MonoBehaviour>().ToArray())
            {
                behaviour.Call("OnDestroy");
            }

            components.Clear();
        }
    }
}
