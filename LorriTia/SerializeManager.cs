/*
 * Stores objects as binary files under a root folder, with one subfolder per category, and reads
 * them back with KSerialization. Initialize must set the root before any other call, because every
 * path is built from it. Serialize names each file by the SHA-256 of a caller key, so saving with
 * the same category and key replaces the earlier file. DeserializeAll fills a factory-made object
 * from each file, and DeleteAll empties a category.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using KSerialization;
using System.IO;

namespace LorriTia
{
    public class SerializeManager
    {
        private static string _rootDir;

        public static void Initialize(string rootDir)
        {
            _rootDir = rootDir;
        }
        
        public static string Sha256(string text)
        {
            using (var crypt = new SHA256Managed())
            {
                var hash = string.Empty;
                // Encoding.ASCII turns each non-ASCII character into '?', so keys that differ only
                // in such characters give the same hash.
                var bytes = crypt.ComputeHash(Encoding.ASCII.GetBytes(text));
                foreach (var b in bytes)
                {
                    // Two lowercase hex digits per byte give a 64-character file name.
                    hash += b.ToString("x2");
                }
                return hash;
            }
        }
        
        public static void Serialize<U>(U data, string category, string hashString)
        {
            var dir = Path.Combine(_rootDir, category);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, Sha256(hashString));
            using (var stream = File.Open(path, FileMode.Create, FileAccess.Write))
            {
                using (var writer = new BinaryWriter(stream))
                {
                    Serializer.Serialize(data, writer);
                }
            }
        }

        public static object Deserialize(object obj, string path)
        {
            // The obj argument is filled in place and returned as is; null means the mapping
            // reported failure.
            var bytes = File.ReadAllBytes(path);
            var reader = new FastReader(bytes);
            if (!DeserializeData(obj, reader)) return null;
            return obj;
        }
        
        public static void DeleteAll(string category)
        {
            var dir = Path.Combine(_rootDir, category);
            if (!Directory.Exists(dir))
                return;
            // Only files directly inside the folder are removed; the folder itself and any
            // subfolders stay.
            var fileList = new DirectoryInfo(dir).GetFiles();
            foreach (var file in fileList)
            {
                File.Delete(file.FullName);
            }
        }

        public static List<object> DeserializeAll(string category, System.Func<object> createNewHandler)
        {
            var dir = Path.Combine(_rootDir, category);
            if (!Directory.Exists(dir))
                return new List<object>();

            var list = new List<object>();
            // Sorted by creation time with the oldest first, so the list follows the order in
            // which the files were first written.
            foreach (var file in new DirectoryInfo(dir).GetFiles().OrderBy(file => file.CreationTime))
            {
                var newObj = createNewHandler();
                var obj = Deserialize(newObj, file.FullName);
                if (obj != null)
                    list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// Each record begins with a type id string, which selects the mapping. A failure is logged
        /// and returns false, so Deserialize gives null and DeserializeAll skips the file.
        /// </summary>
        public static bool DeserializeData(object obj, IReader reader)
        {
            var id = reader.ReadKleiString();
            var mapping = new DeserializationMapping(id);
            if (!mapping.Deserialize(obj, reader))
            {
                Logger.Print("Failed to deserialize!");
                return false;
            }
            return true;
        }
    }
}
