namespace s4fgwi
{
    /// <summary>Makes the Windows Forms progress dialogs (s4fgi.grcm).</summary>
    public class WinFormsProgressViewFactory : s4fgi.grcn
    {
        public s4fgi.grcm xxbo()
        {
            return new EventSequence();
        }
    }
}
