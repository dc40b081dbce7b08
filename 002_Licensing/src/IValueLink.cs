/*
 * Top view state and factory, plus the sound source visual.
 */
namespace Licensing
{
    internal interface IValueLink
    {
        object TopViewState { get; }
        s4dtg.IGridVisualizerFactory TopView { get; }
        s4dtg.IChartElement SoundSourceVisual { get; }
    }
}
