/*
 * Converts Vector2, Vector3 and DualNumber values to and from primitive double entries in a
 * ValueStoreBase, with one entry per component, keyed by the base key plus a component suffix.
 * Arrays and collections store their element count under key.WithMarkerOne() and each element
 * under key.WithIndex(i), so a reader must use the same base key the writer used. Read methods
 * fill a missing component with 0.0. A missing count makes the array readers return an empty array
 * and the collection readers leave the target untouched. DualNumber values reuse the Vector3
 * methods for their vector part, under a nested key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    #region Utilities
    public static class MathDataSerializer
    {
        /// <summary>
        /// Each suffix is appended to the caller's key, so a vector written under key "p" takes two
        /// entries, "p" plus the X suffix and "p" plus the Y suffix.
        /// </summary>
        const string Vector2XKey = "__Vector2_X__";
        const string Vector2YKey = "__Vector2_Y__";
        /// <summary>
        /// A missing component is read as 0.0 rather than failing, so a vector that was never
        /// written comes back as (0, 0).
        /// </summary>
        public static void ReadVector2(ValueStoreBase data, CacheKey key, out Vector2 vec)
        {
            double x; data.ReadPrimitive(key + Vector2XKey, out x, 0.0d);
            double y; data.ReadPrimitive(key + Vector2YKey, out y, 0.0d);
            vec = new Vector2(x, y);
        }
        public static void ReadVector2Array(ValueStoreBase data, CacheKey key, out Vector2[] arr)
        {
            // The default of -1 separates "no count stored" from a stored count of 0. Both cases
            // end in an empty array, but only a stored count reaches the loop.
            int length; data.ReadPrimitive(key.WithMarkerOne(), out length, -1);
            if (length < 0) { arr = new Vector2[0]; return; }

            arr = new Vector2[length];

            // Element i is read from key.WithIndex(i), the same key WriteVector2Array uses for it,
            // and its components sit under that indexed key plus the suffixes.
            for (int i = 0; i < arr.Length; i++) { ReadVector2(data, key.WithIndex(i), out arr[i]); }
        }
        public static void ReadVector2Collection(ValueStoreBase data, CacheKey key, ICollection<Vector2> coll)
        {
            int length; data.ReadPrimitive(key.WithMarkerOne(), out length, -1);
            // Returning before Clear means a missing count keeps the collection's current
            // contents. A stored count of 0 clears it and adds nothing.
            if (length < 0) { return; }

            coll.Clear();

            for (int i = 0; i < length; i++)
            {
                Vector2 item;
                ReadVector2(data, key.WithIndex(i), out item);
                coll.Add(item);
            }
        }
        public static void WriteVector2(ValueStoreBase data, CacheKey key, Vector2 vec)
        {
            data.WritePrimitive(key + Vector2XKey, vec.X);
            data.WritePrimitive(key + Vector2YKey, vec.Y);
        }
        public static void WriteVector2Array(ValueStoreBase data, CacheKey key, Vector2[] arr)
        {
            // The count is written under the same marker key the readers look up first. A null arr
            // throws here, before anything is written.
            data.WritePrimitive(key.WithMarkerOne(), arr.Length);
            for (int i = 0; i < arr.Length; i++) { WriteVector2(data, key.WithIndex(i), arr[i]); }
        }
        public static void WriteVector2Collection(ValueStoreBase data, CacheKey key, ICollection<Vector2> col)
        {
            data.WritePrimitive(key.WithMarkerOne(), col.Count);
            // The index follows the collection's enumeration order. The reader adds items in index
            // order, so the order survives only as far as the target collection keeps insertion
            // order.
            int i = 0;
            foreach (Vector2 item in col)
            {
                WriteVector2(data, key.WithIndex(i), item);
                i++;
            }
        }



        /// <summary>
        /// These suffixes differ from the Vector2 ones, so a Vector2 and a Vector3 saved under the
        /// same base key do not overwrite each other's components.
        /// </summary>
        const string Vector3XKey = "__Vector3_X__";
        const string Vector3YKey = "__Vector3_Y__";
        const string Vector3ZKey = "__Vector3_Z__";
        public static void ReadVector3(ValueStoreBase data, CacheKey key, out Vector3 vec)
        {
            double x; data.ReadPrimitive(key + Vector3XKey, out x, 0.0d);
            double y; data.ReadPrimitive(key + Vector3YKey, out y, 0.0d);
            double z; data.ReadPrimitive(key + Vector3ZKey, out z, 0.0d);
            vec = new Vector3(x, y, z);
        }
        public static void ReadVector3Array(ValueStoreBase data, CacheKey key, out Vector3[] arr)
        {
            int length; data.ReadPrimitive(key.WithMarkerOne(), out length, -1);
            // As with Vector2 arrays, a missing count gives an empty array and a count of n gives
            // n elements, each read through ReadVector3.
            if (length < 0) { arr = new Vector3[0]; return; }

            arr = new Vector3[length];

            for (int i = 0; i < arr.Length; i++) { ReadVector3(data, key.WithIndex(i), out arr[i]); }
        }
        public static void ReadVector3Collection(ValueStoreBase data, CacheKey key, ICollection<Vector3> coll)
        {
            int length; data.ReadPrimitive(key.WithMarkerOne(), out length, -1);
            // A missing count leaves coll unchanged; Clear runs only once a count is found.
            if (length < 0) { return; }

            coll.Clear();

            for (int i = 0; i < length; i++)
            {
                Vector3 item;
                ReadVector3(data, key.WithIndex(i), out item);
                coll.Add(item);
            }
        }
        public static void WriteVector3(ValueStoreBase data, CacheKey key, Vector3 vec)
        {
            data.WritePrimitive(key + Vector3XKey, vec.X);
            data.WritePrimitive(key + Vector3YKey, vec.Y);
            data.WritePrimitive(key + Vector3ZKey, vec.Z);
        }
        public static void WriteVector3Array(ValueStoreBase data, CacheKey key, Vector3[] arr)
        {
            data.WritePrimitive(key.WithMarkerOne(), arr.Length);
            for (int i = 0; i < arr.Length; i++) { WriteVector3(data, key.WithIndex(i), arr[i]); }
        }
        public static void WriteVector3Collection(ValueStoreBase data, CacheKey key, ICollection<Vector3> col)
        {
            data.WritePrimitive(key.WithMarkerOne(), col.Count);
            int i = 0;
            foreach (Vector3 item in col)
            {
                WriteVector3(data, key.WithIndex(i), item);
                i++;
            }
        }


        /// <summary>
        /// The real part is one primitive under key plus DualRealKey. The vector part is three more
        /// entries under key plus DualVectorKey plus each Vector3 suffix.
        /// </summary>
        const string DualRealKey = "__Quaternion_Real__";
        const string DualVectorKey = "__Quaternion_Imag__";
        public static void ReadQuaternion(ValueStoreBase data, CacheKey key, out DualNumber vec)
        {
            double real; data.ReadPrimitive(key + DualRealKey, out real, 0.0d);

            // The nested key makes a missing vector part read as (0, 0, 0) through ReadVector3's
            // defaults.
            Vector3 imag; ReadVector3(data, key + DualVectorKey, out imag);

            vec = new DualNumber(real, imag);
        }
        public static void ReadQuaternionArray(ValueStoreBase data, CacheKey key, out DualNumber[] arr)
        {
            int length; data.ReadPrimitive(key.WithMarkerOne(), out length, -1);
            // The count and element keys follow the same layout as the vector arrays, so one
            // indexing scheme serves all three value types.
            if (length < 0) { arr = new DualNumber[0]; return; }

            arr = new DualNumber[length];

            for (int i = 0; i < arr.Length; i++) { ReadQuaternion(data, key.WithIndex(i), out arr[i]); }
        }
        public static void ReadQuaternionCollection(ValueStoreBase data, CacheKey key, ICollection<DualNumber> coll)
        {
            int length; data.ReadPrimitive(key.WithMarkerOne(), out length, -1);
            if (length < 0) { return; }

            coll.Clear();

            for (int i = 0; i < length; i++)
            {
                DualNumber item;
                ReadQuaternion(data, key.WithIndex(i), out item);
                coll.Add(item);
            }
        }
        public static void WriteQuaternion(ValueStoreBase data, CacheKey key, DualNumber vec)
        {
            data.WritePrimitive(key + DualRealKey, vec.Real);

            // The vector part is written through WriteVector3 so that ReadQuaternion can read it
            // back through ReadVector3 with the same nested key.
            WriteVector3(data, key + DualVectorKey, vec.Vector);
        }
        public static void WriteQuaternionArray(ValueStoreBase data, CacheKey key, DualNumber[] arr)
        {
            data.WritePrimitive(key.WithMarkerOne(), arr.Length);
            for (int i = 0; i < arr.Length; i++) { WriteQuaternion(data, key.WithIndex(i), arr[i]); }
        }
        public static void WriteQuaternionCollection(ValueStoreBase data, CacheKey key, ICollection<DualNumber> col)
        {
            // The count is written before the elements. Elements are then indexed from 0 in
            // enumeration order.
            data.WritePrimitive(key.WithMarkerOne(), col.Count);
            int i = 0;
            foreach (DualNumber item in col)
            {
                WriteQuaternion(data, key.WithIndex(i), item);
                i++;
            }
        }
    }
    #endregion

}
