/*
 * Scales source spectra and produces level records for a line array source. Validate reports
 * whether any level is positive. Load appends one record per level, built from the matching
 * element of the source definition. Bind divides each spectrum by a gain taken from the sound
 * project.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using S4.Core.Data.Objects;
using Signals;
using s4sogll;

namespace Licensing
{
    internal class SourceSpectrumAdjuster : IPipeline
    {
        private readonly LinearraySource settings;
        private readonly ISoundProject soundProject;
        private readonly IList<double> levels;

        public SourceSpectrumAdjuster(IList<double> levels, ISoundProject soundProject, LinearraySource settings)
        {
            this.soundProject = soundProject;
            this.settings = (LinearraySource)((Channel)settings).Clone();
            this.levels = levels;
        }

        public Channel Settings
        {
            get { return settings; }
        }

        public bool Validate()
        {
            foreach (var level in levels)
            {
                if (level > 0d)
                    return true;
            }
            return false;
        }

        public void Bind(IList<TransferFunction> spectra)
        {
            for (var index = 0; index < spectra.Count; index++)
            {
                var spectrum = spectra[index];
                // Converts the project value for this spectrum index from dB to an amplitude
                // factor: 6 gives about 1.995, so each line is roughly halved, and 0 gives 1,
                // leaving the spectrum unchanged.
                var factor = Math.Pow(10d, soundProject.GetValue(index) / 20d);
                for (var line = 0; line < spectrum.Length; line++)
                {
                    spectrum[line] = spectrum[line] / (Complex)factor;
                }
            }
        }

        public void Load(List<Record> records)
        {
            for (var index = 0; index < levels.Count; index++)
            {
                // Elements must hold at least as many entries as levels; element i receives level
                // i.
                TimedSample sample = settings.Definition.Elements[index];
                records.Add(sample.WithLevel(levels[index]));
            }
        }
    }
}
