// Stand-in for UnityEngine.Application (Unity 4 API): levels load through the scenes the host registered.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName
        {
            get { return Engine.loadedLevelName; }
        }

        public static RuntimePlatform platform
        {
            // Always WindowsPlayer in this stub, unlike Unity, which reports the platform actually
            // running.
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static string dataPath
        {
            get { return Folder("game_Data"); }
        }

        public static string persistentDataPath
        {
            get { return Folder("persistent"); }
        }

        static string Folder(string name)
        {
            string path = Path.Combine(Engine.DataFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static void LoadLevel(string name) { Engine.RequestLevel(Engine.SceneIndex(name), name); }

        public static void LoadLevel(int index) { Engine.RequestLevel(index, Engine.SceneName(index)); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLevel(Engine.SceneIndex(levelName), levelName); }

        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLevel(index, Engine.SceneName(index)); }

        public static void Quit() { Engine.QuitRequested = true; }

        /// <summary>
        /// Only logs the address in this stub; Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}
