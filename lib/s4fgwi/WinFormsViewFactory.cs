namespace s4fgwi
{
    /// <summary>Makes the Windows Forms selection lock toggles of the toolbars.</summary>
    public class WinFormsViewFactory : s4fgi.ViewFactory
    {
        public s4fgi.SelectionView CreateSelectionView()
        {
            return new SelectionLockView();
        }
    }
}
