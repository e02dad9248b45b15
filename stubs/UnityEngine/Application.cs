// Stand-in for the Unity engine's Application, Screen, Debug, Resources, TextAsset and WWW: a player build on a phone.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");
        /// <summary>No browser and no app to close here: both do nothing.</summary>
        public static void OpenURL(string url) { }
        public static void Quit() { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.* beside the program; text files come back as TextAsset.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    /// <summary>Stand-in for the engine's WWW: local files only (no network here); an image file gives a blank texture.</summary>
    public class WWW : YieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
            string file = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(file)) texture = new Texture2D(1, 1) { name = Path.GetFileName(file) };
            else error = "Couldn't open file " + file;
        }
        public string url { get; private set; }
        public string error { get; private set; }
        public Texture2D texture { get; private set; }
        public bool isDone { get { return true; } }
    }
}
