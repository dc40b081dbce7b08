namespace Licensing
{
    internal interface IViewPort
    {
        /// <summary>
        /// Active and visible state of the view.
        /// </summary>
        bool IsActive { get; }
        bool IsVisible { get; }
        event Licensing.ViewEventHandler ViewChanged;
        /// <summary>
        /// Creates, highlight and selection styles are separate calls.
        /// </summary>
        Charting.ColorSpectrum CreateStyle();
        void Reset();
        void Refresh(object sender, bool redraw, bool notify);
        /// <summary>
        /// Redeclares ToString as part of the contract.
        /// </summary>
        string ToString();
        Charting.ColorSpectrum GetHighlightStyle();
        Charting.ColorSpectrum GetSelectionStyle();
        /// <summary>
        /// Positioning in float coordinates.
        /// </summary>
        void MoveTo(float x, float y);
        void SetBounds(float x, float y, float width, float height);
        void Resize(float width, float height);
    }
}
