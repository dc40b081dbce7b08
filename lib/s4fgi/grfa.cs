namespace s4fgi
{
    public enum grfa
    {
        bcba,
        bcbc,
    }
}
