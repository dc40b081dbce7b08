/*
 * Disposable session that exposes a sized object result.
 */
using System;

namespace Licensing
{
    internal interface ISession : IDisposable
    {
        Licensing.SizedObject Result { get; }
    }
}
