/*
 * Keeps a gain/delay/polarity editor view and a filter bank in sync in both directions. The
 * constructor checks its arguments, pushes the bank's current gain, delay and polarity into the
 * view and sets the active indicator before any handler is attached. When a bank property changes,
 * the matching view field and the indicator are refreshed. View edits are written back to the bank
 * and raise a project change for the global filter. Dispose removes all four handlers and has to
 * be called to stop both directions.
 */
namespace Licensing
{
    using System.ComponentModel;
    using s4fgi;
    using Equalizer.Model;
    using Signals;

    internal class FilterBankSync : System.IDisposable
    {
        private readonly FilterBank filterBank;

        private readonly IDocumentState project;

        private readonly IGainDelayPolarityEditorView view;

        public FilterBankSync(FilterBank filterBank, IGainDelayPolarityEditorView view, IDocumentState project)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(filterBank, "filterBank");
            Validation.ArgumentGuard.ThrowIfNullNamed(view, "view");
            Validation.ArgumentGuard.ThrowIfNullNamed(project, "project");

            this.filterBank = filterBank;
            this.project = project;
            this.view = view;

            this.InitializeView();
            this.UpdateActiveState();

            this.filterBank.PropertyChanged += this.OnFilterBankPropertyChanged;

            this.view.GainEdited += this.OnGainChanged;
            this.view.DelayEdited += this.OnDelayChanged;
            this.view.PolarityClicked += this.OnPolarityChanged;
        }

        public void Dispose()
        {
            this.filterBank.PropertyChanged -= this.OnFilterBankPropertyChanged;

            this.view.GainEdited -= this.OnGainChanged;
            this.view.DelayEdited -= this.OnDelayChanged;
            this.view.PolarityClicked -= this.OnPolarityChanged;
        }

        private void UpdateActiveState()
        {
            // Delay and gain count as set only when their magnitude exceeds 1e-20, so tiny float
            // residue is treated as zero. For example, 0 dB gain, 0 delay and normal polarity give
            // isModified false, and the view shows inactive even when the bank is not bypassed.
            var isModified = (System.Math.Abs(filterBank.Delay) > 1e-20 || System.Math.Abs(filterBank.Gain.Decibels) > 1e-20) || filterBank.IsPolarityInverted;
            // The view shows active only when the bank is not bypassed and the bank has gain, delay or
            // inversion; the non-short-circuit & still reads both.
            if (!this.filterBank.IsBypassed & isModified)
            {
                this.view.ShowActive();
            }
            else
            {
                this.view.ShowInactive();
            }
        }

        public object GetView()
        {
            return this.view;
        }

        private void InitializeView()
        {
            this.UpdateGain();
            this.UpdateDelay();
            this.UpdatePolarity();
        }

        private void UpdateGain()
        {
            this.view.GainDb = this.filterBank.Gain.Decibels;
        }

        private void UpdateDelay()
        {
            this.view.Delay = this.filterBank.Delay;
        }

        private void UpdatePolarity()
        {
            this.view.InvertedPolarity = this.filterBank.IsPolarityInverted;
        }

        /// <summary>
        /// Property names are matched as strings, and names not listed are ignored. GlobalBypass
        /// has no view field here, so it only refreshes the indicator.
        /// </summary>
        private void OnFilterBankPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "GlobalGain":
                    this.UpdateGain();
                    this.UpdateActiveState();
                    break;
                case "GlobalDelay":
                    this.UpdateDelay();
                    this.UpdateActiveState();
                    break;
                case "InvertPolarity":
                    this.UpdatePolarity();
                    this.UpdateActiveState();
                    break;
                case "GlobalBypass":
                    this.UpdateActiveState();
                    break;
            }
        }

        /// <summary>
        /// Each of the three edit handlers copies one view value into the bank, then marks the
        /// project changed.
        /// </summary>
        private void OnGainChanged()
        {
            // Gain from the view is wrapped as a gain in dB before it is stored.
            this.filterBank.Gain = new DecibelGain(this.view.GainDb);
            this.MarkProjectChanged();
        }

        private void OnDelayChanged()
        {
            this.filterBank.Delay = this.view.Delay;
            this.MarkProjectChanged();
        }

        private void OnPolarityChanged()
        {
            this.filterBank.IsPolarityInverted = this.view.InvertedPolarity;
            this.MarkProjectChanged();
        }

        private void MarkProjectChanged()
        {
            // This runs after the bank has been written, so listeners to the project change see
            // the new value; the event is tagged Access.GlobalFilter.
            this.project.RaiseProperty(new ProjectChangedEventArgs2(Access.GlobalFilter));
        }
    }
}
