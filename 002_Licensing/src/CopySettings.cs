/*
 * Holds six independent on/off switches that SoundSourceSettingsCopyCommand reads when copying
 * layout values from one panel model to another. Every flag starts false, so a fresh instance
 * selects nothing until a caller sets some.
 */
namespace Licensing
{
    internal class CopySettings : IFlagSet
    {
        private bool isVisible;
        private bool copyAttributeB;
        private bool copyAttributeC;
        private bool copyPositionX;
        private bool copyPositionY;
        private bool copyPositionZ;
        /// <summary>
        /// SoundSourceSettingsCopyCommand uses this flag to decide whether Layout.Position.MinX is
        /// copied; nothing here touches visibility.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
            }
        }
        /// <summary>
        /// Gates the copy of Layout.Position.MaxX, while CopyAttributeC gates
        /// Layout.Position.Tolerance.
        /// </summary>
        public bool CopyAttributeB
        {
            get
            {
                return this.copyAttributeB;
            }
            set
            {
                this.copyAttributeB = value;
            }
        }
        public bool CopyAttributeC
        {
            get
            {
                return this.copyAttributeC;
            }
            set
            {
                this.copyAttributeC = value;
            }
        }
        /// <summary>
        /// The three CopyPosition flags pick rotation components in SoundSourceSettingsCopyCommand:
        /// X gates roll, Y gates pitch and Z gates yaw.
        /// </summary>
        public bool CopyPositionX
        {
            get
            {
                return this.copyPositionX;
            }
            set
            {
                this.copyPositionX = value;
            }
        }
        public bool CopyPositionY
        {
            get
            {
                return this.copyPositionY;
            }
            set
            {
                this.copyPositionY = value;
            }
        }

        public bool CopyPositionZ
        {
            get
            {
                return this.copyPositionZ;
            }
            set
            {
                this.copyPositionZ = value;
            }
        }
    }
}
