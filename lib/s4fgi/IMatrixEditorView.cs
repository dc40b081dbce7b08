using System;

namespace s4fgi
{
    public interface IMatrixEditorView
    {
        event Action<int> LastRowEdited;
        event Action ResetRequested;
        object GetView();
        s4dtg.IGridVisualizerFactory Chart { get; }
        System.Collections.Generic.IEnumerable<string> ColumnLabels { get; set; }
        int LastRow { get; set; }
    }
}
