namespace s4fgwi
{
    /// <summary>Makes the Windows Forms input configuration views.</summary>
    public class WinFormsInputViewFactory : s4fgi.InputViewFactory
    {
        public s4fgi.IInputView CreateView()
        {
            return new InputView();
        }
    }
}
