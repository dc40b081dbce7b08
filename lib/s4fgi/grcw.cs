namespace s4fgi
{
    public enum grcw
    {
        jxpd,
        jxpe,
    }
}
