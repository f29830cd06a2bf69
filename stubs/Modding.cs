// Stand-in of the game's mod list, save format and strings, not the game.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace KMod
{
    public struct Label
    {
        public string id;
        public string title;
    }

    [System.Flags]
    public enum Content : byte
    {
        LayerableFiles = 1,
        Strings = 2,
        DLL = 4,
        Translation = 8,
        Animation = 16
    }

    public class Mod
    {
        public Label label;
        public Content available_content;
    }

    public class Manager
    {
        public List<Mod> mods = new List<Mod>();
    }
}

namespace KSerialization
{
    /// <summary>A record is the object's type id, then its data as JSON.</summary>
    public static class Serializer
    {
        public static void Serialize(object obj, BinaryWriter writer)
        {
            writer.Write(obj.GetType().FullName);
            writer.Write(JsonConvert.SerializeObject(obj));
        }
    }

    public interface IReader
    {
        string ReadKleiString();
    }

    public class FastReader : IReader
    {
        private readonly BinaryReader _reader;

        public FastReader(byte[] bytes)
        {
            _reader = new BinaryReader(new MemoryStream(bytes));
        }

        public string ReadKleiString() => _reader.ReadString();
    }

    public class DeserializationMapping
    {
        private readonly string _typeId;

        public DeserializationMapping(string typeId)
        {
            _typeId = typeId;
        }

        /// <summary>Fills obj from the record's data; false where obj is not of the record's type.</summary>
        public bool Deserialize(object obj, IReader reader)
        {
            if (obj.GetType().FullName != _typeId) return false;
            JsonConvert.PopulateObject(reader.ReadKleiString(), obj);
            return true;
        }
    }
}

namespace STRINGS
{
    public class UI
    {
        public static string FormatAsHotkey(string text) => "<b>" + text + "</b>";

        public class FRONTEND
        {
            public static LocString DONE_BUTTON = "Done";
        }
    }
}
