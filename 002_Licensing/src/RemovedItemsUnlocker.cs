namespace Licensing
{
    /// <summary>
    /// Frees the locked selection when the item it holds is removed (LockStateMonitor); the
    /// legend presenter takes one so that it lives as long as the legend.
    /// </summary>
    internal interface RemovedItemsUnlocker
    {
    }
}
