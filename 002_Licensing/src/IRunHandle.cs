/*
 * A run begun by Start that reports through separate Completed and Failed events.
 */
using System;

namespace Licensing
{
    internal interface IRunHandle
    {
        void Start();
        event System.Action Completed;
        event System.Action Failed;
    }
}
