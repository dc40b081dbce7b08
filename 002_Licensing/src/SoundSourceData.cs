/*
 * Pairs a spectra signal buffer with a thread-safe list of source input delays. Both are required
 * at construction, and the properties have private setters, so the references cannot be reassigned
 * from outside after construction.
 */
using System;

namespace Licensing
{
    internal class SoundSourceData
    {
        public SoundSourceData(
            s4sin.SignalBuffer spectraDataObject,
            ThreadSafeDoubleList soundSourceInputDelaysDataObject)
        {
            if (spectraDataObject == null) throw new ArgumentNullException("spectraDataObject");
            if (soundSourceInputDelaysDataObject == null) throw new ArgumentNullException("soundSourceInputDelaysDataObject");
            this.Spectra = spectraDataObject;
            this.SoundSourceInputDelays = soundSourceInputDelaysDataObject;
        }

        public s4sin.SignalBuffer Spectra { get; private set; }

        public ThreadSafeDoubleList SoundSourceInputDelays { get; private set; }
    }
}
