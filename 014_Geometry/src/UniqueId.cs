using System;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// This class implements a numbered unique id system.
    /// </summary>
    public class UniqueId
    {
        /// <summary>
        /// These are the tmp counters for the int and the long unique identifier
        /// </summary>
        static int uniqueTmpInt = 1;
        /// <summary>
        /// Ids from the public constructor start at 2^32. This keeps them apart from the small ints
        /// handed out by New(), and IntId relies on that split.
        /// </summary>
        static long uniqueTmpLong = 0x100000000;

        static readonly object uniqueIntLocker = new object();

        private readonly long id;

        /// <summary>
        /// Generates a new and unique id
        /// </summary>
        public UniqueId()
        {
            // Locking keeps concurrent constructions from getting the same value from the shared
            // counter.
            lock (uniqueIntLocker)
            {
                // We should be safe vs overflows since those happen after:
                // 2147483648 new ids for the 32 bit (with bit mask)
                // 9223372036854775807 for the 64 bit
                this.id = uniqueTmpLong++;
            }
        }

        /// <summary>
        /// The lock here only guards a field write of this instance.
        /// </summary>
        private UniqueId(int uniqueId)
        {
            lock (uniqueIntLocker)
            {
                this.id = uniqueId;
            }
        }

        /// <summary>
        /// Casts the id to an integer. Only works if the id is from New()
        /// </summary>
        /// <exception cref="Exception">Throws if the id was not created via New</exception>
        public int IntId
        {
            get
            {
                // Any id at or above 2^32 came from the long counter and cannot be narrowed to int
                // without losing bits.
                if (id >= 0x100000000)
                    throw new Exception("Can only use Uuids created via NewIntId as IntId.");

                return (int)id;
            }
        }

        /// <summary>
        /// Casts the id to an unsigned long.
        /// </summary>
        public ulong ULongId
        {
            get
            {
                return (ulong)id;
            }
        }

        /// <summary>
        /// Casts the id to a long.
        /// </summary>
        public long LongId
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Generates a new and unique int id
        /// </summary>
        public static UniqueId New()
        {
            // The increment is under the lock, like the long-based constructor's.
            lock (uniqueIntLocker)
            {
                return new UniqueId(uniqueTmpInt++);
            }
        }

        //Basic operators

        /// <summary>
        /// Compares two Ids
        /// </summary>
        public static bool operator ==(UniqueId id1, UniqueId id2)
        {
            // Two nulls are equal, and a null and a non-null are not, so comparing against null
            // never throws.
            if (ReferenceEquals(id1, null) || ReferenceEquals(id2, null))
                return ReferenceEquals(id1, id2);
            return id1.id == id2.id;
        }

        /// <summary>
        /// Compares two Ids
        /// </summary>
        public static bool operator !=(UniqueId id1, UniqueId id2)
        {
            return !(id1 == id2);
        }

        /// <summary>
        /// Returns the hashcode of the id
        /// </summary>
        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        /// <summary>
        /// Compares the Id with another id
        /// </summary>
        public override bool Equals(object obj)
        {
            // An object that is not a UniqueId becomes null and compares unequal to this instance.
            return (obj as UniqueId) == this;
        }

        /// <summary>
        /// Returns a string representation of the id
        /// </summary>
        public override string ToString()
        {
            // Uses the default numeric format.
            return id.ToString();
        }
    }

}
