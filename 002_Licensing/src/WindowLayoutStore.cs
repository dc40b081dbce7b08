using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Keeps the named window layouts, each stored at a numbered slot, in the application settings
    /// </summary>   
    class WindowLayoutStore
    {
        /// <summary>
        /// the maximum amount of layouts that can be stored
        /// </summary>
        const int MaxLayouts = 12;
        /// <summary>
        /// contains all stored layouts in a list
        /// </summary>
        private List<PartInfo> _layouts;

        /// <summary>
        /// Constructs a new layout store instance
        /// </summary>
        public WindowLayoutStore()
        {
            // retrieve all the layouts from the settings, if layouts exist
            LoadFromSettings();
        }

        /// <summary>
        /// Inserts the layout and saves the settings
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="name"></param>
        /// <param name="settings"></param> 
        /// <returns>
        /// 0 if success
        /// -1 if failure
        /// </returns>
        private int InsertAndSave(int ordinal, string name, string settings)
        {
            // Insert only touches the in-memory list, so settings are written only when it
            // accepted the layout; a rejected layout leaves the stored settings untouched.
            int result = this.Insert(ordinal, name, settings);
            if (result == 0)
            {
                this.SaveToSettings();
            }
            return result;
        }

        /// <summary>
        /// Adds a new layout at the first free slot
        /// </summary>
        /// <param name="name"></param>
        /// <param name="settings"></param>      
        /// <returns>
        /// 0 if success
        /// -1 if failure
        /// </returns>
        public int AddLayout(string name, string settings)
        {
            // Slots are numbered from 1 to MaxLayouts; slot 0 is never used and Insert rejects it.
            int ordinal = 1;
            bool taken = true;

            // The scan restarts after each match because the list is sorted by slot but may have
            // gaps; with slots 1, 2 and 4 taken the loop ends at 3.
            while (taken && ordinal <= MaxLayouts)
            {
                taken = false;
                foreach (PartInfo view in _layouts)
                {
                    if (view.PartCount == ordinal)
                    {
                        taken = true;
                        ordinal++;
                    }
                }
            }
            // the maximum space is taken
            if (ordinal > MaxLayouts)
            {
                // All twelve slots are taken, so nothing is inserted or saved.
                return -1;
            }
            // Insert can still fail here on an empty name, empty settings or a name that is
            // already stored.
            return this.InsertAndSave(ordinal, name, settings);
        }

        /// <summary>
        /// Removes a layout
        /// </summary>
        /// <param name="name"></param>
        public void RemoveLayout(string name)
        {
            bool found = false;
            // A default placeholder is needed because Remove takes an item; it is only used when
            // found is true.
            PartInfo layout = new PartInfo();
            foreach (PartInfo candidate in _layouts)
            {
                if (candidate.Name == name)
                {
                    layout = candidate;
                    found = true;
                    break;
                }
            }
            // if layout is found, remove it and save the settings
            if (found)
            {
                // List.Remove drops the first matching element, and names are unique because
                // Insert refuses duplicates.
                _layouts.Remove(layout);
                SaveToSettings();
            }
        }

        /// <summary>
        /// Replaces a layout by a new one at the same slot
        /// </summary>
        /// <param name="name"></param>
        /// <param name="newName"></param>
        /// <param name="settings"></param>
        /// <returns>
        /// 0 if success
        /// -1 if failure
        /// </returns>
        public int ReplaceLayout(string name, string newName, string settings)
        {
            bool found = false;
            foreach (PartInfo view in _layouts)
            {
                if (view.Name == name)
                {
                    found = true;
                    break;
                }
            }
            // if layout is found, remove it and insert the new one
            if (found)
            {
                PartInfo layout = new PartInfo();
                foreach (PartInfo view in _layouts)
                {
                    if (view.Name == name)
                    {
                        layout = view;
                        break;
                    }
                }

                // The old layout must go first, otherwise Insert would refuse its slot as taken
                // and, when the name is unchanged, its name too.
                _layouts.Remove(layout);
                // The slot is kept, so the replaced layout stays at the same position in the saved
                // order.
                if (this.InsertAndSave(layout.PartCount, newName, settings) == 0)
                {
                    // only if update is success, return
                    return 0;
                }
                else
                {
                    // else reinsert it back
                    _layouts.Add(layout);
                    // Saving here restores the stored text, since the failed insert never saved
                    // and the list again holds the old layout.
                    SaveToSettings();
                    return -1;
                }
            }
            // An unknown name returns -1 and leaves both the list and the settings unchanged.
            return -1;
        }

        /// <summary>
        /// Returns the slot of a layout
        /// </summary>
        /// <param name="name"></param>  
        /// <returns>
        /// slot of layout if it exists
        /// -1 if not found
        /// </returns>
        public int GetLayoutOrdinal(string name)
        {
            foreach (PartInfo view in _layouts)
            {
                if (view.Name == name)
                {
                    return view.PartCount;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the stored settings of a layout
        /// </summary>
        /// <param name="name"></param>  
        /// <returns>
        /// settings of layout if the layout exists
        /// "" if not found
        /// </returns>      
        public string GetLayoutSettings(string name)
        {
            foreach (PartInfo view in _layouts)
            {
                if (view.Name == name)
                {
                    return view.Description;
                }
            }
            // Callers get an empty string for an unknown name; Insert never stores empty settings,
            // so this value cannot belong to a stored layout.
            return "";
        }

        /// <summary>
        /// Returns the list of layout names
        /// </summary>
        /// <returns>
        /// list of layout names
        /// </returns>      
        public List<string> GetLayoutNames()
        {
            List<string> views = new List<string>();
            foreach (PartInfo view in _layouts)
            {
                views.Add(view.Name);
            }
            return views;
        }

        /// <summary>
        /// Tells if every layout slot is taken
        /// </summary>  
        /// <returns>
        /// true - if all slots from 1 to the maximum hold a layout
        /// false - if at least one slot is free
        /// </returns>      
        public bool HasContiguousOrdinals()
        {
            // Despite its name, this reports whether the store is full; a list holding slots 1 to
            // 12 returns true, and one missing slot returns false.
            int ordinal = 1;
            bool taken = true;
            // loop until maximum
            // taken is false if a slot holds no layout
            for (; ordinal <= MaxLayouts & taken; ordinal++)
            {
                taken = false;
                foreach (PartInfo view in _layouts)
                {
                    if (view.PartCount == ordinal)
                    {
                        taken = true;
                        break;
                    }
                }
                // if slot is free, return
                if (!taken)
                {
                    return false;
                }
            }
            return true;
        }

        #region Utilities

        /// <summary>
        /// Escapes underscore and separator characters in the text
        /// </summary>
        /// <param name="text"></param>        
        private static string Escape(string text)
        {
            // first replaces '_' with '_.', which pads '_' with '.'
            // then replaces '|' with '_,', which pads '|' with ','
            return text.Replace("_", "_.").Replace("|", "_,");
        }

        /// <summary>
        /// Restores escaped underscore and separator characters in the text
        /// </summary>
        /// <param name="text"></param>        
        private static string Unescape(string text)
        {
            // first replaces '_,' with '|', which unpads '|' with ','
            // then replaces '_.' with '_', which unpads '_' with '.'
            return text.Replace("_,", "|").Replace("_.", "_");
        }

        /// <summary>
        /// Codifies layout names into safe naming
        /// </summary>
        /// <param name="text"></param>        
        private static string EncodeLayoutName(string text)
        {
            return text.Replace(BRASATRA.Focus.Strings.WindowLayoutsEq, "_eq_").Replace(BRASATRA.Focus.Strings.WindowLayoutsFrequencyResponse, "_frequency_").Replace(BRASATRA.Focus.Strings.WindowLayoutsGeometry, "_geometry_");
        }

        /// <summary>
        /// Decodes coded layout names into normal form
        /// </summary>
        /// <param name="text"></param>        
        private static string DecodeLayoutName(string text)
        {
            return text.Replace("_geometry_", BRASATRA.Focus.Strings.WindowLayoutsGeometry).Replace("_frequency_", BRASATRA.Focus.Strings.WindowLayoutsFrequencyResponse).Replace("_eq_", BRASATRA.Focus.Strings.WindowLayoutsEq);
        }

        /// <summary>
        /// Compares layout slots
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>        
        private static int CompareByOrdinal(PartInfo first, PartInfo second)
        {
            if (first.PartCount < second.PartCount)
            {
                return -1;
            }
            if (first.PartCount > second.PartCount)
            {
                return 1;
            }
            return 0;
        }

        #endregion Utilities

        #region Settings

        /// <summary>
        /// Loads the layouts from the settings
        /// </summary>
        private void LoadFromSettings()
        {
            _layouts = new List<PartInfo>();

            // The stored text is a flat sequence of slot|name|settings triples; each name and
            // settings value is escaped so it holds no raw '|'.
            string[] data = MainForm.Settings2.WindowLayouts.Split('|');
            // The bound i < Length - 2 skips a trailing incomplete triple; an empty setting splits
            // into one element and loads nothing.
            for (int i = 0; i < data.Length - 2; i = i + 3)
            {
                // Decoding runs before unescaping, the reverse of the save order, so the markers
                // match the text exactly as it was written.
                this.Insert((int)Convert.ToInt16(data[i]), Unescape(DecodeLayoutName(data[i + 1])),
                    Unescape(data[i + 2]));
            }

            // make sure that the earlier saved layouts are in order based in their indexes
            _layouts.Sort(CompareByOrdinal);
        }

        /// <summary>
        /// Saves the layouts to the settings
        /// </summary>
        private void SaveToSettings()
        {
            // first sort in order to keep them all nicely together
            _layouts.Sort(CompareByOrdinal);

            string saved = "";
            foreach (PartInfo view in _layouts)
            {
                // Escaping comes before the name encoding so that underscores in the inserted
                // markers are not escaped; values are written as slot|name|settings|.
                saved += view.PartCount + "|" + EncodeLayoutName(Escape(view.Name)) + "|" + Escape(view.Description) + "|";
            }

            // The trailing '|' is cut off so that a split gives exactly three parts per layout.
            MainForm.Settings2.WindowLayouts = saved.Length > 0 ? saved.Substring(0, saved.Length - 1) : "";
        }

        /// <summary>
        /// Inserts a new layout
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="name"></param>
        /// <param name="settings"></param>
        private int Insert(int ordinal, string name, string settings)
        {
            // Slots outside 1 to MaxLayouts and empty names or settings are refused, including
            // values read back from the settings.
            if (ordinal > MaxLayouts || ordinal <= 0 || name == "" || settings == "")
            {
                return -1;
            }

            // if same slot or name found, then fail
            foreach (PartInfo layout in _layouts)
            {
                // Slots and names must both be unique, since the lookups by name return only the
                // first match.
                if (layout.PartCount == ordinal || layout.Name == name)
                {
                    return -1;
                }
            }

            PartInfo view = new PartInfo();
            view.PartCount = ordinal;
            view.Name = name;
            view.Description = settings;
            // The list is not re-sorted here; SaveToSettings and LoadFromSettings sort it.
            _layouts.Add(view);
            return 0;
        }

        #endregion Settings
    }
}
