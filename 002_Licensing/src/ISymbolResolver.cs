namespace Licensing
{
    /// <summary>
    /// Resolves a theme by name; the result type is defined elsewhere.
    /// </summary>
    public interface ISymbolResolver
    {
        s4dth.ThemeData LoadTheme(string themeName);
    }
}
