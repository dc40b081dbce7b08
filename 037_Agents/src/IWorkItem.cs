/*
 * Contract for a unit of work that a worker is attached to and detached from, with child agents,
 * options, status and progress. Progress is changed through TrySetProgress, which returns a bool.
 * RunAsync runs the work as a Task, and Ended and PropertyChanged report to listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Agents
{
    public interface IWorkItem
    {
        event EventHandler Ended;
        event PropertyChangedEventHandler PropertyChanged;

        IList<Agent> Children { get; }
        IWorker Worker { get; }
        DataObject Options { get; }
        ObjectState Status { get; }
        float Progress { get; }

        void Attach(IWorker worker);
        void Detach(IWorker worker);
        bool CanStart();
        bool TrySetProgress(float progress);
        void Reset();
        void Pause();
        BRASATRA.ObjectModel.Interfaces.DataObjectType GetObjectType();
        Task RunAsync();

    }

}
