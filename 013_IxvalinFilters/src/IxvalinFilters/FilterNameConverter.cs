/*
 * Parses a tagged filter display name into a pair of low-frequency and high-frequency
 * FilterDefinitions, and joins two display names into a short "LF…_HF…" name.
 */
using IxvalinFilters;
using System;
using System.Linq;

namespace IxvalinFilters
{
    internal class FilterNameConverter : IFilterLookup
    {
        private const string lf_rdn = "LF_RDN";
        private const string loc = "_LOC";
        private const string hf_rdn = "_HF_RDN";
        private const string set = "_SET";

        public FilterPair FindFilter(string displayName)
        {
            //1) Split by tags
            var list = displayName.Split(new string[] { lf_rdn, loc, hf_rdn }, StringSplitOptions.None);

            // Splitting on the three tags must leave exactly five pieces: the text before LF_RDN,
            // the LF name, the LF local part, the HF name and the HF local part. For example,
            // "LF_RDN1.1_LOC2_HF_RDN15_LOC16" gives "", "1.1", "2", "15", "16", and the first
            // piece is never read.
            if (list.Count() != 5)
            {
                throw new ArgumentException(string.Format("The Provided gll filter display name '{0}' has wrong format: \n\n" +
                    "Examples of correct format: \n" +
                    "----------------------------\n" +
                    "1. Both high frequency and low frequency local filters exist:\n" +
                    "LF_RDN[low frequency rdnet display name]_LOC[low frequency local display name]_HF_RDN[high frequency rdnet display name]_LOC[high frequency local display name].\n\n" +
                    "2. Both high frequency and low frequency filters dont exist and a specific rdnet filter will be selected when the user switches to local filter set:\n" +
                    "LF_RDN[low frequency rdnet display name]_LOC_SET[low frequency rdnet replacement when switching to local]_HF_RDN[high frequency rdnet display name]_LOC_SET[high frequency rdnet replacement when switching to local]", displayName));
            }

            //2) Split lf local by the _SET tag if exists
            var LF = list[2].Split(new string[] { set }, StringSplitOptions.None).Count() == 2 ?
                new FilterDefinition(list[1], (string)null, list[2].Split(new string[] { set }, StringSplitOptions.None)[1]) :
                new FilterDefinition(list[1], list[2], (string)null);


            //3) Split hf by the _SET tag
            var HF = list[4].Split(new string[] { set }, StringSplitOptions.None).Count() == 2 ?
                new FilterDefinition(list[3], (string)null, list[4].Split(new string[] { set }, StringSplitOptions.None)[1]) :
                new FilterDefinition(list[3], list[4], (string)null);


            // Each local part is read the same way: "_SET3" splits into two pieces, so "3" becomes
            // the LocalSet with null for RdnetSet, while a plain part such as "2" becomes the
            // RdnetSet with null for LocalSet.
            return new FilterPair(LF, HF);
        }

        /// <summary>
        /// For example, ("1.1", "15") gives "LF1.1_HF15"; this is not the tagged form that
        /// FindFilter reads.
        /// </summary>
        public string ComposeName(string lfDisplayName, string hfDisplayName)
        {
            return "LF" + lfDisplayName + "_HF" + hfDisplayName;
        }
    }
}
