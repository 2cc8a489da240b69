// Stand-in of the Unity engine (not the engine itself): scripts, frames, scene loads, time, input,
// the log and the application, run one frame at a time by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal bool started;

        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            timers.Add(new Timer { owner = this, method = methodName, due = Time.now + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            timers.RemoveAll(t => t.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            timers.RemoveAll(t => t.owner == this && t.method == methodName);
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }

        // Calls a script's own method by name, private ones too; what it throws is logged.
        internal void Call(string method)
        {
            // Only a method with no parameters is found, and a name that matches none is skipped
            // silently; Unity's Invoke logs an error for a method it cannot find.
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        internal static double now;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        // For the host: the key counts as released during the next frame.
        public static void ReleaseKey(KeyCode key)
        {
            released.Add(key);
        }

        internal static void EndFrame()
        {
            released.Clear();
        }
    }

    public static class Debug
    {
        static string last;

        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        // The same error thrown frame after frame is logged once.
        public static void LogException(Exception e)
        {
            // Unity logs every exception, but here only a repeat of the message just logged is
            // dropped, so A, A, B, A prints A, B, A.
            string text = e.GetType().Name + ": " + e.Message + " at " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name;
            if (text != last)
            {
                Console.Error.WriteLine(text);
            }
            last = text;
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Path.GetTempPath();
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string loadedLevelName { get; internal set; }
        public static bool quitting { get; internal set; }

        // The scene is loaded at the end of the frame.
        public static void LoadLevel(string name)
        {
            SceneManager.pending = name;
        }

        public static void Quit()
        {
            // Only a flag is set here and frames keep running, while Unity's player shuts down.
            quitting = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;

        // The host's builder of a scene, run when the scene loads.
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        public static List<GameObject> GetRootGameObjects()
        {
            return GameObject.all.FindAll(go => ReferenceEquals(go.transform.parent, null) && go.isLive);
        }

        // Starts the new scripts, updates the live ones, runs the due Invoke timers, then loads a
        // scene that was asked for.
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.now += deltaTime;
            List<MonoBehaviour> fresh;
            while ((fresh = MonoBehaviour.all.FindAll(b => !b.started && b.gameObject.isLive)).Count > 0)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (MonoBehaviour b in MonoBehaviour.all.ToArray())
            {
                if (b.started && b.gameObject.isLive)
                {
                    b.Call("Update");
                }
            }
            foreach (MonoBehaviour.Timer t in MonoBehaviour.timers.ToArray())
            {
                if (t.due <= Time.now && MonoBehaviour.timers.Contains(t))
                {
                    if (t.repeat > 0f && t.owner.gameObject.isLive)
                    {
                        t.due += t.repeat;
                    }
                    else
                    {
                        MonoBehaviour.timers.Remove(t);
                    }
                    if (t.owner.gameObject.isLive)
                    {
                        t.owner.Call(t.method);
                    }
                }
            }
            Input.EndFrame();
            if (pending != null)
            {
                string name = pending;
                pending = null;
                foreach (GameObject root in GetRootGameObjects())
                {
                    if (!root.kept)
                    {
                        Object.Destroy(root);
                    }
                }
                Application.loadedLevelName = name;
                // A name with no registered builder throws KeyNotFoundException after the old
                // roots are already destroyed; Unity instead logs an error for a scene missing
                // from the build and loads nothing.
                builders[name]();
            }
        }

        // For the host and tests: everything goes, kept objects too, and no scene is loaded.
        public static void Clear()
        {
            foreach (GameObject root in GetRootGameObjects())
            {
                Object.Destroy(root);
            }
            MonoBehaviour.timers.Clear();
            pending = null;
            Application.quitting = false;
            Input.EndFrame();
        }
    }
}
