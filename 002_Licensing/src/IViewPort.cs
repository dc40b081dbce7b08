namespace Licensing
{
    internal interface IViewPort
    {
        /// <summary>
        /// Whether the top view and the side view have data.
        /// </summary>
        bool HasTvData { get; }
        bool HasSvData { get; }
        /// <summary>
        /// The colour legend of the side view.
        /// </summary>
        Charting.ColorSpectrumLegend SideViewLabel { get; }
        event Licensing.ViewEventHandler Changed;
        /// <summary>
        /// The top-view range; its clone and the side-view clone are separate calls.
        /// </summary>
        Charting.ColorSpectrum GetTvRange();
        /// <summary>
        /// The top view's colour legend.
        /// </summary>
        Charting.ColorSpectrumLegend TopViewLabel { get; }
        void ResetLimits();
        void RaiseChanged(object sender, bool topViewChanged, bool sideViewChanged);
        /// <summary>
        /// Redeclares ToString as part of the contract.
        /// </summary>
        string ToString();
        Charting.ColorSpectrum CloneTvRange();
        Charting.ColorSpectrum CloneSvRange();
        /// <summary>
        /// Ranges in float level values.
        /// </summary>
        void SetTvRange(float min, float max);
        void SetSideView(float min, float max, float centerValue, float radius);
        void SetSvRange(float min, float max);
    }
}
