namespace Licensing
{
    internal interface IValueHolder
    {
        /// <summary>
        /// Read-write style.
        /// </summary>
        Licensing.IStyleInfo Style { get; set; }
    }
}
