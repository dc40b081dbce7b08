namespace App.Data
{
    /// <summary>
    /// A single weight value, used as the element type of IRangeView.Bands.
    /// </summary>
    public interface IWeighted
    {
        /// <summary>
        /// Gets or sets value.
        /// </summary>
        double Weight { get; set; }

    }
}
