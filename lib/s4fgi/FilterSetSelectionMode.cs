namespace s4fgi
{
    public enum FilterSetSelectionMode
    {
        reep,
        repi,
        repk,
    }
}
