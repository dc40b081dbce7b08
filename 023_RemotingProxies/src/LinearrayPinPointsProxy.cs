/*
 * Wraps an ILinearrayPinPoints object in a MarshalByRefObject, so callers in another application
 * domain reach it by reference. The pin-point property is read and written straight through to the
 * wrapped object. The constructor hooks both of the object's events, and each one is raised again
 * to the proxy's own subscribers with the same arguments.
 */
namespace RemotingProxies
{
    using System;
    using BRASATRA.SoundSources.DllInterfaceTypes;

    public class LinearrayPinPointsProxy: MarshalByRefObject, ILinearrayPinPoints
    {
        private readonly ILinearrayPinPoints pinPoints;

        public LinearrayPinPointsProxy(ILinearrayPinPoints target)
        {
            this.pinPoints = target;
            this.pinPoints.PinPointModeChanged += new PinPointModeChangedEvent(this.OnPinPointModeChanged);
            this.pinPoints.PinPointsChanged += new PinPointsChangedEvent(this.OnPinPointsChanged);
        }

        public event PinPointModeChangedEvent PinPointModeChanged;

        public event PinPointsChangedEvent PinPointsChanged;

        public Tuple<PinPointMode, int, int> PinPointModusAndIndicees
        {
            get => this.pinPoints.PinPointModusAndIndicees;

            set => this.pinPoints.PinPointModusAndIndicees = value;
        }

        private void OnPinPointModeChanged(PinPointMode mode)
        {
            // If nothing has subscribed to the proxy, the null-conditional call drops the
            // notification.
            this.PinPointModeChanged?.Invoke(mode);
        }

        private void OnPinPointsChanged(int first, int second)
        {
            this.PinPointsChanged?.Invoke(first, second);
        }
    }
}
