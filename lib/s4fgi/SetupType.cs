namespace s4fgi
{
    public enum SetupType
    {
        jxpd,
        jxpe,
    }
}
