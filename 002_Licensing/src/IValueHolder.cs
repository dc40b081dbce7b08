namespace Licensing
{
    internal interface IValueHolder
    {
        /// <summary>
        /// The system whose logo is shown.
        /// </summary>
        Licensing.IStyleInfo CurrentSystem { get; set; }
    }
}
