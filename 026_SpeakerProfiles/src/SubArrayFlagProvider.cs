/*
 * Produces the "enableForSubArrays" flag with the system's sub-array setting as its value.
 */
using System.ComponentModel.Composition;

using TELVETIX.Base;
using FileBundles;

namespace SpeakerProfiles
{
    [Export]
    public class SubArrayFlagProvider : IFlagProvider
    {
        private readonly string flagName;

        public SubArrayFlagProvider()
        {
            flagName = "enableForSubArrays";
        }

        public string FlagName => flagName;

        public ItemFlag CreateFlag(GeneralSystem system)
        {
            // Formatting a bool gives "True" or "False", which is lower-cased to "true" or
            // "false".
            string value = string.Format("{0}", system.SubArraysEnabled).ToLower();
            return new ItemFlag(FlagName, value);
        }
    }
}
