/*
 * Holds one channel's editable DSP settings, built from a channel schema. The schema's first FIR,
 * first FIR block and first delay each become a live filter or control when present. The schema's
 * sample rates are copied once. The selected index picks the active rate and pushes it into the
 * FIR filter, after which ChangedProperties reports the affected property names. The Fir and
 * MultiFir setters refuse a non-null value while the other one is set.
 */
namespace DspConfiguration {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using s4si;

    /// <summary>
    /// The configuration of one channel, built from its channel schema.
    /// </summary>
    public class ChannelBlock {
        private readonly int channelNumber;
        private readonly List<SampleRate> sampleRates;
        private readonly ChannelSchema definition;
        private ContinuousControl control;
        private FirFilter fir;
        private MultiFirFilter multiFir;
        /// <summary>
        /// Index into sampleRates. It starts at 0, so SampleRate is the schema's first rate until
        /// it is changed.
        /// </summary>
        private int selectedSampleRateIndex;
        private ICollection<SchemaNode> nodes;

        public ChannelBlock(int channelNumber, ChannelSchema definition){
            this.channelNumber = channelNumber;
            this.definition = definition;
            // Copied so that SampleRate can index it; SampleRates still reads the schema directly.
            this.sampleRates = new List<SampleRate>(Definition.SampleRates);
            this.selectedSampleRateIndex = 0;
            Nodes = new Collection<SchemaNode>();
            createFir();
            createControl();
            createMultiFir();
        }

        public IEnumerable<SampleRate> SampleRates {
            get { return Definition.SampleRates; }
        }

        public ICollection<SchemaNode> Nodes {
            get { return nodes; }
            set { nodes = value; }
        }

        public FirFilter Fir {
            get { return fir; }
            set {
                // Setting null always succeeds, so to switch kinds, clear the other filter first.
                if (value != null && multiFir != null){
                    throw new InvalidOperationException("Only FIR or MultiFIR alowed to be set at the same time.");
                }
                fir = value;
            }
        }

        public MultiFirFilter MultiFir {
            get { return multiFir; }
            set {
                if (value != null && fir != null){
                    throw new InvalidOperationException("Only FIR or MultiFIR alowed to be set at the same time.");
                }
                multiFir = value;
            }
        }

        public int SelectedSampleRateIndex {
            get { return selectedSampleRateIndex; }
            set {
                selectedSampleRateIndex = value;
                // The FIR's SampleRate setter may reset its tap count, or throw if the schema has
                // no limits at that rate.
                fir.SampleRate = sampleRates[selectedSampleRateIndex];
                onChanged("SampleRate", "SelectedSampleRateIndex");
            }
        }

        public SampleRate SampleRate {
            get { return sampleRates[selectedSampleRateIndex]; }
        }

        public int ChannelNumber {
            get { return channelNumber; }
        }

        public ChannelSchema Definition {
            get { return definition; }
        }

        private void createFir(){
            if (definition.Firs.Any()){
                // The FIR starts at the first copied rate, matching the initial index of 0. A
                // schema with FIRs but no sample rates throws here.
                fir = new FirFilter(definition.Firs.First(), sampleRates.First());
            }
        }

        private void createMultiFir(){
            if (definition.MultiFirs.Any()){
                multiFir = new MultiFirFilter(definition.MultiFirs.First());
            }
        }

        private void createControl(){
            if (definition.Delays.Any()){
                control = new ContinuousControl(definition.Delays.First());
            }
        }

        public event Action<ISet<string>> ChangedProperties;

        public FirFilter GetFir(int index){
            return fir;
        }

        public MultiFirFilter GetMultiFir(int index){
            return multiFir;
        }

        public ContinuousControl GetControl(int index){
            return control;
        }

        private void onChanged(string firstName, string secondName){
            // Both names go out in one set, for example {"SampleRate", "SelectedSampleRateIndex"}.
            // Nothing is raised when no handler is attached.
            HashSet<string> names = new HashSet<string>(){firstName, secondName};
            ChangedProperties?.Invoke(names);
        }
    }
}
