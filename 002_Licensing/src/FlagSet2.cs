namespace Licensing
{
    /// <summary>
    /// The copy command's flags with the further flags of the copy-settings dialog, in the order the dialog shows
    /// them (the position's Z flag is not among them and stays off).
    /// </summary>
    internal class FlagSet2 : CopySettings, IExtendedFlagSet
    {
        public FlagSet2()
        {
        }

        public FlagSet2(bool isVisible, bool copyAttributeB, bool copyAttributeC, bool copyPositionX, bool copyPositionY, bool isSelected,
            bool tloEnabled, bool tltpEnabled, bool tltqEnabled, bool tltrEnabled, bool tlttEnabled, bool tltsEnabled, bool tltuEnabled)
        {
            IsVisible = isVisible;
            CopyAttributeB = copyAttributeB;
            CopyAttributeC = copyAttributeC;
            CopyPositionX = copyPositionX;
            CopyPositionY = copyPositionY;
            IsSelected = isSelected;
            TloEnabled = tloEnabled;
            TltpEnabled = tltpEnabled;
            TltqEnabled = tltqEnabled;
            TltrEnabled = tltrEnabled;
            TlttEnabled = tlttEnabled;
            TltsEnabled = tltsEnabled;
            TltuEnabled = tltuEnabled;
        }

        public bool IsSelected { get; set; }

        public bool TloEnabled { get; set; }

        public bool TltpEnabled { get; set; }

        public bool TltqEnabled { get; set; }

        public bool TltrEnabled { get; set; }

        public bool TlttEnabled { get; set; }

        public bool TltsEnabled { get; set; }

        public bool TltuEnabled { get; set; }
    }
}
