/*
 * Tracks whether a filter bank's own settings change the sound. The bank counts as audible when
 * its gain or delay is more than 1e-06 away from zero, or its polarity is inverted, and it is not
 * bypassed. Every PropertyChanged of the bank re-evaluates this, whichever property changed.
 * AudibleChanged is raised only when the result actually flips.
 */
using System;
using System.ComponentModel;
using S4.Core;
using Equalizer.Model;

namespace Licensing
{
    internal class AudibleStateMonitor : IHandle, IDisposable
    {
        private readonly FilterBank _filterBank;

        private bool _isAudible;

        public AudibleStateMonitor(FilterBank filterBank)
        {
            _filterBank = filterBank;
            _filterBank.PropertyChanged += FilterBankOnPropertyChanged;
            // The initial state is set after subscribing. Because _isAudible starts false, an
            // initially audible bank goes through the change branch here, before anyone can have
            // subscribed to AudibleChanged.
            UpdateIsAudible();
        }

        public void Dispose()
        {
            _filterBank.PropertyChanged -= FilterBankOnPropertyChanged;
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

        private void FilterBankOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsAudible();
        }

        private void UpdateIsAudible()
        {
            IsAudible = HasAudibleSettings() && IsNotBypassed();
        }

        private bool IsNotBypassed()
        {
            return !_filterBank.IsBypassed;
        }

        private bool HasAudibleSettings()
        {
            // The 1e-06 tolerance treats floating-point residue as zero. For example, a gain of
            // 0.0000005 dB with no delay and normal polarity is inaudible, while 0.5 dB is
            // audible.
            return Math.Abs(_filterBank.Gain.Decibels) > 1e-06
                || Math.Abs(_filterBank.Delay) > 1e-06
                || _filterBank.IsPolarityInverted;
        }
    }
}
