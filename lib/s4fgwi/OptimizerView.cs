using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// An optimisation window's content: the name of the optimisation (OptimizationName) above the view of its
    /// graph data (SetGraphView, the matrix editor).
    /// </summary>
    public class OptimizerView : UserControl, s4fgi.IOptimizerView
    {
        private readonly TextBox nameBox;
        private Control graph;

        public OptimizerView()
        {
            nameBox = new TextBox { Dock = DockStyle.Top };
            Controls.Add(nameBox);
            Width = 600;
            Height = 400;
        }

        public string OptimizationName
        {
            get => nameBox.Text;
            set => nameBox.Text = value;
        }

        public void SetGraphView(object value)
        {
            if (graph != null)
            {
                Controls.Remove(graph);
            }

            graph = (Control)value;
            graph.Dock = DockStyle.Fill;
            Controls.Add(graph);
            graph.BringToFront();
        }
    }
}
