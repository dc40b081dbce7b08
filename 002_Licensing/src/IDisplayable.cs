namespace Licensing
{
    /// <summary>
    /// The user interface language: the culture whose name can be read and set, and the cultures
    /// on offer.
    /// </summary>
    public interface IDisplayable
    {
        string DisplayName
        {
            get;
            set;
        }

        System.Collections.Generic.IEnumerable<CultureOption> AvailableCultures
        {
            get;
        }
    }

}
