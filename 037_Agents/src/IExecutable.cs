/*
 * Contract for an object that can be enabled, has Begin and End hooks, and runs with arguments
 * keyed by CloneKey.
 */
using Shared;
using System.Collections.Generic;

namespace Agents
{
    public interface IExecutable
    {
        bool IsEnabled { get; set; }
        void Begin();
        void End();
        object Execute(IDictionary<CloneKey, object> arguments);

    }

}
