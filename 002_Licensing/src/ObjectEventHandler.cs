namespace Licensing
{
    /// <summary>
    /// Event delegate that passes a sender and a style info.
    /// </summary>
    internal delegate void ObjectEventHandler(object sender, IStyleInfo style);
}
