namespace s4fgi
{
    public enum grcv
    {
        reep,
        repi,
        repk,
    }
}
