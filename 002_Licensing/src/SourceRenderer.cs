using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;
using ProcessorArrays;

namespace Licensing
{
    /// <summary>
    /// Runs a sound source's settings through the nodes of its own network (input matrix, filters,
    /// matrix, delays, gains, output filters, in that order): Canvas holds what comes out, computed
    /// again whenever the settings or a node change, while the source is shown. As a transaction its
    /// OriginalSettings are the settings and its ModifiedSettings the Canvas.
    /// </summary>
    internal class SourceRenderer : ITransaction
    {
        private readonly ISoundProject project;

        private readonly SignalBuffer settings;

        private readonly List<ProcessorSink> sinks = new List<ProcessorSink>();

        public SourceRenderer(ISoundProject project, SignalBuffer settings)
        {
            this.project = project;
            this.settings = settings;
            Canvas = new SignalBuffer(settings.Values.Count, true, settings.Values[0].Context);
            Show();
        }

        public SignalBuffer Canvas { get; }

        public SignalBuffer OriginalSettings => settings;

        public SignalBuffer ModifiedSettings => Canvas;

        /// <summary>Follows the settings and the network again; nothing changes while shown.</summary>
        public void Show()
        {
            if (sinks.Count > 0)
            {
                return;
            }
            IList<ProcessorArrays.IChangeNotifier> nodes = project.Selected;
            SignalBuffer input = settings;
            for (int i = 0; i < nodes.Count; i++)
            {
                SignalBuffer output = i == nodes.Count - 1 ? Canvas : new SignalBuffer(0, true, settings.Values[0].Context);
                sinks.Add(new ProcessorSink(new ProcessorConnector(nodes[i], DataObjectType.AsyncStream), input, output));
                input = output;
            }
        }

        /// <summary>Stops following the settings and the network; Canvas keeps its last values.</summary>
        public void Hide()
        {
            foreach (ProcessorSink sink in sinks)
            {
                sink.Stop();
            }
            sinks.Clear();
        }

        public void Apply() => Show();

        /// <summary>Keeps what the network made of the settings: stops following them.</summary>
        public void Commit() => Hide();

        /// <summary>Stops following and sets the modified settings back to the original ones.</summary>
        public void Revert()
        {
            Hide();
            for (int i = 0; i < Canvas.Values.Count && i < settings.Values.Count; i++)
            {
                Canvas.Values[i].CopyFrom(settings.Values[i]);
            }
        }

        public void Dispose() => Hide();
    }
}
