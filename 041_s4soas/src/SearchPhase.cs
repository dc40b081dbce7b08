namespace s4soas
{
    /// <summary>
    /// How the tilt of a searched system is handled (fixed, mechanical, ground-shared or by control-cable
    /// length), reported by ISearchContext.Status.
    /// </summary>
    public enum SearchPhase
    {
        Fixed = 0,
        Mechanical = 1,
        GroundShared = 2,
        ControlCableLength = 3
    }
}
