using System;

namespace s4fgi
{
    public interface IMatrixEditorView
    {
        event Action<int> peps;
        event Action pept;
        object eobs();
        s4dtg.IGridVisualizerFactory xjld { get; }
        System.Collections.Generic.IEnumerable<string> xjlb { get; set; }
        int xjlc { get; set; }
    }
}
