/*
 * Declares a disposable session that exposes its handle as a plain object, so users must cast it.
 */
namespace IxvalinFilters
{
    using System;

    internal interface ISession : IDisposable
    {
        object Handle { get; }
    }
}
