namespace Licensing
{
    /// <summary>
    /// An object whose display name can be read and set.
    /// </summary>
    public interface IDisplayable
    {
        string DisplayName
        {
            get;
            set;
        }
    }

}
