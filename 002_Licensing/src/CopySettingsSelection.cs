/*
 * Groups the choices for copying one sound source's settings onto another. Five plain flags are
 * read by SoundSourceSettingsCopier, and a nested flag set is handed to the layout copy command.
 * SoundSourceSettingsCopier maps One to StackCount, Two to Rank, Three to Gain, Four to Offset and
 * Five to Enabled.
 */
namespace Licensing
{
    internal class CopySettingsSelection
    {
        private bool copyAttributeOne;
        private bool copyAttributeTwo;
        private IFlagSet positionSettings;
        private bool copyAttributeThree;
        private bool copyAttributeFour;
        private bool copyAttributeFive;
        public bool CopyAttributeOne
        {
            get { return copyAttributeOne; }
            set { copyAttributeOne = value; }
        }

        public bool CopyAttributeTwo
        {
            get { return copyAttributeTwo; }
            set { copyAttributeTwo = value; }
        }

        public IFlagSet PositionSettings
        {
            get { return positionSettings; }
            private set { positionSettings = value; }
        }

        public bool CopyAttributeThree
        {
            get { return copyAttributeThree; }
            set { copyAttributeThree = value; }
        }

        public bool CopyAttributeFour
        {
            get { return copyAttributeFour; }
            set { copyAttributeFour = value; }
        }

        public bool CopyAttributeFive
        {
            get { return copyAttributeFive; }
            set { copyAttributeFive = value; }
        }

        /// <summary>
        /// PositionSettings is set only here, so every selection carries its own CopySettings
        /// object for its whole life.
        /// </summary>
        public CopySettingsSelection()
        {
            this.PositionSettings = new CopySettings();
        }
    }
}
