namespace App.Ui
{
    /// <summary>
    /// Ties a view's on/off choice to a group of flags in the filter.
    /// </summary>
    public interface ISelectionBinding
    {
        /// <summary>
        /// The view that shows the choice.
        /// </summary>
        object oxjm { get; }
    }
}
