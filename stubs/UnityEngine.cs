// Stand-in for the Unity engine (UnityEngine), which can't be had here: only what the game's code calls.
// It is also the game's renderer and sound device: showing or hiding a GameObject, setting a Text and
// playing a clip print a line. The host (example/ or a test) runs the frames through EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // No other scene is ever loaded here, so every object lives on already.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // A destroyed GameObject's components get no Start and no more frames.
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
            }
        }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (b is null) return a is null || a.destroyed;
            if (a is null) return b.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Debug.Log("[screen] " + name + (value ? " shown" : " hidden"));
        }

        // As Unity's serializer does, the component's settings (Resources/<its type>.json, if there is one)
        // are filled in first; then its Awake runs at once.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.name = name;
            component.gameObject = this;
            components.Add(component);
            string settings = Path.Combine(Resources.folder, typeof(T).Name + ".json");
            if (File.Exists(settings))
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(settings), component);
            }
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Add(behaviour);
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine to its first yield at once, as Unity does; the frames run the rest.
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.StartCoroutine(this, routine);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The engine's frames, which the host runs: a frame runs the pending Starts, then one step of each coroutine.
    public static class EngineLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
        }

        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double lastFrame;

        // True while a Start is pending or a coroutine still waits.
        public static bool Waiting
        {
            get { return pendingStarts.Count > 0 || routines.Count > 0; }
        }

        public static void RunUntilIdle()
        {
            while (Waiting)
            {
                RunFrame();
            }
        }

        // Frames are paced at about 60 a second; Time.deltaTime is the real time since the last one.
        public static void RunFrame()
        {
            double wait = lastFrame + 1.0 / 60 - Now;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            Time.deltaTime = (float)(Now - lastFrame);
            lastFrame = Now;

            Routine[] stepping = routines.ToArray();
            MonoBehaviour[] starting = pendingStarts.ToArray();
            pendingStarts.Clear();
            foreach (MonoBehaviour behaviour in starting)
            {
                if (!behaviour.destroyed) Call(behaviour, "Start");
            }
            foreach (Routine routine in stepping)
            {
                if (routine.owner.destroyed) routines.Remove(routine);
                else if (Ready(routine)) Step(routine);
            }
        }

        static double Now
        {
            get { return clock.Elapsed.TotalSeconds; }
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            live.Add(behaviour);
            pendingStarts.Add(behaviour);
            Call(behaviour, "Awake");
        }

        // What Application.Quit sends to every live MonoBehaviour.
        internal static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in live.ToArray())
            {
                if (!behaviour.destroyed) Call(behaviour, message);
            }
        }

        // Unity's messages (Awake, Start, OnApplicationQuit) are private methods, found by name.
        static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        // yield return null waits a frame, a WaitForSeconds its seconds, a WWW until it is done.
        static bool Ready(Routine routine)
        {
            WWW www = routine.steps.Current as WWW;
            return Now >= routine.resumeAt && (www == null || www.isDone);
        }

        static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.resumeAt = wait == null ? 0 : Now + wait.seconds;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "IapGame");

        // Android, the game's store, unless the environment variable UNITY_PLATFORM names another platform.
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform named;
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out named) ? named : RuntimePlatform.Android;
            }
        }

        // Where the game saves: a folder outside the checkout, which a test may point elsewhere.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void Quit()
        {
            EngineLoop.Send("OnApplicationQuit");
        }
    }

    // Public fields to and from JSON, as Unity's JsonUtility.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            foreach (JsonProperty property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                FieldInfo field = objectToOverwrite.GetType().GetField(property.Name);
                if (field != null) field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, options));
            }
        }
    }

    // Assets by name from the game's Resources folder (src/Resources, copied beside the build).
    public static class Resources
    {
        internal static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object, new()
        {
            return Directory.GetFiles(folder, path + ".*").Length == 0 ? null : new T { name = path };
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log(clip == null ? "[sound] PlayOneShot was called with a null AudioClip" : "[sound] " + clip.name);
        }
    }

    // A real HTTP request in the background: GET, or POST of a form's fields. The environment variable
    // WWW_HOST_MAP="FROM=TO" replaces a URL's prefix FROM by TO, to point a server the code names at this machine.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task request;

        public string error { get; private set; }
        public string text { get; private set; } = "";

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "";
            int split = map.IndexOf('=');
            if (split > 0 && url.StartsWith(map.Substring(0, split), StringComparison.Ordinal))
            {
                url = map.Substring(split + 1) + url.Substring(split);
            }
            request = Task.Run(() => Send(url, form));
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url, cancel.Token)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token);
                if (response.IsSuccessStatusCode) text = await response.Content.ReadAsStringAsync();
                else error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string shown = "";

        public string text
        {
            get { return shown; }
            set
            {
                if (shown == value) return;
                shown = value;
                Debug.Log("[screen] " + name + ": " + value);
            }
        }
    }
}
