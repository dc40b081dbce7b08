namespace Geometry {
    using System;
    using System.Collections.Generic;
    using System.Numerics;
    /// Stores variables by key: single values in a memory dictionary, arrays and collections in
    /// an external statics file.
    public class HybridStore : ValueStoreBase {
        /// Connection to the external statics file.
        private ArchiveFile file;

        /// The memory dictionary itself.
        private SerializedStore store;

        /// Connects the memory dictionary with the external file. In load mode the values stored in
        /// the file are read into the memory dictionary.
        public HybridStore(string filePath, OpenMode mode, bool option) { 
            // The dictionary is created before the file is opened, so it exists and is empty even
            // when the mode is not Load. In that case nothing is read and the store starts with no
            // keys.
            this.store = new SerializedStore();
            // The file stays open for the lifetime of this object. Array and collection writes go
            // straight to it, while single values wait in the dictionary until Persist is called.
            file = new ArchiveFile(filePath, mode, option);
            // Only Load reads existing content. Any other mode, including Reset, starts from an
            // empty dictionary, so every single-value read then returns the caller's default.
            if (mode == OpenMode.Load) {
                // Null markers and runtime metadata are restored together with the single values,
                // because they all live in the same dictionary payload.
                this.store.Deserialize(file.GetPayload());
            }
        }

        /// Writes the memory dictionary into the connected external file.
        public void Persist() => file.Finish(this.store.Serialize());

        /// Places a generic struct into the memory dictionary under the given key.
        public override void WriteStruct2<T>(CacheKey key, T value) => this.store.WriteStruct<T>(key, value);

        /// Places a generic struct array into the external file under the given key, or marks the
        /// key as null.
        public override void WriteStruct2<T>(CacheKey key, T[] value) {
            // A null array is never written to the file. Only a marker goes into the dictionary,
            // and the array readers turn that marker back into null.
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            // The array goes directly into the file and not into the dictionary, so Persist does
            // not need to handle it. Each array reader checks the file first, so an entry here
            // takes precedence over a null marker for the same key.
            this.file.AddStructArray<T>(key, value);
        }

        /// <summary>
        /// Unlike arrays, a null collection has no null marker. It is rejected with an exception,
        /// and nothing is written to either the file or the dictionary.
        /// </summary>
        public override void WriteStruct2<T>(CacheKey key, ICollection<T> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddStructCollection<T>(key, value);
        }

        /// Places a bool into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, bool value) => this.store.WriteBool(key, value);

        /// Places a bool array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, bool[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            // A bool array is written to the file immediately. Writing the same key again relies
            // on the file's handling of duplicate keys.
            this.file.AddBoolArray(key, value);
        }

        /// <summary>
        /// Collections are stored in the file only and are read back into a caller-supplied target.
        /// </summary>
        public override void WritePrimitive(CacheKey key, ICollection<bool> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddBoolCollection(key, value);
        }

        /// Places a short into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, short value) => this.store.WriteShort(key, value);

        /// Places a short array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, short[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddShortArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<short> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddShortCollection(key, value);
        }

        /// Places a ushort into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, ushort value) => this.store.WriteUShort(key, value);

        /// Places a ushort array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, ushort[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddUShortArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<ushort> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddUShortCollection(key, value);
        }

        /// Places an int into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, int value) => this.store.WriteInt(key, value);

        /// Places an int array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, int[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddIntArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<int> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddIntCollection(key, value);
        }

        /// Places a uint into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, uint value) => this.store.WriteUInt(key, value);

        /// Places a uint array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, uint[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddUIntArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<uint> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddUIntCollection(key, value);
        }

        /// Places a long into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, long value) => this.store.WriteLong(key, value);

        /// Places a long array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, long[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddLongArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<long> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddLongCollection(key, value);
        }

        /// Places a ulong into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, ulong value) => this.store.WriteULong(key, value);

        /// Places a ulong array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, ulong[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddULongArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<ulong> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddULongCollection(key, value);
        }

        /// Places a float into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, float value) => this.store.WriteFloat(key, value);

        /// Places a float array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, float[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddFloatArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<float> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddFloatCollection(key, value);
        }

        /// Places a double into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, double value) => this.store.WriteDouble(key, value);

        /// Places a double array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, double[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddDoubleArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<double> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddDoubleCollection(key, value);
        }

        /// Places a byte into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, byte value) => this.store.WriteByte(key, value);

        /// Places a byte array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, byte[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddByteArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<byte> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddByteCollection(key, value);
        }

        /// Places an sbyte into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, sbyte value) => this.store.WriteSByte(key, value);

        /// Places an sbyte array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, sbyte[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddSByteArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<sbyte> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddSByteCollection(key, value);
        }

        /// Places a decimal into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, decimal value) => this.store.WriteDecimal(key, value);

        /// Places a decimal array into the external file under the given key, or marks the key as
        /// null.
        public override void WritePrimitive(CacheKey key, decimal[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddDecimalArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<decimal> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddDecimalCollection(key, value);
        }

        /// Places a char into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, char value) => this.store.WriteChar(key, value);

        /// Places a char array into the external file under the given key, or marks the key as null.
        public override void WritePrimitive(CacheKey key, char[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddCharArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<char> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddCharCollection(key, value);
        }

        /// Places a string into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, string value) => this.store.WriteString(key, value);

        /// Places a string array into the external file under the given key, or marks the key as
        /// null.
        public override void WritePrimitive(CacheKey key, string[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddStringArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<string> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddStringCollection(key, value);
        }

        /// Places a Complex into the memory dictionary under the given key.
        public override void WritePrimitive(CacheKey key, Complex value) => this.store.WriteComplex(key, value);

        /// Places a Complex array into the external file under the given key, or marks the key as
        /// null.
        public override void WritePrimitive(CacheKey key, Complex[] value) {
            if (value == null) {
                this.store.MarkNull(key);
                return;
            }
            this.file.AddComplexArray(key, value);
        }

        public override void WritePrimitive(CacheKey key, ICollection<Complex> value) {
            if (value == null) throw new Exception("A collection to be saved must not be null.");
            this.file.AddComplexCollection(key, value);
        }

        /// Reads a generic struct stored at the specified key into the passed variable. If the key
        /// doesn't exist, the passed default value is copied instead.
        public override void ReadStruct2<T>(CacheKey key, out T value, T defaultValue) => this.store.ReadStruct<T>(key, out value, defaultValue);

        /// Reads a generic struct array stored at the specified key from the external file. A key
        /// marked as null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadStruct2<T>(CacheKey key, out T[] value, T[] defaultValue) {
            // The lookup order is file, then dictionary null marker, then default. For example, if
            // a key holds both a file entry and a null marker, the array from the file is
            // returned.
            if (this.file.Contains(key)) {
                value = this.file.ReadStructArray<T>(key);
            }
            else if (this.store.Contains(key)) {
                // For an array key, the dictionary may hold only a null marker. Any other
                // dictionary entry under that key is treated as a corrupt state and raises an
                // exception.
                if (this.store.IsNull(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Struct array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        /// <summary>
        /// Collections are read in place into the caller's target instead of being returned. When
        /// the key is missing, the target ends up with exactly the defaults in their enumeration
        /// order.
        /// </summary>
        public override void ReadStruct<T>(CacheKey key, ICollection<T> target, ICollection<T> defaults) {
            if (this.file.Contains(key)) this.file.ReadStructInto<T>(key, target);
            else {
                // The target is cleared before the defaults are enumerated. If target and defaults
                // are the same instance, the result is therefore empty. If defaults is null, the
                // exception is raised after the target has already been emptied.
                target.Clear();
                foreach (T item in defaults) target.Add(item);
            }
        }

        /// Reads a bool stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out bool value, bool defaultValue) {
            // Single values come only from the dictionary. A key that exists only in the file is
            // not seen here and yields the default.
            value = this.store.ReadOrDefault<bool>(key, defaultValue);
        }

        /// Reads a bool array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out bool[] value, bool[] defaultValue) {
            // The same order applies as for struct arrays: file entry first, then the null marker
            // in the dictionary, then the default. When the default is used, the caller receives
            // the very array instance that was passed in, not a new array.
            if (this.file.Contains(key)) {
                // The second argument is passed per element type. The array reader and the
                // collection reader for a type must use the same value, or the two read paths
                // would interpret the file entry differently.
                value = this.file.ReadArray<bool>(key, 1);
            }
            else if (this.store.Contains(key)) {
                // HasCustomRuntime forwards to the dictionary's IsNull, so this is the same
                // null-marker test that the struct-array reader performs directly.
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        /// <summary>
        /// When the file has no entry, a null marker in the dictionary is not consulted here. The
        /// target is simply refilled from the defaults.
        /// </summary>
        public override void ReadPrimitive(CacheKey key, ICollection<bool> target, ICollection<bool> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<bool>(key, target, 1);
            else {
                target.Clear();
                foreach (bool item in defaults) target.Add(item);
            }
        }

        /// Reads a short stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out short value, short defaultValue) {
            value = this.store.ReadOrDefault<short>(key, defaultValue);
        }

        /// Reads a short array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out short[] value, short[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<short>(key, 2);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<short> target, ICollection<short> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<short>(key, target, 2);
            else {
                target.Clear();
                foreach (short item in defaults) target.Add(item);
            }
        }

        /// Reads a ushort stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out ushort value, ushort defaultValue) {
            value = this.store.ReadOrDefault<ushort>(key, defaultValue);
        }

        /// Reads a ushort array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out ushort[] value, ushort[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<ushort>(key, 2);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<ushort> target, ICollection<ushort> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<ushort>(key, target, 2);
            else {
                target.Clear();
                foreach (ushort item in defaults) target.Add(item);
            }
        }

        /// Reads an int stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out int value, int defaultValue) {
            value = this.store.ReadOrDefault<int>(key, defaultValue);
        }

        /// Reads an int array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out int[] value, int[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<int>(key, 4);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<int> target, ICollection<int> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<int>(key, target, 4);
            else {
                target.Clear();
                foreach (int item in defaults) target.Add(item);
            }
        }

        /// Reads a uint stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out uint value, uint defaultValue) {
            value = this.store.ReadOrDefault<uint>(key, defaultValue);
        }

        /// Reads a uint array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out uint[] value, uint[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<uint>(key, 4);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<uint> target, ICollection<uint> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<uint>(key, target, 4);
            else {
                target.Clear();
                foreach (uint item in defaults) target.Add(item);
            }
        }

        /// Reads a long stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out long value, long defaultValue) {
            value = this.store.ReadOrDefault<long>(key, defaultValue);
        }

        /// Reads a long array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out long[] value, long[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<long>(key, 8);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<long> target, ICollection<long> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<long>(key, target, 8);
            else {
                target.Clear();
                foreach (long item in defaults) target.Add(item);
            }
        }

        /// Reads a ulong stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out ulong value, ulong defaultValue) {
            value = this.store.ReadOrDefault<ulong>(key, defaultValue);
        }

        /// Reads a ulong array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out ulong[] value, ulong[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<ulong>(key, 8);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<ulong> target, ICollection<ulong> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<ulong>(key, target, 8);
            else {
                target.Clear();
                foreach (ulong item in defaults) target.Add(item);
            }
        }

        /// Reads a float stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out float value, float defaultValue) {
            value = this.store.ReadOrDefault<float>(key, defaultValue);
        }

        /// Reads a float array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out float[] value, float[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<float>(key, 4);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<float> target, ICollection<float> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<float>(key, target, 4);
            else {
                target.Clear();
                foreach (float item in defaults) target.Add(item);
            }
        }

        /// Reads a double stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out double value, double defaultValue) {
            value = this.store.ReadOrDefault<double>(key, defaultValue);
        }

        /// Reads a double array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out double[] value, double[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<double>(key, 8);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<double> target, ICollection<double> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<double>(key, target, 8);
            else {
                target.Clear();
                foreach (double item in defaults) target.Add(item);
            }
        }

        /// Reads a byte stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out byte value, byte defaultValue) {
            value = this.store.ReadOrDefault<byte>(key, defaultValue);
        }

        /// Reads a byte array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out byte[] value, byte[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<byte>(key, 1);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<byte> target, ICollection<byte> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<byte>(key, target, 1);
            else {
                target.Clear();
                foreach (byte item in defaults) target.Add(item);
            }
        }

        /// Reads an sbyte stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out sbyte value, sbyte defaultValue) {
            value = this.store.ReadOrDefault<sbyte>(key, defaultValue);
        }

        /// Reads an sbyte array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out sbyte[] value, sbyte[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<sbyte>(key, 1);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<sbyte> target, ICollection<sbyte> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<sbyte>(key, target, 1);
            else {
                target.Clear();
                foreach (sbyte item in defaults) target.Add(item);
            }
        }

        /// Reads a decimal stored at the specified key, or the passed default value if the key
        /// doesn't exist.
        public override void ReadPrimitive(CacheKey key, out decimal value, decimal defaultValue) {
            value = this.store.ReadOrDefault<decimal>(key, defaultValue);
        }

        /// Reads a decimal array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out decimal[] value, decimal[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<decimal>(key, 16);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<decimal> target, ICollection<decimal> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<decimal>(key, target, 16);
            else {
                target.Clear();
                foreach (decimal item in defaults) target.Add(item);
            }
        }

        /// Reads a char stored at the specified key, or the passed default value if the key doesn't
        /// exist.
        public override void ReadPrimitive(CacheKey key, out char value, char defaultValue) {
            value = this.store.ReadOrDefault<char>(key, defaultValue);
        }

        /// Reads a char array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out char[] value, char[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<char>(key, 2);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<char> target, ICollection<char> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<char>(key, target, 2);
            else {
                target.Clear();
                foreach (char item in defaults) target.Add(item);
            }
        }

        /// Reads a string stored at the specified key, or the passed default value if the key
        /// doesn't exist.
        public override void ReadPrimitive(CacheKey key, out string value, string defaultValue) {
            value = this.store.ReadOrDefault<string>(key, defaultValue);
        }

        /// Reads a string array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out string[] value, string[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<string>(key, 16);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<string> target, ICollection<string> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<string>(key, target, 16);
            else {
                target.Clear();
                foreach (string item in defaults) target.Add(item);
            }
        }

        /// Reads a Complex stored at the specified key, or the passed default value if the key
        /// doesn't exist.
        public override void ReadPrimitive(CacheKey key, out Complex value, Complex defaultValue) {
            value = this.store.ReadOrDefault<Complex>(key, defaultValue);
        }

        /// Reads a Complex array stored at the specified key from the external file. A key marked as
        /// null yields null; if the key doesn't exist, the passed default is copied.
        public override void ReadPrimitive(CacheKey key, out Complex[] value, Complex[] defaultValue) {
            if (this.file.Contains(key)) {
                value = this.file.ReadArray<Complex>(key, 16);
            }
            else if (this.store.Contains(key)) {
                if (this.HasCustomRuntime(key)) {
                    value = null;
                    return;
                }
                else throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
            }
            else value = defaultValue;
        }

        public override void ReadPrimitive(CacheKey key, ICollection<Complex> target, ICollection<Complex> defaults) {
            if (this.file.Contains(key)) this.file.ReadInto<Complex>(key, target, 16);
            else {
                target.Clear();
                foreach (Complex item in defaults) target.Add(item);
            }
        }

        /// The function returns true if the key does exist in the dictionary or if the file
        /// already contains this entry, otherwise false.
        public override bool IsNull(CacheKey key) {
            // This returns true for any key present in the dictionary, whether it holds a value,
            // metadata or a null marker. It also returns true for any key the file holds. A key
            // that is present in neither place returns false.
            if (this.store.Contains(key))
                return true;
            return this.file.Contains(key);
        }

        /// <summary>
        /// All runtime metadata members read and write the dictionary only. Metadata therefore
        /// reaches the file only through Persist, together with the single values.
        /// </summary>
        internal override bool HasEntry(CacheKey key) => this.store.HasRuntimeType(key);

        internal override string ReadTypeName(CacheKey key) => this.store.GetRuntimeType(key);

        internal override int ReadVersionMajor(CacheKey key) => this.store.GetRuntimeMajor(key);

        internal override int ReadRuntimeMajor(CacheKey key) => this.store.GetRuntimeMinor(key);

        internal override bool HasRuntimeType(CacheKey key) => this.store.HasCustomRuntime(key);

        internal override CacheKey ReadCustomRuntime(CacheKey key) => this.store.GetCustomRuntime(key);

        /// <summary>
        /// Array readers use this as their null-marker test. It must keep forwarding to the
        /// dictionary's IsNull, or null arrays would start raising the corrupt-state exception.
        /// </summary>
        internal override bool HasCustomRuntime(CacheKey key) => this.store.IsNull(key);

        internal override void WriteRuntimeType(CacheKey key, string value) => this.store.SetRuntimeType(key, value);

        internal override void WriteRuntimeMajor(CacheKey key, int value) => this.store.SetRuntimeMajor(key, value);

        internal override void WriteRuntimeMinor(CacheKey key, int value) => this.store.SetRuntimeMinor(key, value);

        internal override void WriteCustomRuntime(CacheKey key, string value) => this.store.SetCustomRuntime(key, value);

        /// <summary>
        /// This writes the same marker that a null array write produces, so a later array read of
        /// this key yields null unless the file also holds the key.
        /// </summary>
        internal override void WriteNull(CacheKey key) => this.store.MarkNull(key);

        /// <summary>
        /// This store keeps the runtime major and minor versions of each entry.
        /// </summary>
        internal override bool SupportsVersion { get => true; }

        /// <summary>
        /// Only Load has behaviour attached in the constructor. Reset and any other value leave the
        /// dictionary empty.
        /// </summary>
        public enum OpenMode {
            Load = 0,
            Reset = 1,
        }
    }
}
