/*
 * Keeps the model's per-channel lists the same length as the host's output channels. On
 * construction and on each ChannelInfosChanged event it first requires that channel i sits in box
 * i with input 0, then trims or extends the model's filters and lift values to the channel count.
 * Channels added this way get a default filter name, which is also pushed to the DSP. Dispose
 * removes the event handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVALIN.Filters.Model;
using BRASATRA.Plugin.VirtualDSP.OutputFilters;

namespace IxvalinFilters
{
    internal class ChannelInfoSynchronizer : IDisposable
    {
        private readonly IOutputChannelsAccess _outputChannelsAccess;
        private readonly IFilterSource _availableDisplayFilters;
        private readonly IFilterUpdater _setFilterOperation;
        private readonly IFilterController _model;

        public ChannelInfoSynchronizer(IOutputChannelsAccess outputChannelsAccess,
            IFilterSource availableDisplayFilters,
            IFilterUpdater setFilterOperation,
            IFilterController model)
        {
            ArgumentChecks.ThrowIfNullNamed(outputChannelsAccess, "outputChannelsAccess");
            ArgumentChecks.ThrowIfNullNamed(availableDisplayFilters, "availableDisplayFilters");
            ArgumentChecks.ThrowIfNullNamed(setFilterOperation, "setFilterOperation");
            ArgumentChecks.ThrowIfNullNamed(model, "model");

            _outputChannelsAccess = outputChannelsAccess;
            _availableDisplayFilters = availableDisplayFilters;
            _setFilterOperation = setFilterOperation;
            _model = model;

            // The handler is subscribed before the first Init runs. Dispose must remove it, or a
            // replaced synchronizer would keep resizing the shared model.
            _outputChannelsAccess.ChannelInfosChanged += Init;

            Init();
        }

        private void Init()
        {
            CheckConsistency();
            ModifyByUserAddedChannels();
        }

        private void ModifyByUserAddedChannels()
        {
            // A positive diff means there are more filters than channels. With 5 filters and 3
            // channels, diff is 2: Shift(2) runs, and the lift list keeps its first 3 entries.
            // With 2 filters and 4 channels, diff is -2: two filters are loaded and two lift
            // values of 0 are appended. Equal counts change nothing.
            var diff = _model.Filters.Count - _outputChannelsAccess.ChannelInfos.Count;
            if (diff > 0)
            {
                _model.Shift(diff);
                _model.LiftValues = new List<int>(_model.LiftValues.Take(_model.LiftValues.Count - diff));
            }
            if (diff < 0)
            {
                LoadFilters(-diff);

                var added = new List<int>(_model.LiftValues);
                added.AddRange(Enumerable.Repeat(0, -diff));
                _model.LiftValues = added;
            }
        }

        private void CheckConsistency()
        {
            var isConsistent = true;
            // The loop does not stop at the first mismatch; any channel with the wrong box or a
            // non-zero input makes the whole check fail. An empty channel list passes.
            for (var i = 0; i < _outputChannelsAccess.ChannelInfos.Count; ++i)
            {
                if (_outputChannelsAccess.ChannelInfos[i].BoxIndex != i)
                {
                    isConsistent = false;
                }
                if (_outputChannelsAccess.ChannelInfos[i].InputIndex != 0)
                {
                    isConsistent = false;
                }
            }
            if (!isConsistent)
            {
                throw new Exception("Each box must have exactly ont input channel!");
            }
        }

        private void LoadFilters(int count)
        {
            // Every new channel gets the same name, derived from the first local display filter
            // and the currently selected set. First() throws if there are no local filters.
            var firstHpFilterModelName = GetInitialModelName(_availableDisplayFilters.LocalFilters.First(), _model.SelectedSet.SelectedFilterSet);
            _model.SetFilters(Enumerable.Range(0, count).Select(i => new NamedFilterModel(firstHpFilterModelName)));
            // These are the indexes of the last `count` entries, on the assumption that SetFilters
            // appended them. For example, with 4 filters after loading and a count of 2, channels
            // 2 and 3 are updated.
            foreach (var index in Enumerable.Range(_model.Filters.Count - count, count))
            {
                _setFilterOperation.Update(index, _model.ActiveFilter.Label, firstHpFilterModelName);
            }
        }

        /// <summary>
        /// When the Rdnet set is selected, or the filter also belongs to the Rdnet set, its own
        /// name is used; otherwise its LocalSet value is used.
        /// </summary>
        private string GetInitialModelName(FilterDefinition filter, FilterSetTypes filterSetType)
        {
            if (filterSetType == FilterSetTypes.Rdnet)
            {
                return filter.Name;
            }
            if (filter.RdnetSet.HasValue)
            {
                return filter.Name;
            }
            return filter.LocalSet.Value;
        }

        public void Dispose()
        {
            _outputChannelsAccess.ChannelInfosChanged -= Init;
        }
    }
}
