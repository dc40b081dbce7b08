namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A level in dB, held in <see cref="dxpo"/>.
    /// </summary>
    public struct LevelValue
    {
        public readonly double dxpo;

        public LevelValue(double value)
        {
            dxpo = value;
        }
    }
}
