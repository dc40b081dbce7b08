namespace s4fgi
{
    public enum RemainingTimeMode
    {
        OveralRemaining,
        CurrentLevelRemaining,
    }
}
