namespace s4fgi
{
    public enum MessageKind
    {
        fmof,
        fmog,
        fmoh,
        fmoi,
        fmoj,
    }
}
