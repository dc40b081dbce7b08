namespace s4fgi
{
    public enum grcy
    {
        fmof,
        fmog,
        fmoh,
        fmoi,
        fmoj,
    }
}
