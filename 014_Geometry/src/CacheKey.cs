/*
 * Builds cache keys as an ordered list of parts whose serialized forms are joined with "#K" into
 * one text, and that text alone decides equality and hashing. Keys grow by appending parts, either
 * in place through the Add methods or on a copy through operator + and the With methods, which
 * leave the source key unchanged. Parse reverses the joining by splitting serialized text back
 * into parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Geometry
{
    public class CacheKey
    {
        /// <summary>
        /// Parts in append order; AddPart keeps text in step with this list.
        /// </summary>
        private readonly List<KeyPart> parts = new List<KeyPart>();

        private string text = "";

        /// <summary>
        /// Splits on each "#K" pair; a '#' followed by any other character consumes that character
        /// too, so it is not scanned as the start of a separator. For example "a#Kb" yields parts
        /// "a" and "b", while "a##K" stays one part because the second '#' is skipped with the
        /// first. The unused flag only gives this constructor a signature distinct from the
        /// single-name one.
        /// </summary>
        private CacheKey(string serialized, bool parsed)
        {
            int partStart = 0;
            for (int i = 0; i < serialized.Length; i++)
            {
                // A trailing '#' has no following character and stays in the final part.
                if (serialized[i] == '#' && i + 1 < serialized.Length)
                {
                    if (serialized[i + 1] == 'K')
                    {
                        AddPart(new KeyPart(serialized.Substring(partStart, i - partStart)));
                        partStart = i + 2;
                    }
                    i++;
                }
            }
            // The text after the last separator, even if empty, always becomes the final part.
            AddPart(new KeyPart(serialized.Substring(partStart, serialized.Length - partStart)));
        }

        public CacheKey(string name)
        {
            AddPart(new KeyPart(name));
        }

        /// <summary>
        /// Copies the list so appends to the new key do not change the other; the parts themselves
        /// are shared.
        /// </summary>
        public CacheKey(CacheKey other)
        {
            parts = new List<KeyPart>(other.parts);
            text = other.text;
        }

        internal CacheKey()
        {
        }

        internal IList<KeyPart> Parts
        {
            get
            {
                // Returns a copy so callers cannot change the parts without updating text.
                return new List<KeyPart>(parts);
            }
        }

        internal KeyPart this[int index]
        {
            get
            {
                if (index >= 0 && index < PartCount)
                {
                    return parts[index];
                }
                throw new IndexOutOfRangeException();
            }
        }

        internal int PartCount
        {
            get
            {
                return parts.Count;
            }
        }

        /// <summary>
        /// The first part sets text with no separator; later parts are prefixed with "#K", so "a"
        /// then "b" gives "a#Kb".
        /// </summary>
        private void AddPart(KeyPart part)
        {
            if (parts.Count == 0)
            {
                text = part.SerializedKey;
            }
            else
            {
                text = text + "#K" + part.SerializedKey;
            }
            parts.Add(part);
        }

        internal static CacheKey Parse(string serialized)
        {
            return new CacheKey(serialized, false);
        }

        public void AppendName(string name)
        {
            AddPart(new KeyPart(PipelineStage.First, name, 0));
        }

        public static CacheKey operator +(CacheKey key, string subkey)
        {
            var cacheKey = new CacheKey(key);
            cacheKey.AppendName(subkey);
            return cacheKey;
        }

        /// <summary>
        /// Compares only text, so keys built by different steps but with the same serialization are
        /// equal.
        /// </summary>
        public static bool operator ==(CacheKey key1, CacheKey key2)
        {
            return key1.text == key2.text;
        }

        public static bool operator !=(CacheKey key1, CacheKey key2)
        {
            return key1.text != key2.text;
        }

        public override bool Equals(object obj)
        {
            return obj is CacheKey && (obj as CacheKey).text == text;
        }

        /// <summary>
        /// Hashing the same text that Equals compares lets keys work as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return text.GetHashCode();
        }

        public override string ToString()
        {
            return text;
        }

        internal string GetText()
        {
            return text;
        }

        internal void AddMarkerOne()
        {
            AddPart(new KeyPart(PipelineStage.Second, null, 0));
        }

        internal void AddIndex(int index)
        {
            AddPart(new KeyPart(PipelineStage.Fourth, null, index));
        }

        internal void AddMarkerTwo()
        {
            AddPart(new KeyPart(PipelineStage.Third, null, 0));
        }

        internal void AddCount(int count)
        {
            AddPart(new KeyPart(PipelineStage.Fifth, null, count));
        }

        /// <summary>
        /// Appends the marker only if the last part is not already one, so repeated calls give the
        /// same key; expects at least one part.
        /// </summary>
        internal CacheKey WithMarkerOne()
        {
            var cacheKey = new CacheKey(this);
            if (cacheKey.parts[cacheKey.parts.Count - 1].Kind != PipelineStage.Second)
            {
                cacheKey.AddMarkerOne();
            }
            return cacheKey;
        }

        internal CacheKey WithMarkerTwo()
        {
            var cacheKey = new CacheKey(this);
            if (cacheKey.parts[cacheKey.parts.Count - 1].Kind != PipelineStage.Third)
            {
                cacheKey.AddMarkerTwo();
            }
            return cacheKey;
        }

        /// <summary>
        /// Unlike the markers, an index is appended on every call, so repeated calls add parts.
        /// </summary>
        internal CacheKey WithIndex(int index)
        {
            var cacheKey = new CacheKey(this);
            cacheKey.AddIndex(index);
            return cacheKey;
        }

        internal CacheKey WithCount(int count)
        {
            var cacheKey = new CacheKey(this);
            cacheKey.AddCount(count);
            return cacheKey;
        }
    }
}
