/*
 * Exposes the current time as a DateTime.
 */
using System;

namespace Licensing
{
    internal interface ITimestamped
    {
        System.DateTime Now { get; }
    }
}
