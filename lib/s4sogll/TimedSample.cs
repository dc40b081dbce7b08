using System;
using System.ComponentModel;

namespace s4sogll
{
    /// <summary>
    /// One element (box) of a loudspeaker project: where it hangs and how it is splayed against the
    /// element above it. Views follow it through webb (what changed) and PropertyChanged.
    /// </summary>
    public class TimedSample : INotifyPropertyChanged
    {
        private double splayAngleRad;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<psbi> webb;

        /// <summary>
        /// The splay angle to the element above, in radians; setting it moves the element.
        /// </summary>
        public double SplayAngleRad
        {
            get { return splayAngleRad; }
            set
            {
                if (splayAngleRad == value)
                    return;
                splayAngleRad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SplayAngleRad)));
                webb?.Invoke(psbi.bolh);
            }
        }
    }
}
