namespace s4fgwi
{
    /// <summary>
    /// Makes the input/output matrix editor of an optimisation, drawn on a chart of its own.
    /// </summary>
    public class WinFormsMatrixEditorViewFactory : s4fgi.IMatrixEditorViewFactory
    {
        public s4fgi.IMatrixEditorView CreateView()
        {
            return new MatrixEditorView(new App.Printing.SessionFactory().CreateSession());
        }
    }
}
