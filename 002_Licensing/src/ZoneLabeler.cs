/*
 * Gives an area a two-part letter label based on its position among the zone's members, and keeps
 * the label current as members are added or removed. The constructor labels once and subscribes to
 * both zone events, and Dispose unsubscribes them. UpdateLabels raises Released through
 * EventRaiser each time it changes Name or Path.
 */
using System;
using System.Collections.Generic;
using S4.Core;

namespace Licensing
{
    internal class ZoneLabeler : INamedResource, IDisposable
    {
        private readonly IEditableItem area;
        private readonly IGroupNode2 zone;
        private string name;
        private string path;
        /// <summary>
        /// Exactly 26 entries, A to Z; the wrap-around arithmetic in UpdateLabels relies on that
        /// count.
        /// </summary>
        private readonly List<string> letters = new List<string>
                                                 {
                                                     "A",
                                                     "B",
                                                     "C",
                                                     "D",
                                                     "E",
                                                     "F",
                                                     "G",
                                                     "H",
                                                     "I",
                                                     "J",
                                                     "K",
                                                     "L",
                                                     "M",
                                                     "N",
                                                     "O",
                                                     "P",
                                                     "Q",
                                                     "R",
                                                     "S",
                                                     "T",
                                                     "U",
                                                     "V",
                                                     "W",
                                                     "X",
                                                     "Y",
                                                     "Z"
                                                 };
        public ZoneLabeler(IEditableItem areaToLabel, IGroupNode2 parentZone)
        {
            if (areaToLabel == null)
            {
                throw new ArgumentNullException("areaToLabel");
            }
            if (parentZone == null)
            {
                throw new ArgumentNullException("parentZone");
            }
            this.area = areaToLabel;
            this.zone = parentZone;
            this.zone.ItemsRemoved += this.UpdateLabels;
            this.zone.ItemsAdded += this.UpdateLabels;
            this.UpdateLabels();
        }
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        public string Path
        {
            get
            {
                return this.path;
            }
        }
        public event Action Released;
        public void Dispose()
        {
            this.zone.ItemsRemoved -= this.UpdateLabels;
            this.zone.ItemsAdded -= this.UpdateLabels;
        }
        /// <summary>
        /// Walks the members in order and gives each slot two consecutive letters, with Name taking
        /// the first and Path the second. The counter advances for every member, matching or not,
        /// so a label depends only on the member's position.
        /// </summary>
        private void UpdateLabels(IEnumerable<IEditableItem> changedItems = null)
        {
            int index = 0;
            int prefixIndex = -1;
            bool singleLetter = true;
            foreach (IEditableItem current in this.zone.Members)
            {
                // Matching is by Header, not by reference. When several members share the area's
                // Header, the first one whose label differs from the current one wins, and the
                // walk stops.
                if (this.area.Header == current.Header)
                {
                    string newName;
                    string newPath;
                    if (singleLetter)
                    {
                        newName = this.letters[index];
                        // Here index is always even and at most 24, so index + 1 never goes past
                        // Z.
                        newPath = this.letters[index + 1];
                    }
                    else
                    {
                        newName = string.Format("{0}{1}", this.letters[prefixIndex], this.letters[index]);
                        newPath = string.Format("{0}{1}", this.letters[prefixIndex], this.letters[index + 1]);
                    }
                    // If the label is unchanged the walk goes on and no event is raised. If no
                    // member matches, Name and Path keep their previous values, which are null
                    // before the first match.
                    if (this.name != newName || this.path != newPath)
                    {
                        this.name = newName;
                        this.path = newPath;
                        EventRaiser.Raise(this.Released);
                        return;
                    }
                }
                index += 2;
                // Example: members 1 to 13 get A/B, C/D and so on up to Y/Z. After the 13th
                // member, index wraps to 0 and prefixes begin, so member 14 gets AA/AB and member
                // 27 gets BA/BB.
                if (index == 26)
                {
                    singleLetter = false;
                    index = 0;
                    prefixIndex++;
                }
            }
        }
    }
}
