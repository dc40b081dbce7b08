/*
 * Builds the filter sets that plugins see from a system definition, once, at construction. Type
 * ids referenced by the connection slots of every array type are collected first. Each library
 * entry whose name is not among them then becomes a filter set, holding one filter per parameter.
 * Each filter's transfer function is extracted from the parameter's filter bank, converted, and
 * copied into parallel lists of frequencies and complex values. Later reads of FilterSets return
 * the stored list without recomputing.
 */
using System.Collections.Generic;
using System.Numerics;
using BRASATRA.Plugin.SystemDefinitionFilterData;
using BRASATRA.Plugin.TransferFunction;

namespace Licensing
{
    internal class SystemDefinitionFilterData2 : ISystemDefinitionFilterData
    {
        private readonly eaba.License genSystem;
        private readonly s4sogll.ExtractTransferFunctionFromGenericFilterBank transferFunctionExtractor;
        private readonly s4sogll.SignalProcS3ToS4Converter signalConverter;
        /// <summary>
        /// Filled only by CollectFilterSets during construction; later reads see the same list.
        /// </summary>
        private readonly List<IFilterSet> filterSets = new List<IFilterSet>();

        public SystemDefinitionFilterData2(
            eaba.License genSystem,
            s4sogll.ExtractTransferFunctionFromGenericFilterBank extractTransferFunctionFromGenericFilterBank,
            s4sogll.SignalProcS3ToS4Converter signalProcS3ToS4Converter
        )
        {
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    genSystem,
                    "genSystem"
                );
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    extractTransferFunctionFromGenericFilterBank,
                    "extractTransferFunctionFromGenericFilterBank"
                );
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    signalProcS3ToS4Converter,
                    "signalProcS3ToS4Converter"
                );

            this.genSystem = genSystem;
            transferFunctionExtractor = extractTransferFunctionFromGenericFilterBank;
            signalConverter = signalProcS3ToS4Converter;
            // Called last, since it reads the definition and both converters assigned just above.
            this.CollectFilterSets();
        }

        public IEnumerable<IFilterSet> FilterSets => filterSets;

        private void CollectFilterSets()
        {
            // Computed once before the loop. Contains scans the list, so each entry's check walks
            // every collected id.
            List<string> referencedTypeIds = CollectReferencedTypeIds();
            for (int i = 0; i < genSystem.Content.LibraryEntries.Count; i++)
            {
                eaba.LibraryEntry entry = genSystem.Content.LibraryEntries[i];
                // Referenced entries are skipped. For example, entries A and B with a slot
                // referencing B yield a single filter set, for A.
                if (!referencedTypeIds.Contains(entry.Name))
                {
                    // Entry Title becomes the set's display name, and Name its type id; parameters
                    // map the same way below.
                    FilterSet filterSet = new FilterSet(
                        entry.Title,
                        entry.Name
                    );
                    // An entry with no parameters still yields a filter set, with no filters.
                    for (int j = 0; j < entry.Parameters.Count; j++)
                    {
                        eaba.LibraryPart part = entry.Parameters[j];
                        filterSet.AddFilter(
                            new Filter(
                                part.Title,
                                part.Name,
                                this.GetTransferFunction(part.FilterBank)
                            )
                        );
                    }

                    filterSets.Add(filterSet);
                }
            }
        }

        private List<string> CollectReferencedTypeIds()
        {
            List<string> typeIds = new List<string>();
            for (int i = 0; i < genSystem.Content.ArrayTypes.Count; i++)
            {
                // Ids from all array types are merged. Duplicates are kept, which does not affect
                // the Contains check.
                typeIds.AddRange(
                    CollectReferencedTypeIds(genSystem.Content.ArrayTypes[i])
                );
            }

            return typeIds;
        }

        private static List<string> CollectReferencedTypeIds(eaba.ArrayTypeDefinition arrayType)
        {
            List<string> typeIds = new List<string>();
            for (int i = 0; i < arrayType.Connections.Count; i++)
            {
                eaba.NodeConnection connection = arrayType.Connections[i];
                for (int j = 0; j < connection.Slots.Count; j++)
                {
                    eaba.ConnectionSlot slot = connection.Slots[j];
                    // The loop body does not use the key, so the slot's type id is added once per
                    // input name. A slot with no input names adds nothing.
                    foreach (string key in slot.GetInputNames())
                    {
                        string typeId;
                        // Only the second out value, the type id, is kept; the first is discarded.
                        slot.GetParts(out _, out typeId);
                        typeIds.Add(typeId);
                    }
                }
            }

            return typeIds;
        }

        private ITransferFunction GetTransferFunction(s3.MixerChannel filterBank)
        {
            // Extraction runs before conversion, so the converter receives the extractor's output,
            // not the raw filter bank.
            s4si.TransferFunction channelInfo = signalConverter.Convert(transferFunctionExtractor.Extract(filterBank));
            List<double> frequencies = new List<double>();
            List<Complex> values = new List<Complex>();
            // The context count sets the length. Frequencies[i] and Values[i] come from the same
            // index, keeping the two lists aligned.
            for (int i = 0; i < channelInfo.Context.Count; i++)
            {
                frequencies.Add(channelInfo.Context[i]);
                values.Add(channelInfo[i]);
            }

            return new TransferFunction2(
                frequencies,
                values
            );
        }

        /// <summary>
        /// Holds the two lists built in GetTransferFunction and exposes them read-only; nothing
        /// here adds to them after construction.
        /// </summary>
        private class TransferFunction2 : ITransferFunction
        {
            private readonly IReadOnlyList<double> frequencies;
            private readonly IReadOnlyList<Complex> values;

            public TransferFunction2(
                List<double> frequencies,
                List<Complex> values
            )
            {
                this.frequencies = frequencies;
                this.values = values;
            }

            public IReadOnlyList<double> Frequencies => frequencies;

            public IReadOnlyList<Complex> Values => values;
        }

        /// <summary>
        /// Filters are added only while the outer class is collecting filter sets; afterwards the
        /// set is only read.
        /// </summary>
        private class FilterSet : IFilterSet
        {
            private readonly string displayName;
            private readonly string typeId;
            private readonly List<IFilter> filters = new List<IFilter>();

            public FilterSet(
                string displayName,
                string typeId
            )
            {
                this.displayName = displayName;
                this.typeId = typeId;
            }

            public string DisplayName => displayName;

            public string TypeId => typeId;

            public IEnumerable<IFilter> Filters => filters;

            public void AddFilter(IFilter filter)
            {
                filters.Add(filter);
            }
        }

        private class Filter : IFilter
        {
            private readonly string displayName;
            private readonly string typeId;
            private readonly ITransferFunction transferFunction;

            public Filter(
                string displayName,
                string typeId,
                ITransferFunction transferFunction
            )
            {
                this.displayName = displayName;
                this.typeId = typeId;
                this.transferFunction = transferFunction;
            }

            public string DisplayName => displayName;

            public string TypeId => typeId;

            public ITransferFunction TransferFunction => transferFunction;
        }
    }
}
