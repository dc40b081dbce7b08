namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Holds the area editor above the global settings editor; the controls are passed as objects.
    /// </summary>
    public interface ISettingsLayout
    {
        void SetGlobalControl(object control);

        void SetAreaControl(object control);
    }
}
