namespace Licensing
{
    /// <summary>
    /// Event delegate that passes a sender and an item state; IViewPort.Changed uses it.
    /// </summary>
    internal delegate void ViewEventHandler(object sender, Licensing.ItemState state);
}
