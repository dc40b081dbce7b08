/*
 * Disposable sequence of validation issues, plus a parameterless Changed event that listeners can
 * subscribe to.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    public interface IDisposableSource : IDisposable
    {
        System.Collections.Generic.IEnumerable<Licensing.ValidationIssue> Items { get; }
        event System.Action Changed;
    }
}
