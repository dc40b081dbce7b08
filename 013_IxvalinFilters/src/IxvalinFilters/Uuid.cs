/*
 * Hands out unique long ids from two static counters that share one lock. The public constructor
 * draws from a range starting at UInt32.MaxValue + 1 (4294967296), and NewIntId draws from a range
 * starting at 1. IntValue works only for the low range. Equality and hashing compare the id value,
 * not the reference.
 */
using System;

namespace IxvalinFilters
{
    public class Uuid
    {
        private static int _nextIntId = 1;

        /// <summary>
        /// An int can never reach 4294967296, so ids from the two counters can't collide.
        /// </summary>
        private static long _nextExtId = (Int64)(UInt32.MaxValue) + 1;

        private static readonly object _uniqueIdLock = new object();

        private readonly long _id;

        public Uuid()
        {
            lock (_uniqueIdLock)
            {
                // The post-increment runs inside the lock, so concurrent constructors each get a
                // distinct id.
                _id = _nextExtId++;
            }
        }

        private Uuid(int intId)
        {
            lock (_uniqueIdLock)
            {
                _id = intId;
            }
        }

        public int IntValue
        {
            get
            {
                //this actually isn't the real max int range,
                //but it's the max of the non deprecated UniqueIds
                if (_id >= (Int64)(UInt32.MaxValue) + 1)
                {
                    // Every id from the public constructor lands here, since all of them are at
                    // least 4294967296.
                    throw new Exception("Can only use Uuids created via NewIntId as IntId.");
                }
                return (int)_id;
            }
        }
        public ulong ULongValue
        {
            get
            {
                return (ulong)_id;
            }
        }
        public long LongValue
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// The counter starts at 1 and is incremented inside the lock.
        /// </summary>
        public static Uuid NewIntId()
        {
            lock (_uniqueIdLock)
            {
                return new Uuid(_nextIntId++);
            }
        }

        public static bool operator ==(Uuid id1, Uuid id2)
        {
            // Two null references compare equal here; one null against a non-null Uuid gives
            // false.
            if (ReferenceEquals(id1, id2))
                return true;
            if (ReferenceEquals(id1, null) || ReferenceEquals(id2, null))
                return false;
            return id1._id == id2._id;
        }
        public static bool operator !=(Uuid id1, Uuid id2)
        {
            return !(id1 == id2);
        }
        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }
        public override bool Equals(Object obj)
        {
            // A non-Uuid or null argument becomes null after the as-cast and so compares unequal
            // to this instance.
            return (obj as Uuid == this);
        }
        public override string ToString()
        {
            return _id.ToString();
        }
    }
}
