/*
 * Declares a named value store. Its getters return a supplied default, and its setters take
 * numbers, text, flags and byte arrays. The whole contents can move as CompressedBytes, as a
 * serialized string or as a saved file. It also exposes three backing stores, metadata options and
 * load diagnostics.
 */
using s4lo;
using S4.Core.Data.Objects;
using TELVETIX.SB.Base;
using System.Drawing;
namespace Persistence2
{
    public interface IValueStore
    {
        IBinaryStore PrimaryStore {get;}
        LoadState SecondaryStore {get;}
        SaveState Archive {get;}

        void Reset();
        /// <summary>
        /// The overload is chosen by the default's static type, so GetValue("n", 0) reads an int
        /// while GetValue("n", 0.0) reads a double.
        /// </summary>
        double GetValue(string name, double defaultValue);
        float GetValue(string name, float defaultValue);
        string GetValue(string name, string defaultValue);
        int GetValue(string name, int defaultValue);
        long GetValue(string name, long defaultValue);
        bool GetValue(string name, bool defaultValue);
        byte[] GetValue(string name, byte[] defaultValue);
        Bitmap GetValue(string name, Bitmap defaultValue);
        bool Exists(string name);
        /// <summary>
        /// Decompress and Compress exchange the store contents as CompressedBytes.
        /// </summary>
        void Decompress(CompressedBytes data);
        void Deserialize(string name);
        void Purge(string name);
        CompressedBytes Compress(bool flag);
        void Save(string path);
        void Save(string path, PropertyStore.SaveFormat format, bool flag);
        string Serialize(bool flag = false);

        void SetValue(string name, double value);
        void SetValue(string name, string value);
        void SetValue(string name, float value);
        void SetValue(string name, int value);
        void SetValue(string name, long value);
        void SetValue(string name, bool value);
        void SetValue(string name, byte[] value);

        /// <summary>
        /// PutValue and ReadValue form a second pair, limited to byte arrays and strings, beside
        /// SetValue and GetValue.
        /// </summary>
        void PutValue(string name, byte[] value);
        void PutValue(string name, string value);

        byte[] ReadValue(string name, byte[] defaultValue);
        string ReadValue(string name, string defaultValue);
        IOptions Metadata { get; }

        /// <summary>
        /// What the readers of the store found missing while reading it.
        /// </summary>
        LoadDiagnostics Diagnostics { get; }

    }
}
