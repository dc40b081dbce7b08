/*
 * Abstract MarshalByRefObject base that declares the filter-export and optimizer members as
 * abstract. A concrete subclass such as OptimizerFilterProxy supplies them, while callers hold
 * this base type, which can be passed by reference across application domains.
 */
namespace RemotingProxies
{
    using System;
    using System.Collections.Generic;
    using BRASATRA.SoundSources.DllInterfaceTypes;

    public abstract class OptimizerFilterBase: MarshalByRefObject, IOptimizerWithFilterExport, IOptimizer
    {
        public abstract bool EnableFilterExport { get; set; }

        public abstract event Action ExportCurrentFilters;

        public abstract event Action TransmitCurrentFilters;

        public abstract event EditFilterSetEvent EditFilterSet;

        public abstract event FilterSetSelectedEvent FilterSetSelected;

        public abstract event NewOptimizationEvent NewOptimization;

        public abstract event RemoveFilterSetEvent RemoveFilterSet;

        public abstract IEnumerable<string> PreferredExportFormatIdentifier { get; }

        public abstract IEnumerable<string> PreferredVirtualDSPModelUniqueIdentifier { get; }

        /// <summary>
        /// Declared write-only: a list of (ulong, string) pairs can be handed in through this type
        /// but not read back.
        /// </summary>
        public abstract IList<Tuple<ulong, string>> FilterSets { set; }

        public abstract ulong SelectedSet { get; set; }
    }
}
