namespace s4vd
{
    public enum DSPParams
    {
        FIR,
        DELAY
    }
}
