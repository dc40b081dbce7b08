/*
 * Immutable pair of two values with value equality, usable as a dictionary key.
 */
using System;
using System.Collections.Generic;

namespace App.Printing
{
    sealed class Pair<TFirst, TSecond>
    {
        public TFirst First {
            get {
                return first;
            }
        }

        public TSecond Second {
            get {
                return second;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as Pair<TFirst, TSecond>;
            // Two pairs are equal when they are the same reference or when both parts match under
            // their default comparers; a pair with other type arguments casts to null and is never
            // equal.
            return this == (object) other || other != null && EqualityComparer<TFirst>.Default.Equals(first, other.first) && EqualityComparer<TSecond>.Default.Equals(second, other.second);
        }

        public override int GetHashCode()
        {
            // Combines the hashes of both parts, so pairs that are equal under Equals hash the
            // same; a null part contributes 0 through the default comparer.
            return (unchecked(-2115354248 * -1521134295) + EqualityComparer<TFirst>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<TSecond>.Default.GetHashCode(second);
        }

        public override string ToString()
        {
            // Null parts format as empty text.
            return string.Format(null, "{{ Text = {0}, i = {1} }}", new object[]
            {
                first?.ToString(),
                second?.ToString()
            });
        }

        public Pair(TFirst first, TSecond second)
        {
            this.first = first;
            this.second = second;
        }

        private readonly TFirst first;

        private readonly TSecond second;
    }
}
