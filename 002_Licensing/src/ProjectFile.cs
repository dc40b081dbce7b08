/*
 * Holds the metadata and raw data of one project file for listing and searching. Instances sort by
 * their lowercased display text, in the form "Name - Author (Version)", and Matches filters them
 * with a case-insensitive substring search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class ProjectFile : IComparable, IMediaInfo
    {
        private Dictionary<string, byte[]> attributes;

        public ProjectFile(string filePath, string name, string author, double version, DateTime created, Bitmap thumbnail, string label,
            SystemDefinitionType definitionType, byte[] data, string checksum)
        {
            Data = null;
            FilePath = filePath;
            Name = name;
            Author = author;
            Version = version;
            Created = created;
            Thumbnail = thumbnail;
            Label = label;
            DefinitionType = definitionType;
            Data = data;
            Checksum = checksum;
        }

        public string Checksum { get; private set; }

        /// <summary>
        /// Compares the lowercased display texts ordinally; for any object that is not a
        /// ProjectFile it returns -1, placing this instance first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ProjectFile other)
            {
                return
                    string.CompareOrdinal(ToString().ToLower(), other.ToString().ToLower());
            }

            return -1;
        }

        public string Name { get; private set; }

        public DateTime Created { get; private set; }

        public byte[] Data { get; set; }

        public string Author2 => ".gll";

        public string FilePath { get; private set; }

        public Bitmap Thumbnail { get; set; }

        public SystemDefinitionType DefinitionType { get; private set; }

        public string Author { get; private set; }

        public double Version { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// Created on first access, so an instance that never reads Attributes never allocates the
        /// dictionary.
        /// </summary>
        public Dictionary<string, byte[]> Attributes => attributes ?? (attributes = new Dictionary<string, byte[]>());

        /// <summary>
        /// Formats with two decimals and replaces any comma with a dot, so version 1.5 reads "1.50"
        /// even under cultures that use a decimal comma.
        /// </summary>
        public string VersionText => $"{Version:F2}".Replace(",", ".");

        public byte[] Preview { get; set; }

        public bool Matches(string filter)
        {
            filter = filter.ToLower();

            // Name, author and file name are joined without separators, so a filter can match
            // across them; for example, name "Ab" and author "Cd" match "bc".
            var text = $"{Name}{Author}{System.IO.Path.GetFileName(FilePath)}".ToLower();
            return text.Contains(filter);
        }


        public override string ToString()
        {
            return string.Concat(Name, " - ", Author, " (", $"{Version:F2}", ")");
        }
    }
}
