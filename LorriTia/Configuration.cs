using System.IO;
using Newtonsoft.Json;

namespace LorriTia
{
    /// <summary>
    /// One settings object per mod, kept in a JSON file beside the mod's assembly. Values are read
    /// and written through the named property, so its setter's rules apply.
    /// </summary>
    public static class Configuration<T> where T : IConfiguration, new()
    {
        private static T _instance;

        private static string FilePath => Path.Combine(Path.GetDirectoryName(typeof(T).Assembly.Location), "config.json");

        /// <summary>
        /// Loaded from the file on first read; without a file, a new T with its default values.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;

                if (File.Exists(FilePath))
                {
                    _instance = JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath));
                }
                else
                {
                    _instance = new T();
                    _instance.InitializeDefaultValues();
                }
                return _instance;
            }
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Instance, Formatting.Indented));
        }

        public static V GetValue<V>(string name)
        {
            return (V) typeof(T).GetProperty(name).GetValue(Instance);
        }

        public static void SetValue<V>(string name, V value)
        {
            typeof(T).GetProperty(name).SetValue(Instance, value);
        }
    }
}
