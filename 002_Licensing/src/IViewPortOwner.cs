namespace Licensing
{
    /// <summary>
    /// The colour legend as the container hands it on beside its IViewPort
    /// (WindsorAppContainer registers the legend that MainForm passes under both).
    /// </summary>
    internal interface IViewPortOwner
    {
    }
}
