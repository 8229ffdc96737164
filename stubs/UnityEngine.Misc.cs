// Stand-in for the rest of UnityEngine the game touches: Time, Input (set by the example for one
// frame), Application, Screen, Debug, Camera, AudioSource (plays nothing), ParticleSystem and
// renderers (no drawing), Gizmos, scene loading (SceneManager, AsyncOperation) and the Android
// bridge classes, which have no Android here and throw as Unity does off the device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime => EngineLoop.step;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            unscaledTime += step;
            frameCount++;
        }
        internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum KeyCode { None, Space, Escape, Return, A, B, C, D, S, W }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input as the example sets it: a press, a release, a key, each for one frame.</summary>
    public static class Input
    {
        static bool down, held, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static int touchCount => held || up ? 1 : 0;
        public static Touch[] touches => touchCount == 0 ? new Touch[0]
            : new[] { new Touch { position = mousePosition, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : TouchPhase.Stationary } };
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>The example's press: down this frame, held until Release.</summary>
        public static void Press(Vector2 position) { mousePosition = position; down = held = true; }
        public static void Move(Vector2 position) => mousePosition = position;
        public static void Release() { up = true; held = false; }
        public static void PressKey(KeyCode key) => keys.Add(key);
        internal static void EndFrame() { down = up = false; keys.Clear(); }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        static string data;
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool quitRequested { get; private set; }

        /// <summary>The game's src folder (Unity's Assets), found above the working folder or the program.</summary>
        public static string dataPath
        {
            get
            {
                if (data != null) return data;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) return data = Path.Combine(d.FullName, "src");
                throw new DirectoryNotFoundException("src/Resources not found");
            }
        }

        /// <summary>The save folder: GAME_SAVE_DIR, or save/ in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        /// <summary>When false (the example's default) plain logs are kept quiet; warnings and errors always print.</summary>
        public static bool verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        public static void Log(object message) { if (verbose) Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) { if (verbose) Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
        public Vector2 size => new Vector2(width, height);
        public bool Contains(Vector2 p) => p.x >= x && p.x <= x + width && p.y >= y && p.y <= y + height;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawRay(Ray r) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5;
        public bool orthographic;
        public Color backgroundColor;
        public static Camera main => FindObjectOfType<Camera>();
        /// <summary>A plain projection: the screen is a window of the world at the camera's place, one unit a pixel.</summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0), transform.forward);
        public Vector3 WorldToScreenPoint(Vector3 p) => p - transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, playOnAwake;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material[] materials = { new Material() };
        public Material sharedMaterial { get => material; set => material = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class TrailRenderer : Renderer { public void Clear() { } }
    public class LineRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        [SerializeField] bool emitting = true;
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;
        public void Clear(bool withChildren = true) { }
        public EmissionModule emission => new EmissionModule(this);
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public void Play(string state) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone;
        internal Action onActivate;
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new Exception("AndroidJavaObject: no Android here (" + className + ")");
        protected AndroidJavaObject() { }
        public void Call(string method, params object[] args) => throw new Exception("no Android here");
        public T Call<T>(string method, params object[] args) => throw new Exception("no Android here");
        public void CallStatic(string method, params object[] args) => throw new Exception("no Android here");
        public T CallStatic<T>(string method, params object[] args) => throw new Exception("no Android here");
        public T GetStatic<T>(string field) => throw new Exception("no Android here");
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw new Exception("AndroidJavaClass: no Android here (" + className + ")");
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    /// <summary>
    /// One scene here: loading "a scene" by name reports progress over a few frames, stops at 0.9
    /// while allowSceneActivation is false (as Unity does), then finishes.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = active };
        static string active = "Main";

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineLoop.Tweens += Tick;
            void Tick()
            {
                op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    op.progress = 1; op.isDone = true; active = sceneName;
                    EngineLoop.Tweens -= Tick;
                }
            }
            return op;
        }
        public static void LoadScene(string sceneName) => active = sceneName;
    }
}
