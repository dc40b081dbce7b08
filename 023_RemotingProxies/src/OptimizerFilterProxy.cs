/*
 * Relays an IOptimizerWithFilterExport object through the abstract base so it can be used by
 * reference from another application domain. The properties read and write straight through to the
 * target. The four optimizer events, FilterSets and SelectedSet go through the target's IOptimizer
 * view, and the export members through IOptimizerWithFilterExport. Every target event is re-raised
 * as the proxy's event of the same name with the same arguments.
 */
namespace RemotingProxies
{
    using System;
    using System.Collections.Generic;
    using BRASATRA.SoundSources.DllInterfaceTypes;

    public class OptimizerFilterProxy: OptimizerFilterBase
    {
        private readonly IOptimizerWithFilterExport optimizer;

        public OptimizerFilterProxy(IOptimizerWithFilterExport target)
        {
            // The target is stored first, then all six of its events are hooked. None is unhooked
            // later, so the proxy keeps relaying for as long as the target raises them.
            optimizer = target;
            ((IOptimizer)optimizer).EditFilterSet += new EditFilterSetEvent(this.OnEditFilterSet);
            ((IOptimizer)optimizer).FilterSetSelected += new FilterSetSelectedEvent(this.OnFilterSetSelected);
            ((IOptimizer)optimizer).NewOptimization += new NewOptimizationEvent(this.OnNewOptimization);
            ((IOptimizer)optimizer).RemoveFilterSet += new RemoveFilterSetEvent(this.OnRemoveFilterSet);
            (optimizer).ExportCurrentFilters += new Action(this.OnExportCurrentFilters);
            (optimizer).TransmitCurrentFilters += new Action(this.OnTransmitCurrentFilters);
        }

        public override event EditFilterSetEvent EditFilterSet;

        public override event FilterSetSelectedEvent FilterSetSelected;

        public override event NewOptimizationEvent NewOptimization;

        public override event RemoveFilterSetEvent RemoveFilterSet;

        public override event Action ExportCurrentFilters;

        public override event Action TransmitCurrentFilters;

        /// <summary>
        /// Write-only, matching the base; this code passes the list reference to the target
        /// unchanged.
        /// </summary>
        public override IList<Tuple<ulong, string>> FilterSets { set => ((IOptimizer)optimizer).FilterSets = value; }

        public override ulong SelectedSet { get => ((IOptimizer)optimizer).SelectedSet; set => ((IOptimizer)optimizer).SelectedSet = value; }

        public override bool EnableFilterExport { get => optimizer.EnableFilterExport; set => optimizer.EnableFilterExport = value; }

        public override IEnumerable<string> PreferredExportFormatIdentifier => optimizer.PreferredExportFormatIdentifier;

        public override IEnumerable<string> PreferredVirtualDSPModelUniqueIdentifier => optimizer.PreferredVirtualDSPModelUniqueIdentifier;

        /// <summary>
        /// Each handler below re-raises the matching proxy event with the target's arguments. When
        /// nothing is subscribed to the proxy, the notification is dropped.
        /// </summary>
        private void OnTransmitCurrentFilters()
        {
            TransmitCurrentFilters?.Invoke();
        }

        private void OnEditFilterSet(ulong setId)
        {
            EditFilterSet?.Invoke(setId);
        }

        private void OnFilterSetSelected(ulong setId)
        {
            FilterSetSelected?.Invoke(setId);
        }

        private void OnNewOptimization()
        {
            NewOptimization?.Invoke();
        }

        private void OnRemoveFilterSet(ulong setId)
        {
            RemoveFilterSet?.Invoke(setId);
        }

        private void OnExportCurrentFilters()
        {
            ExportCurrentFilters?.Invoke();
        }
    }
}
