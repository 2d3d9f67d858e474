// Stands in for the UnifiedIO file plugin: File.Exists and File.Delete of paths relative to
// Application.persistentDataPath.
using UnityEngine;

namespace UnifiedIO
{
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, path));
        }

        public static void Delete(string path)
        {
            System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, path));
        }
    }
}
