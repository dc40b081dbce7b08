using System.Collections.Generic;
using System.Numerics;
using BRASATRA.Plugin.SystemDefinitionFilterData;
using BRASATRA.Plugin.TransferFunction;

namespace Licensing
{
    /// <summary>
    /// Snapshot of the system's filter sets, built once in the constructor. Later changes to the
    /// license data are not reflected.
    /// </summary>
    internal class SystemDefinitionFilterData2 : ISystemDefinitionFilterData
    {
        private readonly eaba.License genSystem;
        private readonly s4sogll.psda transferFunctionExtractor;
        private readonly s4sogll.psdb signalConverter;
        private readonly List<IFilterSet> filterSets = new List<IFilterSet>();

        public SystemDefinitionFilterData2(
            eaba.License genSystem,
            s4sogll.psda extractTransferFunctionFromGenericFilterBank,
            s4sogll.psdb signalProcS3ToS4Converter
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
            // Runs last, after all fields are set, because collection uses the extractor and the
            // converter.
            this.CollectFilterSets();
        }

        public IEnumerable<IFilterSet> FilterSets => filterSets;

        private void CollectFilterSets()
        {
            // Type ids referenced from any array-type connection slot are gathered first. Entries
            // with those ids are left out of the result.
            List<string> referencedTypeIds = CollectReferencedTypeIds();
            for (int i = 0; i < ((s3.ListBase<eaba.LibraryEntry>)genSystem.lwyp.yvoi).Count; i++)
            {
                eaba.LibraryEntry entry = ((s3.ListBase<eaba.LibraryEntry>)genSystem.lwyp.yvoi)[i];
                // The exclusion uses a linear list search, and duplicates in the list do no harm.
                // For example, five ids referenced twice give a ten-item list with the same
                // effect.
                if (!referencedTypeIds.Contains(entry.ukwq))
                {
                    // The first argument becomes the set's display name.
                    FilterSet filterSet = new FilterSet(
                        entry.laki,
                        entry.ukwq
                    );
                    // Each part of an entry becomes one filter, with its own transfer function
                    // computed eagerly.
                    for (int j = 0; j < ((s3.ListBase<eaba.LibraryPart>)entry.laki).Count; j++)
                    {
                        eaba.LibraryPart part = ((s3.ListBase<eaba.LibraryPart>)entry.laki)[j];
                        filterSet.AddFilter(
                            new Filter(
                                part.mded,
                                part.ukwq,
                                this.GetTransferFunction(part.mded)
                            )
                        );
                    }

                    filterSets.Add(filterSet);
                }
            }
        }

        /// <summary>
        /// Flattens the referenced type ids of all array-type definitions into one list, which may
        /// contain duplicates.
        /// </summary>
        private List<string> CollectReferencedTypeIds()
        {
            List<string> typeIds = new List<string>();
            for (int i = 0; i < ((s3.ListBase<eaba.ArrayTypeDefinition>)genSystem.lwyp.yvoi).Count; i++)
            {
                typeIds.AddRange(
                    CollectReferencedTypeIds(((s3.ListBase<eaba.ArrayTypeDefinition>)genSystem.lwyp.yvoi)[i])
                );
            }

            return typeIds;
        }

        private static List<string> CollectReferencedTypeIds(eaba.ArrayTypeDefinition arrayType)
        {
            List<string> typeIds = new List<string>();
            for (int i = 0; i < ((s3.ListBase<eaba.NodeConnection>)arrayType.jkcr).Count; i++)
            {
                eaba.NodeConnection connection = ((s3.ListBase<eaba.NodeConnection>)arrayType.jkcr)[i];
                for (int j = 0; j < ((s3.ListBase<eaba.ConnectionSlot>)connection.ocfy).Count; j++)
                {
                    eaba.ConnectionSlot slot = ((s3.ListBase<eaba.ConnectionSlot>)connection.ocfy)[j];
                    // Each slot key is resolved to the type id it refers to, and every resolved id
                    // is added.
                    foreach (string key in slot.tlaj())
                    {
                        string typeId;
                        slot.tlaj(key, out typeId);
                        typeIds.Add(typeId);
                    }
                }
            }

            return typeIds;
        }

        /// <summary>
        /// Converts a filter bank into matching frequency and complex value lists, one value for
        /// each frequency index.
        /// </summary>
        private ITransferFunction GetTransferFunction(s3.MixerChannel filterBank)
        {
            s4si.TransferFunction channelInfo = signalConverter.qrxe(transferFunctionExtractor.xtsr(filterBank));
            List<double> frequencies = new List<double>();
            List<Complex> values = new List<Complex>();
            // The loop count is the frequency count, so the channel must hold at least that many
            // values.
            for (int i = 0; i < ((IReadOnlyCollection<double>)channelInfo.llyf).Count; i++)
            {
                frequencies.Add(channelInfo.llyf[i]);
                values.Add(channelInfo[i]);
            }

            return new TransferFunction2(
                frequencies,
                values
            );
        }

        /// <summary>
        /// Read-only transfer function. It keeps the lists it is given rather than copies of them.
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
        /// A named group of filters. AddFilter is reachable only from within the containing class.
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

        /// <summary>
        /// Immutable filter record with a name, a type id and its transfer function.
        /// </summary>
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
