/*
 * Disposable subscription with a Changed event and an untyped view.
 */
using System;

namespace Licensing
{
    internal interface ISubscription : IDisposable
    {
        event System.Action Changed;
        object GetView();
    }
}
