// Stand-ins for Unity's Application and Il2CppInterop's FileInfo.
namespace UnityEngine
{
    public static class Application
    {
        // the game's data folder; the host points it there
        public static string persistentDataPath;
    }
}

namespace Il2CppSystem.IO
{
    public class FileInfo
    {
        public FileInfo(string fileName) { FullName = fileName; }

        public string FullName { get; }
    }
}
