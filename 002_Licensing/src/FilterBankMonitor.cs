/*
 * Decides whether a filter bank as a whole affects the sound by combining one monitor per filter,
 * each made by the injected factory. The bank is audible when it is not bypassed and at least one
 * filter monitor reports audible. The result is re-evaluated on any PropertyChanged of the bank
 * and on any filter monitor's AudibleChanged, and AudibleChanged is raised only when the combined
 * value flips. The filter monitors are owned and disposed here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using S4.Core;
using Equalizer.Model;
using Geometry;

namespace Licensing
{
    internal class FilterBankMonitor : IHandle, IDisposable
    {
        private readonly IHandleFactoryC _filterElementEffectAnalyzerFactory;
        private readonly FilterBank _filterBank;

        private HashSet<IHandle> _filterMonitors;
        private bool _isAudible;

        public FilterBankMonitor(FilterBank filterBank, IHandleFactoryC filterElementEffectAnalyzerFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(filterBank, nameof(filterBank));
            ArgumentGuard.ThrowIfNullNamed(filterElementEffectAnalyzerFactory, nameof(filterElementEffectAnalyzerFactory));

            _filterBank = filterBank;
            _filterBank.PropertyChanged += FilterBankOnPropertyChanged;
            _filterElementEffectAnalyzerFactory = filterElementEffectAnalyzerFactory;
            // Must run before UpdateIsAudible, which reads _filterMonitors and would fail on the
            // null set.
            CreateFilterMonitors();
            UpdateIsAudible();
        }

        public bool IsAudible
        {
            get { return _isAudible; }
            private set
            {
                if (_isAudible == value)
                {
                    // No change
                    return;
                }

                _isAudible = value;

                EventRaiser.Raise(AudibleChanged);
            }
        }

        public event Action AudibleChanged;

        public void Dispose()
        {
            foreach (IHandle filterMonitor in _filterMonitors)
            {
                filterMonitor.AudibleChanged -= UpdateIsAudible;
                filterMonitor.Dispose();
            }

            _filterBank.PropertyChanged -= FilterBankOnPropertyChanged;
        }

        private void FilterBankOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsAudible();
        }

        private void CreateFilterMonitors()
        {
            _filterMonitors = new HashSet<IHandle>();
            // The set is built once, from Filters as they are at construction time.
            foreach (IEqFilter filter in _filterBank.Filters)
            {
                IHandle filterMonitor = _filterElementEffectAnalyzerFactory.Create(filter);
                _filterMonitors.Add(filterMonitor);
                filterMonitor.AudibleChanged += UpdateIsAudible;
            }
        }

        private void UpdateIsAudible()
        {
            // Any on an empty set is false, so a bank with no filters is never audible, even when
            // it is not bypassed.
            IsAudible = !_filterBank.IsBypassed && _filterMonitors.Any(filterMonitor => filterMonitor.IsAudible);
        }
    }
}
